/*
 * Builds the objects that survive scene loads. Root makes each one inactive and marked
 * DontDestroyOnLoad, components are added and their fields set, and only then is the root
 * activated. Audio objects get silent 0.1 s clips named after the sound arrays. Host.Load calls
 * Build once before the first scene.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The objects kept across scene loads (DontDestroyOnLoad), built once before the first scene.</summary>
public static class Persistent
{
	/// <summary>
	/// Each name becomes both a child object under SoundManager and the name of its clip. The array
	/// order becomes the order of the AudioSource array.
	/// </summary>
	static readonly string[] MenuSounds = { "ButtonCheckboxTick", "FallDownBig", "FallDownCharacter", "FallDownMed", "NewCharacterBlink",
		"ParrotTrophyAdditional", "ParrotTrophyMain", "ScreenFadeIn", "ScreenFadeOut", "SlideInBig", "SlideInSmall" };
	static readonly string[] GameSounds = { "AudienceInsultCritical", "AudienceInsultHi", "AudienceInsultLow", "AudienceInsultMed", "AudienceLose", "AudienceWin" };
	static readonly string[] VoIds = { "butler", "captain", "duchess", "professor" };

	public static void Build()
	{
		// Each root is filled while inactive, so its components wake with their fields set, as from a scene file.
		GameObject settings = Root("GameSettings");
		// The inactivity timeout comes from GAME_INACTIVE_SECONDS. When the variable is unset it
		// is "0", and a non-numeric value throws FormatException here.
		settings.AddComponent<GameSettings>().TimeOfInactiveToBackToMain = float.Parse(System.Environment.GetEnvironmentVariable("GAME_INACTIVE_SECONDS") ?? "0", CultureInfo.InvariantCulture);
		settings.AddComponent<OSInputController>();
		settings.AddComponent<GameState>();
		settings.AddComponent<AtomManager>();
		settings.AddComponent<WorkshopController>();
		settings.AddComponent<OSAnimationManager>();
		settings.AddComponent<OSNetController>();
		settings.SetActive(true);

		GameObject events = Root("EventSystem");
		events.AddComponent<EventSystem>();
		events.SetActive(true);

		GameObject loadingRoot = Root("LoadingScreen");
		LoadingScreen loading = loadingRoot.AddComponent<LoadingScreen>();
		loading.MyCanvas = loadingRoot.AddComponent<Canvas>();
		loading.Content = global::Build.Obj("Content", loadingRoot.transform);
		global::Build.Text("Label", loading.Content.transform, "Loading...");
		loading.CloseButton = global::Build.Button("CloseButton", loading.Content.transform);
		loadingRoot.SetActive(true);

		GameObject soundRoot = Root("SoundManager");
		SoundManager sound = soundRoot.AddComponent<SoundManager>();
		sound.MenuSounds = Sources(soundRoot, MenuSounds);
		sound.GameSounds = Sources(soundRoot, GameSounds);
		// Sources with one name returns a one-element array, so [0] is that single source.
		sound.ButtonFinishSound = Sources(soundRoot, "ButtonFinish")[0];
		soundRoot.SetActive(true);

		GameObject voRoot = Root("VOPlayer");
		voRoot.AddComponent<VOPlayer>().Voice = voRoot.AddComponent<AudioSource>();
		VOManager vo = voRoot.AddComponent<VOManager>();
		// One special clip per id, named id plus "_HAHA", for example "butler_HAHA".
		foreach (string id in VoIds) vo.SpecialClips.Add(global::Build.Clip(id + "_HAHA"));
		voRoot.SetActive(true);

		GameObject handsRoot = Root("MainMenuHands");
		MainMenuHands hands = handsRoot.AddComponent<MainMenuHands>();
		hands.Hands = global::Build.Image("Hands", handsRoot.transform).rectTransform;
		// The hands image starts hidden, while its root is still activated below. Blocker and Icon
		// are handled the same way.
		hands.Hands.gameObject.SetActive(false);
		handsRoot.SetActive(true);

		GameObject lockerRoot = Root("ScreenLocker");
		ScreenLocker locker = lockerRoot.AddComponent<ScreenLocker>();
		locker.Blocker = global::Build.Image("Blocker", lockerRoot.transform).gameObject;
		locker.Blocker.SetActive(false);
		lockerRoot.SetActive(true);

		GameObject twitchRoot = Root("TwitchIconCanvas");
		twitchRoot.AddComponent<Canvas>();
		TwitchIconCanvas twitch = twitchRoot.AddComponent<TwitchIconCanvas>();
		twitch.Icon = global::Build.Image("Icon", twitchRoot.transform).gameObject;
		twitch.Icon.SetActive(false);
		twitchRoot.SetActive(true);
	}

	/// <summary>
	/// The object is deactivated before it is returned, so the caller can fill it and activate it
	/// last.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = global::Build.Obj(name);
		go.SetActive(false);
		Object.DontDestroyOnLoad(go);
		return go;
	}

	/// <summary>
	/// The returned array keeps the order of clips, with one child AudioSource per name.
	/// </summary>
	static AudioSource[] Sources(GameObject root, params string[] clips)
	{
		AudioSource[] sources = new AudioSource[clips.Length];
		for (int i = 0; i < clips.Length; i++)
		{
			sources[i] = global::Build.Add<AudioSource>(global::Build.Obj(clips[i], root.transform));
			sources[i].clip = global::Build.Clip(clips[i]);
		}
		return sources;
	}
}
