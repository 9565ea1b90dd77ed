/*
 * Builds the single-player results screen. It adds a camera, a canvas and a controller object
 * outside the canvas, then fills the controller's fields with the objects it drives. These are the
 * label, portraits, face, summary panel, four hands, three bottom slots and credits. The summary
 * row template sits under an inactive holder, and the credits start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results screen after a single-player fight: camera, canvas with the label, the two
/// portraits, the face, the summary panel, the four hands, the bottom buttons and the credits.
/// </summary>
public static class SingleModeFinishedScene
{
	[SceneBuilder("singlemodefinished")]
	public static void Create()
	{
		Build.Camera();

		Transform canvas = Build.Canvas().transform;

		// A plain GameObject, so the controller has no RectTransform and no canvas parent.
		GameObject controllerGo = new GameObject("SingleModeFinishedController");
		SingleModeFinishedController c = controllerGo.AddComponent<SingleModeFinishedController>();
		// An empty curve, so the field is set rather than null.
		c.RiseUpCurve = new AnimationCurve();

		c.LabelContainerRectTransform = (RectTransform)Build.Obj("LabelContainer", canvas).transform;
		c.Label = Build.Text("Label", c.LabelContainerRectTransform, "");

		c.LeftPortrait = (RectTransform)Build.Obj("LeftPortrait", canvas).transform;
		c.LeftPortraitImage = Build.Image("Image", c.LeftPortrait);
		c.LeftPortraitName = Build.Text("Name", c.LeftPortrait, "");
		c.RightPortrait = (RectTransform)Build.Obj("RightPortrait", canvas).transform;
		c.RightPortraitImage = Build.Image("Image", c.RightPortrait);
		c.RightPortraitName = Build.Text("Name", c.RightPortrait, "");

		c.FaceImage = Build.Image("Face", canvas);
		// Two sprites, which the controller can later assign to FaceImage.
		c.FaceWin = Build.Sprite("FaceWin");
		c.FaceLose = Build.Sprite("FaceLose");

		c.SummaryPanel = (RectTransform)Build.Obj("SummaryPanel", canvas).transform;
		c.SummaryContent = (RectTransform)Build.Obj("Content", c.SummaryPanel).transform;
		c.InfoText = Build.Text("InfoText", c.SummaryPanel, "");
		c.InfoColTwoText = Build.Text("InfoColTwoText", c.SummaryPanel, "");

		// The summary row is a prefab asset, not part of the scene: kept under an inactive holder.
		GameObject prefabs = Build.Obj("Prefabs");
		prefabs.SetActive(false);
		// The row gets Label and Value texts. Its holder is inactive, so Dump skips it.
		c.SummaryRowPrefab = Build.Obj("SummaryRow", prefabs.transform);
		Build.Text("Label", c.SummaryRowPrefab.transform, "");
		Build.Text("Value", c.SummaryRowPrefab.transform, "");

		c.ConditionCompletedHand = Hand("ConditionCompletedHand", canvas, "Condition completed!");
		c.ComebackUnlockedHand = Hand("ComebackUnlockedHand", canvas, "Comeback unlocked!");
		c.CampaignCompletedHand = Hand("CampaignCompletedHand", canvas, "Campaign completed!");
		c.NewUnlockHand = Hand("NewUnlockHand", canvas, "New content unlocked!");

		Transform bottom = Build.Obj("Bottom", canvas).transform;
		// Each slot holds a SelectionBottomButton with a localized label. Center and Right both
		// read "Continue".
		c.SelectionBottomButtonLeft = Build.BottomSlot("Left", bottom, "Play Again");
		c.SelectionBottomButtonCenter = Build.BottomSlot("Center", bottom, "Continue");
		c.SelectionBottomButtonRight = Build.BottomSlot("Right", bottom, "Continue");

		GameObject creditsGo = Build.Obj("Credits", canvas);
		// Credits is deactivated before its components are added, the same order Persistent uses
		// for its roots.
		creditsGo.SetActive(false);
		Build.Add<CanvasGroup>(creditsGo);
		c.MyCreditsScreen = Build.Add<CreditsScreen>(creditsGo);
		Build.Text("Text", creditsGo.transform, "Credits");
	}

	/// <summary>
	/// Each hand is an image with the shared "Hand" sprite and a caption; its RectTransform is
	/// returned.
	/// </summary>
	static RectTransform Hand(string name, Transform parent, string text)
	{
		Image hand = Build.Image(name, parent);
		hand.sprite = Build.Sprite("Hand");
		Build.Text("Text", hand.transform, text);
		return hand.rectTransform;
	}
}
