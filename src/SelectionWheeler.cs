using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The selection wheel: elements side by side, the selected one in the centre with Index 0.
/// It shows the fighters (built-in, or only workshop ones with OnlyMods) or the stages.
/// </summary>
public class SelectionWheeler : MonoBehaviour
{
	public static SelectionWheeler Instance;

	public List<SelectionElement> Elements = new List<SelectionElement>();
	/// <summary>[0] the built-in fighters, [1] the workshop fighters.</summary>
	public Button[] GentelmanSourceButtons;
	public bool OnlyMods = false;
	public float ElementSpacing = 160.0f;
	public float MoveTime = 0.25f;
	[HideInInspector] public bool InfoSliding = false;
	[HideInInspector] public bool SelectionApproved = false;

	private List<string> Ids = new List<string>();
	private int Selected = 0;
	private bool ShowingScenes = false;
	private bool Mirror = false;
	private bool Moving = false;

	protected virtual void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		ShowGentelmen(false);
	}

	public bool IsInfoSliding()
	{
		return InfoSliding;
	}

	public bool IsSelectionApproved()
	{
		return SelectionApproved;
	}

	public bool IsDuringMovement()
	{
		return Moving;
	}

	public SelectionElement GetSelected()
	{
		foreach (SelectionElement element in Elements)
		{
			if (element.Index == 0)
				return element;
		}
		return null;
	}

	public void SetOnlyMods(bool onlyMods)
	{
		OnlyMods = onlyMods;
		ShowGentelmen(Mirror);
	}

	public void ShowGentelmen(bool mirror)
	{
		Mirror = mirror;
		Show(new List<string>(OnlyMods ? GentelmenListManager.WorkshopGentelmen.Keys : Google2u.GentelmenList.Instance.rowNames), false);
	}

	public void ShowScenes()
	{
		Show(new List<string>(Google2u.SceneList.Instance.rowNames), true);
	}

	/// <summary>
	/// Fills the wheel from the first id; the centre button takes the selection.
	/// </summary>
	private void Show(List<string> ids, bool scenes)
	{
		Ids = ids;
		ShowingScenes = scenes;
		Selected = 0;
		for (int i = 0; i < Elements.Count; i++)
		{
			Elements[i].Index = Wrap(i);
			Elements[i].Id = null;
		}
		Refresh(false);
		if (null != EventSystem.current)
			EventSystem.current.SetSelectedGameObject(GetSelected().SelectionButton.gameObject);
	}

	/// <summary>
	/// Turns the wheel by direction elements (+1: the right neighbour comes to the centre). The
	/// centre button keeps the selection if it had it.
	/// </summary>
	public void OnSelect(int direction)
	{
		GameObject centre = GetSelected().SelectionButton.gameObject;
		bool wasSelected = null != EventSystem.current && EventSystem.current.currentSelectedGameObject == centre;
		Selected += direction;
		foreach (SelectionElement element in Elements)
		{
			element.Index = Wrap(element.Index - direction);
		}
		Refresh(true);
		if (wasSelected)
			GetSelected().SelectionButton.Select();
	}

	/// <summary>
	/// Index into -(n-1)/2 .. n/2 for n elements.
	/// </summary>
	private int Wrap(int index)
	{
		int n = Elements.Count;
		int low = -(n - 1) / 2;
		return ((index - low) % n + n) % n + low;
	}

	/// <summary>
	/// Each element shows id Selected + Index (wrapping) and moves to its place; one that wraps
	/// round to the other side jumps there.
	/// </summary>
	private void Refresh(bool animate)
	{
		foreach (SelectionElement element in Elements)
		{
			string id = null;
			if (Ids.Count > 0)
				id = Ids[((Selected + element.Index) % Ids.Count + Ids.Count) % Ids.Count];
			if (null == id)
			{
				element.Id = null;
				element.NameText.text = "";
				element.GentelmanAnimator.gameObject.SetActive(false);
				element.PortraitImage.gameObject.SetActive(false);
			}
			else if (element.Id != id && ShowingScenes)
			{
				Google2u.SceneListRow row = Google2u.SceneList.Instance.GetRow(id);
				element.SetupScene(id, row, GameSettings.Instance.GetScenePortrait(row._PortraitIndex));
			}
			else if (element.Id != id)
			{
				Google2u.GentelmenListRow row = GentelmenListManager.GetGentelmanDesc(id);
				element.SetupGentelman(id, row._Name, row._AnimationScheme, new GentelmanSpritesheet(row._Spritesheet, row._SpritesheetOffsetX, row._SpritesheetOffsetY), row, Mirror);
				element.RefreshAnimator();
			}
			element.SelectionButton.interactable = null != id;

			RectTransform rt = (RectTransform)element.transform;
			float x = element.Index * ElementSpacing;
			LeanTween.cancel(element.gameObject);
			if (animate && Mathf.Abs(rt.anchoredPosition.x - x) <= ElementSpacing * 1.5f)
				LeanTween.moveX(rt, x, MoveTime);
			else
				rt.anchoredPosition = new Vector2(x, rt.anchoredPosition.y);
		}
		Moving = animate;
		LeanTween.cancel(gameObject);
		if (animate)
			LeanTween.delayedCall(gameObject, MoveTime, delegate { Moving = false; });
	}
}
