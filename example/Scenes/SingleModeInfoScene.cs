/*
 * Builds the campaign screen. A controller on its own object gets its fields filled: the stage
 * strip, the scene panel, the fighter and stage info panels, the bottom slots and a hidden reset
 * box. The strip begins with the main stage, which has index −1 and no parrot slots, followed by
 * one separator and one stage element per row name in Google2u.SingleMode. Stage builds each strip
 * element, and Tab builds the fighter info tabs.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The campaign screen: camera, canvas with the stage strip (main portrait and one element per
/// stage), the scene panel, the fighter and stage info panels, the bottom buttons and the reset box.
/// </summary>
public static class SingleModeInfoScene
{
	[SceneBuilder("singlemodeinfo")]
	public static void Create()
	{
		Build.Camera();

		Transform canvas = Build.Canvas().transform;

		GameObject controllerGo = new GameObject("SingleModeInfoController");
		SingleModeInfoController c = controllerGo.AddComponent<SingleModeInfoController>();
		// Four empty curves, so none of these fields is null.
		c.RiseUpCurve = new AnimationCurve();
		c.ParrotSpawnCurve = new AnimationCurve();
		c.CountTextRescaleCurve = new AnimationCurve();
		c.StageSelectedCurve = new AnimationCurve();

		c.LabelContainerRectTransform = Rect(Build.Obj("LabelContainer", canvas));
		c.Label = Build.Text("Label", c.LabelContainerRectTransform, "");

		// Stage strip: the main portrait, then a separator and an element per stage.
		c.StagesContainer = Rect(Build.Obj("Stages", canvas));
		// The main entry is built without parrot slots. StageIndex −1 sets it apart from the
		// numbered stages.
		StageElement main = Stage("MainStage", c.StagesContainer, false);
		c.MainStageButton = main.GetComponent<StageButton>();
		c.MainStageButton.StageIndex = -1;
		// The main element's arrow, frame and portrait are handed to the controller, so both refer
		// to the same images.
		c.MainStageButton.BottomArrowImage = main.BottomArrowImage;
		c.MainPortraitFrame = main.FrameImage;
		c.MainPortraitImage = main.PortraitImage;
		c.MainPortraitName = Build.Text("Name", main.ContentRectTransform, "");
		c.MainPortraitNewIconImage = Build.Image("NewIcon", main.ContentRectTransform);
		c.MainPortraitNewIconImage.sprite = Build.Sprite("NewIcon");
		// The main name, new icon and parrot counter all sit under the main element's content.
		c.MainParrotContainer = Build.Obj("Parrot", main.ContentRectTransform);
		c.MainParrotImage = Build.Image("Image", c.MainParrotContainer.transform);
		c.MainParrotImage.sprite = Build.Sprite("ParrotGold");
		c.MainParrotCountText = Build.Text("Count", c.MainParrotContainer.transform, "");
		// With three rows this builds Separator1, Stage1, …, Separator3, Stage3 in that order, so
		// StageSeparatorImages[i] precedes StageElements[i]. With no rows, only the main entry is
		// built.
		for (int i = 0; i < Google2u.SingleMode.Instance.rowNames.Length; i++)
		{
			Image separator = Build.Image("Separator" + (i + 1), c.StagesContainer);
			separator.sprite = Build.Sprite("StageSeparator");
			c.StageSeparatorImages.Add(separator);
			c.StageElements.Add(Stage("Stage" + (i + 1), c.StagesContainer, true));
		}
		c.ProtagonistPortraitName = Build.Text("OpponentName", c.StagesContainer, "");

		c.InfoPanelsContainer = Rect(Build.Obj("InfoPanels", canvas));
		// The scene panel is set up like a wheel element, with a Parent link, portrait, name and
		// animator, plus a frame image.
		GameObject sceneGo = Build.Obj("ScenePanel", c.InfoPanelsContainer);
		SelectionElement scene = Build.Add<SelectionElement>(sceneGo);
		scene.CanvasRectTransform = Rect(sceneGo);
		c.SceneFrameImage = Build.Image("Frame", sceneGo.transform);
		c.SceneFrameImage.sprite = Build.Sprite("SceneFrame");
		scene.SelectionButton = Build.Button<SelectionButton>("Button", sceneGo.transform);
		scene.SelectionButton.Parent = scene;
		scene.PortraitImage = Build.Image("Portrait", sceneGo.transform);
		scene.NameText = Build.Text("Name", sceneGo.transform, "");
		GameObject animatorGo = Build.Obj("Animator", sceneGo.transform);
		scene.GentelmanAnimator = Build.Add<GentelmanAnimator>(animatorGo);
		scene.GentelmanAnimator.SpriteToAnimate = Build.Add<SpriteRenderer>(animatorGo);
		c.SceneSelectionElement = scene;

		c.OldComebackIconSprite = Build.Sprite("ComebackOld");
		c.NewComebackIconSprite = Build.Sprite("ComebackNew");
		c.HiddenComebackIconSprite = Build.Sprite("ComebackHidden");
		// Three comeback icon sprites, then the fighter panel with its four tabs. The InfoRow that
		// follows stays in the scene as the row template, with an IconImage and a Text.
		c.GentelmanInfoPanel = Rect(Build.Obj("GentelmanInfo", c.InfoPanelsContainer));
		Transform rows = Build.Obj("Rows", c.GentelmanInfoPanel).transform;
		c.GentelmanInfoTabsObject = Build.Obj("Tabs", rows);
		c.GentelmanSummaryButton = Tab("Summary", c.GentelmanInfoTabsObject.transform);
		c.GentelmanWeakComebacksButton = Tab("Weak", c.GentelmanInfoTabsObject.transform);
		c.GentelmanMediocreComebacksButton = Tab("Mediocre", c.GentelmanInfoTabsObject.transform);
		c.GentelmanStrongComebacksButton = Tab("Strong", c.GentelmanInfoTabsObject.transform);
		c.GentelmanInfoElementObjAsPrefab = Build.Obj("InfoRow", rows);
		Build.Image("IconImage", c.GentelmanInfoElementObjAsPrefab.transform);
		Build.Text("Text", c.GentelmanInfoElementObjAsPrefab.transform, "");

		c.StageInfoPanel = Rect(Build.Obj("StageInfo", c.InfoPanelsContainer));
		c.InfoHeaderText = Build.Text("Header", c.StageInfoPanel, "");
		// Three conditions, Condition1 to Condition3, each with a tick image and a text.
		for (int i = 0; i < 3; i++)
		{
			ConditionElement condition = Build.Add<ConditionElement>(Build.Obj("Condition" + (i + 1), c.StageInfoPanel));
			condition.CheckIcon = Build.Image("Check", condition.transform);
			condition.CheckIcon.sprite = Build.Sprite("ConditionTick");
			condition._Text = Build.Text("Text", condition.transform, "");
			c.ConditionElemenets.Add(condition);
		}

		Transform bottom = Build.Obj("Bottom", canvas).transform;
		c.SelectionBottomButtonLeft = Build.BottomSlot("Left", bottom, "Back");
		c.SelectionBottomButtonCenter = Build.BottomSlot("Center", bottom, "Reset");
		c.SelectionBottomButtonRight = Build.BottomSlot("Right", bottom, "Play");
		// BottomSlot puts the SelectionBottomButton on the child "Button", not on the slot, so it
		// is found with GetComponentInChildren. The lock icon goes under that button.
		SelectionBottomButton play = c.SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
		play.LockedIcon = Build.Image("Locked", play.transform).gameObject;

		GameObject boxGo = Build.Obj("ResetConfirmBox", canvas);
		// The box is deactivated before ConfirmBox is added. No listeners are wired to Yes or No
		// here.
		boxGo.SetActive(false);
		c.ResetConfirmBox = Build.Add<ConfirmBox>(boxGo);
		Build.Text("Text", boxGo.transform, "Reset this fighter's campaign?");
		c.ResetConfirmBox.AcceptButton = Build.Button("Yes", boxGo.transform);
		Build.Text("Text", c.ResetConfirmBox.AcceptButton.transform, "Yes");
		c.ResetConfirmBox.DeclineButton = Build.Button("No", boxGo.transform);
		Build.Text("Text", c.ResetConfirmBox.DeclineButton.transform, "No");
	}

	/// <summary>
	/// Every object passed in comes from Build.Obj, which gives it a RectTransform, so the cast
	/// holds.
	/// </summary>
	static RectTransform Rect(GameObject go) { return (RectTransform)go.transform; }

	/// <summary>A stage strip element: button, frame, portrait, arrow and (for a stage) three parrot slots.</summary>
	static StageElement Stage(string name, Transform parent, bool parrots)
	{
		// StageElement shares the button's object, and MyStageButton links them.
		StageButton button = Build.Button<StageButton>(name, parent);
		StageElement element = Build.Add<StageElement>(button.gameObject);
		element.MyStageButton = button;
		button.SpriteSetNormal.FrameSprite = Build.Sprite("StageFrame");
		button.SpriteSetHighlighted.FrameSprite = Build.Sprite("StageFrameHighlighted");
		element.ActiveFrameSprite = Build.Sprite("StageFrameActive");
		element.ContentRectTransform = Rect(Build.Obj("Content", button.transform));
		element.PortraitContainer = Build.Obj("PortraitContainer", element.ContentRectTransform).transform;
		element.PortraitImage = Build.Image("Portrait", element.PortraitContainer);
		element.FrameImage = Build.Image("Frame", element.PortraitContainer);
		// The frame image starts with the normal frame sprite. ActiveFrameSprite and the
		// highlighted sprite are only stored.
		element.FrameImage.sprite = button.SpriteSetNormal.FrameSprite;
		element.BottomArrowImage = Build.Image("BottomArrow", button.transform);
		element.BottomArrowImage.sprite = Build.Sprite("StageArrow");
		if (parrots)
		{
			element.DisabledParotSprite = Build.Sprite("ParrotDisabled");
			element.GoldParotSprite = Build.Sprite("ParrotGold");
			Transform row = Build.Obj("Parrots", element.ContentRectTransform).transform;
			// Exactly three slots, each 16×16 and holding a 16×16 parrot image at the same index.
			element.ParrotsSlots = new RectTransform[3];
			element.ParrotsImages = new Image[3];
			for (int i = 0; i < 3; i++)
			{
				element.ParrotsSlots[i] = Rect(Build.Obj("Slot" + i, row));
				element.ParrotsSlots[i].sizeDelta = new Vector2(16f, 16f);
				element.ParrotsImages[i] = Build.Image("Parrot", element.ParrotsSlots[i]);
				element.ParrotsImages[i].rectTransform.sizeDelta = new Vector2(16f, 16f);
			}
		}
		return element;
	}

	static GenericButton Tab(string name, Transform parent)
	{
		GenericButton tab = Build.Button<GenericButton>(name, parent);
		// The button's own Image becomes its target graphic, and the caption repeats the tab's
		// name.
		tab.targetGraphic = tab.GetComponent<Image>();
		Build.Text("Text", tab.transform, name);
		return tab;
	}
}
