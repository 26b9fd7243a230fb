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
			// The cup sits at the world origin, 10 m short of the green's pivot and under the green, so
			// that it turns with it: tilting the green raises or lowers the hole against the ball.
			At("21_TERRAIN/Green", 0f, 0f, 10f);
			At("21_TERRAIN/Green/02_HOLE_CUP", 0f, 0f, 0f);
			BoxCollider cup = Add<BoxCollider>("21_TERRAIN/Green/02_HOLE_CUP/HOLE_CUP_IN_TRIGGER");
			cup.isTrigger = true;
			cup.size = new Vector3(0.1f, 0.1f, 0.1f);
			cup.center = new Vector3(0f, -0.03f, 0f);
			cup.gameObject.layer = 2;
			Obj("21_TERRAIN/Green/target 02");
			// The tee on the green, 25 m out on +z: practice and target move the shot point from it
			// toward the hole.
			At("04_TEE_SHOT_POS", 0f, 0f, 25f);
			Objs(@"Sun
Firework
Waterfall");
			Practice.World();
			Target.World();
			Match.World();
		}
	}
}
