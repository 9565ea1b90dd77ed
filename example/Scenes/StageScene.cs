/*
 * Builds one of the five fight stages, chosen by the loaded scene's name. Create makes the camera,
 * the canvas with its menus, a looping music source, the cloud, both player containers and hidden
 * button templates. All of these are handed to a GameBaseController whose later Start deals the
 * atoms into them. BuildAnimators then adds the background and that stage's decorations under a
 * Stage root outside the canvas. Animated, Renderer and Clip share one naming scheme: each frame's
 * sprite is its clip name plus _0, _1 and so on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The five stage scenes: the in-game canvas, the camera, the fight controller with the cloud's
/// and the hands' containers and the atom button templates, the scene controller with music, and
/// the stage's animators.
/// </summary>
public static class StageScene
{
	[SceneBuilder("west", "nursing", "whitehouse", "zombie", "petstore")]
	public static void Create()
	{
		string stage = Application.loadedLevelName;

		Build.Camera();

		CanvasController canvas = BuildCanvas();

		GameObject music = new GameObject("SceneController");
		SceneController sceneController = music.AddComponent<SceneController>();
		sceneController.InGameMusic = music.AddComponent<AudioSource>();
		sceneController.InGameMusic.clip = Build.Clip("music_" + stage);
		sceneController.InGameMusic.loop = true;
		sceneController.InGameMusic.playOnAwake = true;

		// containers and button templates: the fight controller deals into them
		Cloud cloud = Build.Add<Cloud>(Build.Obj("Cloud", canvas.transform));
		cloud.transform.localPosition = new Vector3(-200, 250, 0);
		// AddComponent runs the controller's Awake at once but defers its Start, which deals, so
		// the players and templates assigned below are set by then.
		GameBaseController game = new GameObject("GameController").AddComponent<GameBaseController>();
		for (int p = 0; p < 2; p++)
			game.Players[p] = BuildPlayer(canvas.transform, p);
		Transform templates = Build.Obj("Templates", canvas.transform).transform;
		game.CloudButtonTemplate = Template<CloudButton>(templates);
		game.HandButtonTemplate = Template<HandButton>(templates);
		// Hiding only the parent keeps the templates off screen while their own active flags stay
		// on, so clones made under the cloud or a player show.
		templates.gameObject.SetActive(false);

		BuildAnimators(stage);
	}

	static CanvasController BuildCanvas()
	{
		CanvasController canvas = Build.Canvas();
		Transform t = canvas.transform;

		GameObject menu = Build.Obj("InGameMenu", t);
		canvas.Menu = (RectTransform)menu.transform;
		canvas.ResumeButton = Wired(Place(Build.Button("Resume", menu.transform), 0, 60), canvas.OnResume);
		canvas.MainMenuButton = Wired(Place(Build.Button("MainMenu", menu.transform), 0, -60), canvas.OnMainMenu);
		// The pause menu starts hidden; GameBaseController's Escape handling pauses when this
		// object is inactive, and closes a confirm box or resumes when it is active.
		menu.SetActive(false);

		GameObject box = Build.Obj("ConfirmBox", t);
		canvas.ConfirmBox = (RectTransform)box.transform;
		// The component is added while the box is still active, so OnEnable makes it
		// ConfirmBox.Get()'s answer; the SetActive(false) below clears only ActiveInstance.
		ConfirmBox confirm = Build.Add<ConfirmBox>(box);
		Place(Build.Text("Question", box.transform, "Back to main menu?"), 0, 100);
		confirm.AcceptButton = Wired(Place(Build.Button("Yes", box.transform), -120, -60), canvas.OnConfirm);
		confirm.DeclineButton = Wired(Place(Build.Button("No", box.transform), 120, -60), canvas.OnNonConfirm);
		box.SetActive(false);

		GameObject after = Build.Obj("MenuAfterFight", t);
		canvas.MenuAfterFight = (RectTransform)after.transform;
		canvas.MenuAfterFightCanvasGroup = Build.Add<CanvasGroup>(after);
		canvas.MenuAfterFightBackground = Build.Image("Background", after.transform);
		GameObject panel = Build.Obj("Panel", after.transform);
		canvas.MenuAfterFightPanel = (RectTransform)panel.transform;
		// The four buttons step down by 120, from y 180 to -180; only Rematch is kept in a field.
		canvas.MenuAfterFightRematchButton = Wired(Place(Build.Button("Rematch", panel.transform), 0, 180), canvas.OnRematchAfterFigh);
		Wired(Place(Build.Button("ChangeScene", panel.transform), 0, 60), canvas.OnChangeSceneAfterFigh);
		Wired(Place(Build.Button("ChangeCharacter", panel.transform), 0, -60), canvas.OnChangeCharacterAfterFigh);
		Wired(Place(Build.Button("MainMenu", panel.transform), 0, -180), canvas.OnMainMenuAfterFigh);
		after.SetActive(false);

		canvas.Pause = Wired(Place(Build.Button("Pause", t), 860, 480), canvas.OnPause);
		canvas.ElementFrameNotify = Build.Image("ElementFrameNotify", t);
		canvas.ElementFrameNotify.gameObject.SetActive(false);
		return canvas;
	}

	/// <summary>
	/// Player 0 stands at x -900 and player 1 at x 300, with the comeback button 600 to its right,
	/// so at -300 and 900 on the canvas.
	/// </summary>
	static GamePlayer BuildPlayer(Transform parent, int index)
	{
		GamePlayer player = Build.Add<GamePlayer>(Build.Obj("Player" + index, parent));
		player.transform.localPosition = new Vector3(index == 0 ? -900 : 300, -400, 0);
		Button comeback = Build.Button("Comeback", player.transform);
		comeback.transform.localPosition = new Vector3(600, 0, 0);
		player.MyComebackPanel = Build.Add<ComebackPanel>(comeback.gameObject);
		// The index ties the panel's OnClick to that player's turn through CanPlay and to that
		// player's comeback lists.
		player.MyComebackPanel.PlayerIndex = index;
		comeback.onClick.AddListener(player.MyComebackPanel.OnClick);
		return player;
	}

	/// <summary>
	/// Makes a prototype named after its type, e.g. "HandButton"; MakeButton clones it per atom,
	/// sets AtomHolder.Atom and writes the atom's text into the first Text child, so both parts
	/// built here are needed.
	/// </summary>
	static T Template<T>(Transform parent) where T : AtomButton
	{
		T button = Build.Button<T>(typeof(T).Name, parent);
		button.AtomHolder = Build.Add<AtomHolder>(button.gameObject);
		Build.Text("Text", button.transform, "");
		button.onClick.AddListener(button.OnClick);
		return button;
	}

	static T Place<T>(T component, float x, float y) where T : Component
	{
		component.transform.localPosition = new Vector3(x, y, 0);
		return component;
	}

	static Button Wired(Button button, UnityAction action)
	{
		button.onClick.AddListener(action);
		return button;
	}

	/// <summary>
	/// Every stage gets its background; only the five named stages add extras, and any other name
	/// stops there.
	/// </summary>
	static void BuildAnimators(string stage)
	{
		Transform root = new GameObject("Stage").transform;
		Renderer("Background", root, 0, 0, "background_" + stage);
		if (stage == "west")
		{
			OSWestStageClockAnimator clock = new GameObject("Clock").AddComponent<OSWestStageClockAnimator>();
			clock.transform.SetParent(root, false);
			clock.transform.localPosition = new Vector3(3, 3, 0);
			clock.HoursObject = Renderer("Hours", clock.transform, 0, 0, "clock_hours").gameObject;
			clock.MinutesObject = Renderer("Minutes", clock.transform, 0, 0, "clock_minutes").gameObject;

			// The train starts on train_0 at (0, 2), idles over train_0 and train_1, and gets the
			// audio clip "train".
			OSWestStageTrainAnimator train = Animated<OSWestStageTrainAnimator>("Train", root, 0, 2, "train");
			train.RideTime = 40f;

			OSWestStageTumbleWeedAnimator weed = new GameObject("Tumbleweed").AddComponent<OSWestStageTumbleWeedAnimator>();
			weed.transform.SetParent(root, false);
			// Roll carries both sprites, so moving it moves the weed and its shadow, which sits
			// 0.3 lower, together.
			weed.TargetObject = new GameObject("Roll");
			weed.TargetObject.transform.SetParent(weed.transform, false);
			weed.TargetObject.transform.localPosition = new Vector3(-10, -3, 0);
			weed.TargetShadow = Renderer("Shadow", weed.TargetObject.transform, 0, -0.3f, "tumbleweed_shadow");
			weed.SpriteToAnimate = Renderer("Weed", weed.TargetObject.transform, 0, 0, "tumbleweed_0");
			weed.IdleClip = Clip("tumbleweed", 4);
		}
		else if (stage == "nursing")
		{
			OSNursingStagePersonAnimator person = new GameObject("Person").AddComponent<OSNursingStagePersonAnimator>();
			person.transform.SetParent(root, false);
			person.GameObjectToControll = Renderer("Walker", person.transform, -8, -2, "person").gameObject;
			// StartPos equals the walker's placed position, so it begins on its path; EndPos
			// mirrors it at x 8.
			person.StartPos = new Vector3(-8, -2, 0);
			person.EndPos = new Vector3(8, -2, 0);
			person.DieGameObjectToControll = Renderer("Die", person.transform, -8, -6, "person_die").gameObject;
			person.DieStartLPos = new Vector3(-8, -6, 0);
			person.DieStartRPos = new Vector3(8, -6, 0);
			person.DieMiddlePos = new Vector3(0, 1, 0);
			person.DieEndPos = new Vector3(0, -6, 0);
			person.DieRandomOffsetPosSpread = new Vector3(2, 0.5f, 0);

			OSNursingStageWindowAnimator1 window = new GameObject("Window").AddComponent<OSNursingStageWindowAnimator1>();
			window.transform.SetParent(root, false);
			window.ObjectToToggle = Renderer("Light", window.transform, 4, 2, "window_light").gameObject;
			window.MinDelayWhenOn = 3; window.MaxDelayWhenOn = 8;
			window.MinDelayWhenOff = 5; window.MaxDelayWhenOff = 12;
		}
		else if (stage == "whitehouse")
		{
			OSWhitehouseStagePresidentAnimator president = new GameObject("President").AddComponent<OSWhitehouseStagePresidentAnimator>();
			president.transform.SetParent(root, false);
			for (int i = 0; i < 3; i++)
			{
				president.SpritesList.Add(Build.Sprite("president_" + i));
				// Both lists grow in step, so index i pairs president_i with the figure at x -4 +
				// 4i (-4, 0, 4); all three figures start on president_0.
				president.SpriteRenderersToControll.Add(Renderer("Figure" + i, president.transform, -4 + 4 * i, 1, "president_0"));
			}
		}
		else if (stage == "zombie")
		{
			OSZombieStageMoonAnimator moon = new GameObject("Moon").AddComponent<OSZombieStageMoonAnimator>();
			moon.transform.SetParent(root, false);
			moon.ObjectToToggle = Renderer("Face", moon.transform, 0, 4, "moon_face").gameObject;
			moon.DefaultActive = true;
			moon.MinDelayWhenOn = 5; moon.MaxDelayWhenOn = 15;
			moon.MinDelayWhenOff = 1; moon.MaxDelayWhenOff = 3;
		}
		else if (stage == "petstore")
		{
			OSPetstoreMonsterAnimator monster = Animated<OSPetstoreMonsterAnimator>("Monster", root, 5, 1, "monster_idle");
			monster.SmileClip = Clip("monster_smile", 4);
		}
	}

	/// <summary>
	/// Builds a sprite object with an animator T: the renderer starts on clip_0, the idle clip has
	/// two frames, and the audio clip is the lower-cased object name, "Train" giving "train".
	/// </summary>
	static T Animated<T>(string name, Transform parent, float x, float y, string clip) where T : OSSceneAnimator
	{
		SpriteRenderer renderer = Renderer(name, parent, x, y, clip + "_0");
		T animator = renderer.gameObject.AddComponent<T>();
		animator.SpriteToAnimate = renderer;
		animator.IdleClip = Clip(clip, 2);
		animator.Audio = renderer.gameObject.AddComponent<AudioSource>();
		animator.Audio.clip = Build.Clip(name.ToLowerInvariant());
		return animator;
	}

	/// <summary>
	/// SetParent with false keeps the new object's local values, so (x, y) is relative to parent.
	/// </summary>
	static SpriteRenderer Renderer(string name, Transform parent, float x, float y, string sprite)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = Build.Sprite(sprite);
		return renderer;
	}

	/// <summary>
	/// Frames are name_0 to name_(frames-1); Clip("tumbleweed", 4) loads tumbleweed_0 to
	/// tumbleweed_3.
	/// </summary>
	static OSSceneAnimationClip Clip(string name, int frames)
	{
		OSSceneAnimationClip clip = new OSSceneAnimationClip();
		clip.name = name;
		for (int i = 0; i < frames; i++)
			clip.Frames.Add(Build.Sprite(name + "_" + i));
		return clip;
	}
}
