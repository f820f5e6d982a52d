using UnityEngine;

// The engine's scene is static, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Builds a level in code as a scene would hold it, and steps the engine stand-in's frames.
public static class Level {
	public static Player player;

	// A fresh scene with the managers the scripts call and the player at the origin.
	public static Player Build() {
		Engine.Clear();
		Random.InitState(7);
		SaveGameManager.fpsEnabled = false;
		Add<Messenger>("Messenger");
		Add<MusicController>("Music");
		Add<MainCamera>("Camera");
		Add<FXManager>("FX");
		Add<Liquids>("Liquids");
		Add<DLCManager>("DLC");
		Add<SaveGameManager>("Save");
		Add<GameScreen>("GameScreen");
		Add<UIReceiveDrawingScreen>("ReceiveDrawing");
		Add<UISketchbook>("Sketchbook");
		Add<CutsceneController>("Cutscenes");
		Add<AchievementService>("Achievements");
		player = Add<Player>("Player");
		player.tag = "Player";
		player.gameObject.AddComponent<SphereCollider>();
		player.maxHealth = 100f;
		player.aegisTime = 0f;
		return player;
	}

	public static T Add<T>(string name, Vector3 position = default(Vector3), Component parent = null) where T : Component {
		GameObject go = new GameObject(name);
		if (parent) {
			go.transform.parent = parent.transform;
		}
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	// An enemy object with the animator, audio and body collider its scripts use.
	public static T Enemy<T>(Vector3 position, float maxHealth = 10f) where T : Creature {
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.position = position;
		go.AddComponent<Animator>();
		go.AddComponent<AudioSource>();
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>();
		T creature = go.AddComponent<T>();
		creature.maxHealth = maxHealth;
		return creature;
	}

	// A trigger sphere child of the owner, centred on it unless an offset is given.
	public static T Trigger<T>(Component owner, float radius, Vector3 offset = default(Vector3)) where T : Component {
		T trigger = Add<T>(typeof(T).Name, owner.transform.position + offset, owner);
		SphereCollider sphere = trigger.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		return trigger;
	}

	public static void Run(float seconds) {
		for (float t = 0f; t < seconds - 0.0001f; t += 1f / 60f) {
			Engine.Step(1f / 60f);
		}
	}

	// Steps frames until the condition holds, at most the given time; false if it never did.
	public static bool RunUntil(System.Func<bool> condition, float seconds) {
		for (float t = 0f; t < seconds; t += 1f / 60f) {
			if (condition()) {
				return true;
			}
			Engine.Step(1f / 60f);
		}
		return condition();
	}
}
