/*
 * Builds the mod editor screen on a canvas: a WorkshopEditorController with three confirm boxes,
 * an animation frame holding a sprite-animated character, and a publish button. A hidden workshop
 * submit panel follows, with a widget built for each of its fields. The publish button calls the
 * editor's OpenSubmitPanel. The helpers Box, Field and EditBox make the reusable widgets.
 */
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mod editor: the editor with its confirm boxes and the character's animation frame, the
/// canvas with its notify frame, and the (closed) submit panel. The setting GAME_EDIT_MOD (a path,
/// or a folder name under the mods folder) sets the editor's mod folder.
/// </summary>
public static class WorkshopEditorScene
{
	[SceneBuilder("workshopeditor")]
	public static void Create()
	{
		CanvasController canvas = Build.Canvas();
		Transform t = canvas.transform;

		GameObject editorGo = Build.Obj("Editor", t);
		WorkshopEditorController editor = Build.Add<WorkshopEditorController>(editorGo);
		// An unset variable gives an empty mod folder, not null.
		editor.ModDirectory = Environment.GetEnvironmentVariable("GAME_EDIT_MOD") ?? "";
		editor.PublishConfirmBox = Box("PublishConfirmBox", t);
		editor.PreviewImageConfirmBox = Box("PreviewImageConfirmBox", t);
		editor.AgreementConfirmBox = Box("AgreementConfirmBox", t);

		editor.MyWorkshopAnimationFrame = Build.Add<WorkshopAnimationFrame>(Build.Obj("AnimationFrame", editorGo.transform));
		GameObject gentelman = Build.Obj("Gentelman", editor.MyWorkshopAnimationFrame.transform);
		GentelmanAnimator animator = Build.Add<GentelmanAnimator>(gentelman);
		// The animator drives a SpriteRenderer on its own object.
		animator.SpriteToAnimate = Build.Add<SpriteRenderer>(gentelman);
		editor.MyWorkshopAnimationFrame.GentelmanAnimator = animator;
		Build.Button("PublishButton", editorGo.transform).onClick.AddListener(editor.OpenSubmitPanel);

		GameObject panelGo = Build.Obj("SubmitPanel", t);
		// The object is deactivated before the panel component is added, so the panel's Awake and
		// OnEnable wait until it is opened.
		panelGo.SetActive(false);
		SteamWorkshopSubmitPanel panel = Build.Add<SteamWorkshopSubmitPanel>(panelGo);
		editor.SubmitPanel = panel;
		Transform p = panelGo.transform;
		panel.ContentIDText = Build.Text("ContentIDText", p, "");
		panel.ItemTypeText = Build.Text("ItemTypeText", p, "");
		panel.ItemTagsText = Build.Text("ItemTagsText", p, "");
		panel.ItemVisibilityDropDown = Build.Add<Dropdown>(Build.Obj("VisibilityDropDown", p));
		// The title field is sized 400 by 40 here; each EditBox sets its own 400 by 120.
		panel.ItemTitleInputField = Field(Build.Obj("TitleInputField", p));
		((RectTransform)panel.ItemTitleInputField.transform).sizeDelta = new Vector2(400, 40);
		panel.ItemDescriptionEditBox = EditBox("DescriptionEditBox", p);
		panel.ItemUpdateChangesEditBox = EditBox("UpdateChangesEditBox", p);
		panel.SetPreviewImageButton = Build.Button<SimpleButton>("SetPreviewImageButton", p);
		panel.DefaultPreviewImageButton = Build.Button<SimpleButton>("DefaultPreviewImageButton", p);
		panel.RemovePreviewImageButton = Build.Button<SimpleButton>("RemovePreviewImageButton", p);
		panel.PreviewImage = Build.Image("PreviewImage", p);
		panel.DefaultPreviewSprite = Build.Sprite("DefaultPreview");
		panel.LegalAgreementButton = Build.Button<MenuButton>("LegalAgreementButton", p);
		panel.CancelButton = Build.Button<MenuButton>("CancelButton", p);
		panel.CloseButton = Build.Button<MenuButton>("CloseButton", p);
		panel.SaveButton = Build.Button<MenuButton>("SaveButton", p);
		panel.SubmitButton = Build.Button<MenuButton>("SubmitButton", p);
		// The submit button's label is the only text given a localisation term.
		Build.Add<Localize>(Build.Text("Text", panel.SubmitButton.transform, "").gameObject).Term = "SteamWorkshop/SUBMIT_PANEL_SUBMIT";

		canvas.ElementFrameNotify = Build.Image("ElementFrameNotify", t);
		// the canvas places the frame by its lower-left corner
		canvas.ElementFrameNotify.rectTransform.pivot = Vector2.zero;
		canvas.ElementFrameNotify.gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivates the box before adding ConfirmBox, so OnEnable does not run and building it makes
	/// it neither ActiveInstance nor ConfirmBox.Get()'s answer.
	/// </summary>
	static ConfirmBox Box(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent);
		go.SetActive(false);
		ConfirmBox box = Build.Add<ConfirmBox>(go);
		box.AcceptButton = Build.Button("AcceptButton", go.transform);
		box.DeclineButton = Build.Button("DeclineButton", go.transform);
		return box;
	}

	/// <summary>
	/// Adds an InputField to the given object and gives it a Text child to draw into.
	/// </summary>
	static InputField Field(GameObject go)
	{
		InputField field = Build.Add<InputField>(go);
		field.textComponent = Build.Text("Text", go.transform, "");
		return field;
	}

	/// <summary>
	/// Wraps a Field in a 400 by 120 container carrying the EditBox.
	/// </summary>
	static EditBox EditBox(string name, Transform parent)
	{
		GameObject go = Build.Obj(name, parent);
		((RectTransform)go.transform).sizeDelta = new Vector2(400, 120);
		EditBox box = Build.Add<EditBox>(go);
		box.MyInputField = Field(Build.Obj("InputField", go.transform));
		return box;
	}
}
