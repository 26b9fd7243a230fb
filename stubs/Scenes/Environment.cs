// Stand-in for the environment scene "Putting PRACTICE _no weed&Mtree", written for the console
// host: the world objects the modes look up, as blank objects with the colliders they use.
using UnityEngine;
using static Scenes.Kit;

namespace Scenes
{
	public static class Environment
	{
		public static void Register()
		{
			Engine.RegisterScene(Menu.Environment, Build);
		}

		static void Build()
		{
			BoxCollider green = Add<BoxCollider>("21_TERRAIN/Green");
			green.size = new Vector3(60f, 1f, 60f);
			green.center = new Vector3(0f, -0.5f, 0f);
			Objs(@"Sun
Firework
Waterfall");
			Practice.World();
			Target.World();
			Match.World();
			Widgets.World();
		}
	}
}
