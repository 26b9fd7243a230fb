// Stand-in prefabs of RaycastMask's and the slope grid's objects, written for the console host.
using UnityEngine;
using static Scenes.Kit;

namespace Scenes
{
	public static class Widgets
	{
		public static void Register()
		{
			Engine.RegisterPrefab("Prefab/Grid", () => Obj("Grid", typeof(GridController)));
			// The downhill marker's mesh; GridController adds the GridWave itself.
			Engine.RegisterPrefab("Prefab/GridWave", () => Obj("GridWave", typeof(MeshRenderer)));
		}
	}
}
