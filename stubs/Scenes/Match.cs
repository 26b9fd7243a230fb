// Stand-in scenes and prefabs for the Match job, written for the console host.
using UnityEngine;
using static Scenes.Kit;

namespace Scenes
{
	public static class Match
	{
		public static void Register()
		{
		}

		/// <summary>This job's objects in the environment scene.</summary>
		public static void World()
		{
		}
	}
}
