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
			MeshCollider green = Add<MeshCollider>("21_TERRAIN/Green");
			green.size = new Vector3(60f, 1f, 60f);
			green.center = new Vector3(0f, -0.5f, 0f);
			// The cup sits at the green's centre, under the green so that it turns with it.
			Obj("21_TERRAIN/Green/02_HOLE_CUP");
			BoxCollider cup = Add<BoxCollider>("21_TERRAIN/Green/02_HOLE_CUP/HOLE_CUP_IN_TRIGGER");
			cup.isTrigger = true;
			cup.size = new Vector3(0.1f, 0.1f, 0.1f);
			cup.center = new Vector3(0f, -0.03f, 0f);
			cup.gameObject.layer = 2;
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
