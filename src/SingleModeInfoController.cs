/*
 * Drives the single-player campaign menu for the selected character. Awake wires the bottom
 * buttons, the reset box, the stage buttons and the info tabs. Start prepares saved data, builds
 * everything in Ini and begins the rise-up once faded in. Ini rebuilds the info rows, works out
 * which stages are unlocked, animates the parrots and picks the first selection through
 * OnStageSelect, which swaps between the character panel (negative index) and a stage panel.
 * Leaving relies on the shared Back, Reset and IgnoreHit flags: a bottom-button hit runs
 * OnHitFinished's fall-down, then OnFadedOut reloads this menu, opens the selection scene or
 * starts the stage.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class SingleModeInfoController : GameController
{
	/// <summary>
	/// Assigned in Awake, so the most recent instance to wake receives every delegate that calls
	/// back through it.
	/// </summary>
	public static SingleModeInfoController Instance;

	public RectTransform	SelectionBottomButtonLeft;
	public RectTransform	SelectionBottomButtonCenter;
	public RectTransform	SelectionBottomButtonRight;
	/// <summary>
	/// Found in Awake as the SelectionBottomButton under each RectTransform above; the
	/// RectTransforms are what slide, while these are what get clicked, locked and enabled.
	/// </summary>
	[HideInInspector] public SelectionBottomButton	ButtonLeft;
	[HideInInspector] public SelectionBottomButton	ButtonCenter;
	[HideInInspector] public SelectionBottomButton	ButtonRight;
	public ConfirmBox ResetConfirmBox;

	public Text			MainPortraitName;
	public Text			ProtagonistPortraitName;
	public Image		MainPortraitFrame;
	public Image		MainPortraitImage;
	public StageButton	MainStageButton;
	public Image		MainPortraitNewIconImage;
	public GameObject	MainParrotContainer;
	public Image		MainParrotImage;
	public Text			MainParrotCountText;
	/// <summary>
	/// Fresh parrots not yet added to MainParrotCountText; UpdateMainParrotCountText lowers it by
	/// one per call and ignores calls once it reaches zero.
	/// </summary>
	private int			TotalFreshFinishedConditionsDecounterForCountText		= 0;
	/// <summary>
	/// Fresh finished conditions summed over every stage during Ini's stage pass.
	/// </summary>
	private int			TotalFreshFinishedConditions							= 0;
	/// <summary>
	/// Finished conditions summed over every stage at the start of Ini's summary section; 0 when
	/// the character has no saved data.
	/// </summary>
	private int			TotalFinishedConditions									= 0;

	public RectTransform	LabelContainerRectTransform;
	/// <summary>
	/// The label position set in the scene, kept so OnFadedIn can slide the label back after Awake
	/// parks it at y 100.
	/// </summary>
	private Vector2			DefaultLabelContainerAnchoredPosition;
	public Text				Label;

	public SelectionElement MainGentelmanElement;
	public SelectionElement SceneSelectionElement;
	public Image SceneFrameImage;

	public RectTransform InfoPanelsContainer;
	public Text InfoHeaderText;
	/// <summary>
	/// Icons for comeback rows: new for an entry still marked in FreshUnlockedComebacks, old for
	/// one already seen, hidden for a locked slot shown as ???.
	/// </summary>
	public Sprite			OldComebackIconSprite;
	public Sprite			NewComebackIconSprite;
	public Sprite			HiddenComebackIconSprite;
	public RectTransform	GentelmanInfoPanel;
	public GameObject		GentelmanInfoTabsObject;
	public GenericButton	GentelmanSummaryButton;
	public GenericButton	GentelmanWeakComebacksButton;
	public GenericButton	GentelmanMediocreComebacksButton;
	public GenericButton	GentelmanStrongComebacksButton;
	[HideInInspector] public GenericButton CurrentSelectedInfoButton;
	/// <summary>
	/// Hidden template for every info row; Ini activates it around each Instantiate so the clones
	/// start active while the template stays inactive.
	/// </summary>
	public GameObject		GentelmanInfoElementObjAsPrefab;
	public RectTransform	StageInfoPanel;

	public RectTransform StagesContainer;
	/// <summary>
	/// Ini computes this twice. First it is the first stage without a parrot in an unbroken run
	/// from stage 0, used to lock later buttons. Then it is the highest stage with any parrot,
	/// which EnableAllElements and the initial selection use.
	/// </summary>
	private int LastUnlockedStageIndex;
	public Sprite[] Scenes;
	public AnimationCurve RiseUpCurve;
	public AnimationCurve ParrotSpawnCurve;
	public AnimationCurve CountTextRescaleCurve;
	public AnimationCurve StageSelectedCurve;

	/// <summary>
	/// IgnoreHit makes OnHitFinished return at once. Back and Reset pick the scene OnFadedOut
	/// loads. Back and IsFallDown both force EnableAllElements to disable. CanPlay gates the right
	/// button.
	/// </summary>
	bool IgnoreHit = false;
	bool Back = false;
	bool Reset = false;
	bool IsDuringRiseUp = false;
	bool IsFallDown = false;
	bool DuringMovement = false;
	bool CanPlay = false;
	/// <summary>
	/// False only during the first Ini; that pass sets up the animator and adds 0.7 s to parrot
	/// tweens and 1.5 s to condition tick tweens.
	/// </summary>
	private bool WasIni = false;

	public List<StageElement> StageElements =  new List<StageElement>();
	public List<Image> StageSeparatorImages =  new List<Image>();
	/// <summary>
	/// -666 matches no stage index and differs from -1, so the first OnStageSelect never returns
	/// early; OnStageSelect treats any negative value as the main portrait panel.
	/// </summary>
	private int CurrentStageElementID = -666;
	public int GetCurrentStageElementID()
	{
		return CurrentStageElementID;
	}

	/// <summary>
	/// Rows of the stage panel, filled in order from GameState.Instance.ConditionsTexts; texts
	/// beyond this count are skipped.
	/// </summary>
	public List<ConditionElement> ConditionElemenets =  new List<ConditionElement>();
	private List< GameObject > SummaryElements = new List<GameObject>();
	/// <summary>
	/// One row list per comeback strength, indexed by the cast Atom.ComebackStrengthType value and
	/// by the tab index 0 to 2 that SetComebacksButtonState receives.
	/// </summary>
	private List< GameObject >[] ComebacksElements = new List <GameObject>[]
	{
		new List<GameObject>(),
		new List<GameObject>(),
		new List<GameObject>()
	};

	/// <summary>
	/// LeanTween id of the repeating splash on a newly revealed stage, or -1 when none runs;
	/// OnDestroy and that stage's click cancel it.
	/// </summary>
	private int NewStageLeanTweanID = -1;
	/// <summary>
	/// An extra stage index that EnableAllElements allows beyond LastUnlockedStageIndex. Ini sets
	/// it right away when there is no reveal; otherwise the reveal animation sets it when it ends.
	/// </summary>
	private int FreshUnlockedIndex = -1;

	/// <summary>
	/// Parks the animated parts off-screen and wires the listeners; content comes later from Start
	/// and Ini.
	/// </summary>
	private void Awake()
	{
		base.Awake();

		Instance = this;

		MainMenuMusic.Get();

		DefaultLabelContainerAnchoredPosition = LabelContainerRectTransform.anchoredPosition;
		// Moved up to y 100 here and back in OnFadedIn.
		LabelContainerRectTransform.anchoredPosition = new Vector2(DefaultLabelContainerAnchoredPosition.x, 100.0f);

		// The three bottom buttons wait at y -100 until OnRiseUpFinished lifts them to 0.
		SelectionBottomButtonLeft.anchoredPosition = new Vector2(0.0f, -100.0f);
		SelectionBottomButtonCenter.anchoredPosition = new Vector2(0.0f, -100.0f);
		SelectionBottomButtonRight.anchoredPosition = new Vector2(0.0f, -100.0f);

		MainPortraitName.text = "";
		ProtagonistPortraitName.text = "";
		MainPortraitNewIconImage.gameObject.SetActive(false);

		ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
		ButtonCenter = SelectionBottomButtonCenter.GetComponentInChildren<SelectionBottomButton>();
		ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();

		// A left click sets Back and disables the screen, and a right click runs OnSelect; either
		// button's hit-finished callback then starts the fall-down.
		ButtonLeft.OnClickAction  = delegate { SingleModeInfoController.Instance.OnBack(); };
		ButtonRight.OnClickAction = delegate { SingleModeInfoController.Instance.OnSelect(); };
		ButtonLeft.OnHitFinishedAction  = delegate { SingleModeInfoController.Instance.OnHitFinished(true); };
		ButtonRight.OnHitFinishedAction = delegate { SingleModeInfoController.Instance.OnHitFinished(false); };

		// The center button only opens the confirm box, and its empty hit-finished callback means
		// it starts no fall-down on its own.
		ButtonCenter.OnClickAction = delegate { ResetConfirmBox.gameObject.SetActive(true); };
		ButtonCenter.OnHitFinishedAction = delegate { };
		// Confirming a reset starts the fall-down through OnHitFinished, and OnFallDownFinished
		// then sees Reset and reloads the menu. OnReset runs first: it clears the IgnoreHit left by
		// Play on the main portrait, which otherwise skipped the fall-down and the reset.
		ResetConfirmBox.AcceptButton.onClick.AddListener(delegate 
		{
			SingleModeInfoController.Instance.OnReset();
			OnHitFinished(false);
			ResetConfirmBox.gameObject.SetActive(false);
		});
		// Declining only hides the box; Reset stays false.
		ResetConfirmBox.DeclineButton.onClick.AddListener(delegate 
		{
			ResetConfirmBox.gameObject.SetActive(false);
		});

		LoadingScreen.Instance.ShowLoadingScreen = true;

		// OnStageSelect treats a negative index as the character summary view.
		MainStageButton.onClick.AddListener(delegate 
		{
			Instance.OnStageSelect(MainStageButton.StageIndex, true);
		});

		GentelmanInfoElementObjAsPrefab.SetActive(false);

		// Numbers the stage buttons in list order. ParentStageButton is declared inside the loop
		// body, so each listener captures its own button and reads its index at click time.
		int StageIndex = 0;
		foreach (StageElement StageElement in StageElements)
		{
			StageElement.BottomArrowImage.gameObject.SetActive(false);
			StageButton ParentStageButton = StageElement.GetComponent<StageButton>();
			StageElement.MyStageButton = ParentStageButton;
			ParentStageButton.StageIndex = StageIndex;
			ParentStageButton.onClick.AddListener(delegate
		    {
				Instance.OnStageSelect(ParentStageButton.StageIndex, true);
			});
			StageIndex++;
		}

		foreach (ConditionElement element in ConditionElemenets)
		{
			element.CheckIcon.gameObject.SetActive(false);
			element._Text.text = "";
		}

		// Each tab styles all four buttons as unselected and then highlights itself. It shows the
		// summary rows only for the summary tab and passes its strength index, or -1 for summary,
		// to SetComebacksButtonState.
		GentelmanSummaryButton.onClick.AddListener(delegate
		{
			SetAllInfoButtonsTextAlpha(0.5f);
			SetButtonTextAlpha(GentelmanSummaryButton, 1.0f);
			foreach (GameObject element in SummaryElements) element.SetActive(true);
			SetComebacksButtonState(-1);
			CurrentSelectedInfoButton = GentelmanSummaryButton;
		});
		GentelmanWeakComebacksButton.onClick.AddListener(delegate
		{
			SetAllInfoButtonsTextAlpha(0.5f);
			SetButtonTextAlpha(GentelmanWeakComebacksButton, 1.0f);
			foreach (GameObject element in SummaryElements) element.SetActive(false);
			SetComebacksButtonState(0);
			CurrentSelectedInfoButton = GentelmanWeakComebacksButton;
		});
		GentelmanMediocreComebacksButton.onClick.AddListener(delegate
		{
			SetAllInfoButtonsTextAlpha(0.5f);
			SetButtonTextAlpha(GentelmanMediocreComebacksButton, 1.0f);
			foreach (GameObject element in SummaryElements) element.SetActive(false);
			SetComebacksButtonState(1);
			CurrentSelectedInfoButton = GentelmanMediocreComebacksButton;
		});
		GentelmanStrongComebacksButton.onClick.AddListener(delegate
		{
			SetAllInfoButtonsTextAlpha(0.5f);
			SetButtonTextAlpha(GentelmanStrongComebacksButton, 1.0f);
			foreach (GameObject element in SummaryElements) element.SetActive(false);
			SetComebacksButtonState(2);
			CurrentSelectedInfoButton = GentelmanStrongComebacksButton;
		});
	}

	private void OnDestroy()
	{
		if (NewStageLeanTweanID >= 0)
		{
			LeanTween.cancel(NewStageLeanTweanID);
			NewStageLeanTweanID = -1;
		}
	}
	/// <summary>
	/// Despite the alpha argument, only the selected state and one of two fixed normal colors
	/// change: 1 or more selects, anything less deselects.
	/// </summary>
	private void SetButtonTextAlpha(GenericButton button, float alpha)
	{
		ColorBlock cBlock = button.colors;
		Color color = button.targetGraphic.color;

		if (alpha >= 1.0f)
		{
			button.SetIsSelected(true);
			ColorUtility.TryParseHtmlString("#FFE200FF", out color);
		}
		else
		{
			button.SetIsSelected(false);
			ColorUtility.TryParseHtmlString("#DD9D00FF", out color);
		}
		cBlock.normalColor = color;
		button.colors = cBlock;
	}

	private void SetAllInfoButtonsTextAlpha(float alpha)
	{
		SetButtonTextAlpha(GentelmanSummaryButton, alpha);
		SetButtonTextAlpha(GentelmanWeakComebacksButton, alpha);
		SetButtonTextAlpha(GentelmanMediocreComebacksButton, alpha);
		SetButtonTextAlpha(GentelmanStrongComebacksButton, alpha);
	}
	
	/// <summary>
	/// Shows only the rows of the chosen strength; -1 hides every comeback row. While the chosen
	/// rows are walked, that strength is removed from every key of FreshUnlockedComebacks, so
	/// opening a tab with rows clears its new marks in saved data. Icons already built keep their
	/// sprites until Ini runs again.
	/// </summary>
	private void SetComebacksButtonState(int selectedIndex = -1) // -1:summary, 0:weak, 1:mediocre, 2:strong
	{
		string gentelmanId = GameSettings.Instance.GetGentelmanOneId();

		for (int i = 0; i < this.ComebacksElements.Length; i++)
		{
			foreach (GameObject element in this.ComebacksElements[i])
			{
			element.SetActive(i == selectedIndex);
			if (i == selectedIndex)
			{
				foreach (string key in GameState.Instance.Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.Keys)
				{
					if (GameState.Instance.Data.Gentelmans[gentelmanId].FreshUnlockedComebacks.ContainsKey(key))
					{
						if (GameState.Instance.Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[key].List.Contains(i))
					{
						GameState.Instance.Data.Gentelmans[gentelmanId].FreshUnlockedComebacks[key].List.Remove(i);
					}
					}
				}
			}
			}
		}
	}

	/// <summary>
	/// The right button shows as locked whenever CanPlay is false and accepts clicks only when both
	/// enabled and CanPlay hold; the other two buttons follow enabled alone.
	/// </summary>
	public void EnableBottomButtons(bool enabled)
	{
		ButtonLeft.interactable = enabled;
		ButtonCenter.interactable = enabled;
		ButtonRight.SetLocked(!CanPlay);
		ButtonRight.interactable = enabled && CanPlay;
	}

	public void EnableAllElements(bool enabled, bool includeBottomButtons = true)
	{
		// Back or a running fall-down turn everything off, whatever was asked.
		if (Back || IsFallDown) enabled = false; // Override forbidden special states

		for (int i = 0; i < StageElements.Count; i++)
		{
			// Stage i opens when it is within LastUnlockedStageIndex, when it is stage 0 and
			// nothing is unlocked, or when it equals FreshUnlockedIndex. With
			// LastUnlockedStageIndex 2 and FreshUnlockedIndex 3, stages 0 to 3 follow enabled and
			// later ones stay off.
			if (StageElements[i].MyStageButton)
			{
				StageElements[i].MyStageButton.interactable = i <= LastUnlockedStageIndex || (i == 0 && LastUnlockedStageIndex == -1) || i == FreshUnlockedIndex ? enabled : false;
				StageElements[i].MyStageButton.RefreshState();
			}
		}

		MainStageButton.interactable = enabled;
		MainStageButton.RefreshState();

		EnableBottomButtons(enabled);
	}

	/// <summary>
	/// Prepares saved data, builds the screen with Ini and starts the entrance, either after the
	/// camera fade or at once.
	/// </summary>
	void		Start()
	{
		string gentelmanId = GameSettings.Instance.GetGentelmanOneId();

		// Shows the stored current stage counted from 1 against the number of SingleMode rows;
		// stage index 2 with 10 rows gives 3/10.
		Label.text = I2.Loc.ScriptLocalization.Get("StageMenu/STAGE") + " " + (GameState.Instance.GetCurrentStage(gentelmanId) + 1) + "/" + Google2u.SingleMode.Instance.Rows.Count;
		// Stages sit 300 above and info panels 300 below until OnRiseUp moves both to 0.
		StagesContainer.anchoredPosition = new Vector2(0.0f, 300.0f);
		InfoPanelsContainer.anchoredPosition = new Vector2(0.0f, -300.0f);

		SceneSelectionElement.DisableButton();
		// Makes sure the character has saved data, since Ini and SetComebacksButtonState index
		// Gentelmans by this id without checking.
		GameState.Instance.GetData().GetOrGreateGentelman(gentelmanId);

		// When NewGrammarIteration is 0, the comeback managers are created and player 0's
		// comebacks are reset here, before Ini reads
		// AtomManager.Instance.CurrentPlayerComebacks[0] and ComebackManager.Instance.
		if (GameSettings.Instance.NewGrammarIteration == 0)
		{
			ComebackManager.CreateSingleton();
			NGAtomManager.CreateSingleton();
			GameState.Instance.FixComebacksInState();

			AtomManager.Instance.PrepareGame();
			AtomManager.Instance.ResetPlayerComebacks(0);
		}

		Ini();
		
		// With a fade-in the camera fade runs first; without it OnFadedIn is called directly, so
		// the rise-up starts at once.
		if (GameSettings.Instance.StartWithFadeIn)
		{
			CameraController.SetFadeInProgress(0.0f, true);
			CameraController.FadeIn(0.0f);
		}
		else
		{
			OnFadedIn();
		}

		GameState.Instance.CheckParrotsAchievements();
	}

	/// <summary>
	/// Rebuilds the info rows, lays out the stage parrots with their entrance tweens and picks the
	/// opening selection. Order matters: the rows must exist before the summary tab click at the
	/// end hides the comeback ones. The stage pass must also set LastUnlockedStageIndex and
	/// totalDuration before the selection and the reveal use them.
	/// </summary>
	private void Ini()
	{
		string gentelmanId_p1 = GameSettings.Instance.GetGentelmanOneId();

		SummaryElements.Clear();
		for (int i = 0; i < this.ComebacksElements.Length; i++)
		{
			this.ComebacksElements[i].Clear();
		}
		
		{
			// Removes earlier rows. Only direct children of the template's parent are removed, and
			// the template and the tab strip are kept. DestroyImmediate removes them before the
			// new rows are instantiated into the same parent.
			Transform[] childTransforms = GentelmanInfoElementObjAsPrefab.transform.parent.GetComponentsInChildren<Transform>();
			foreach (Transform child in childTransforms)
			{
				if (child.parent == GentelmanInfoElementObjAsPrefab.transform.parent) // This check prevent requesting tabs widget
				{
					if (child.gameObject != GentelmanInfoElementObjAsPrefab && child.gameObject != GentelmanInfoTabsObject)
					{
						GameObject.DestroyImmediate(child.gameObject);
					}
				}
			}
		}

		GentelmanInfoElementObjAsPrefab.SetActive(true);

		// Summary
		{
			// Every row below follows this pattern: activate the template, clone it under the same
			// parent, deactivate it again, and hide the clone's icon when it is not used.
			GameObject element = GameObject.Instantiate(GentelmanInfoElementObjAsPrefab, GentelmanInfoElementObjAsPrefab.transform.parent);
			GentelmanInfoElementObjAsPrefab.SetActive(false);
			Image image = element.transform.FindChild("IconImage").GetComponent<Image>();
			image.gameObject.SetActive(false);
			Text text = element.GetComponentInChildren<Text>();
			TotalFinishedConditions = 0;

			if (GameState.Instance.Data.Gentelmans.ContainsKey(gentelmanId_p1))
			{
				// Counts parrots as finished conditions across all stages; a character without
				// saved data keeps 0.
				foreach (GameState.GameData.StageData data in GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData)
				{
					foreach (int condition in data.FinishedConditions.List)
					{
						++TotalFinishedConditions;
					}
				}
			}
			
			// With parrots, the main count shows the total minus the parrots still to be counted
			// up; 7 total with 2 fresh shows 5x, and UpdateMainParrotCountText raises it as each
			// parrot lands. With no parrots the badge and the count are hidden.
			if (TotalFinishedConditions > 0)
			{
				MainParrotContainer.SetActive(true);
				MainParrotCountText.gameObject.SetActive(true);
				if (TotalFreshFinishedConditions > 0)
				{
					TotalFreshFinishedConditionsDecounterForCountText = TotalFreshFinishedConditions;
					MainParrotCountText.text = (TotalFinishedConditions - TotalFreshFinishedConditionsDecounterForCountText) + "x";
				}
				else
				{
					MainParrotCountText.text = TotalFinishedConditions + "x";
				}
			}
			else
			{
				MainParrotContainer.SetActive(false);
				MainParrotCountText.gameObject.SetActive(false);
			}

			// The total counts three conditions per stage, so 10 SingleMode rows give 30.
			text.text = I2.Loc.ScriptLocalization.Get("CampaignScreen/GOLDEN_PARROTS").Replace("[CURRENT]", TotalFinishedConditions.ToString()).Replace("[TOTAL]", (Google2u.SingleMode.Instance.rowNames.Length * 3).ToString());
			SummaryElements.Add(element);

			// Next unlocked comeback
			{
				int TotalUnlockedComebacks = 0;
				int totalCharacterComebacks = 0;
				// Unlocked sums the player's comebacks of every strength. The character total
				// counts only atoms restricted to this id, compared without case, and only for
				// strengths the player already holds.
				foreach(Atom.ComebackStrengthType cType in AtomManager.Instance.CurrentPlayerComebacks[0].Keys)
				{
                    TotalUnlockedComebacks += AtomManager.Instance.CurrentPlayerComebacks[0][cType].List.Count;
					if (AtomManager.Instance.Comebacks.ContainsKey(cType))
					{
						foreach (Atom atom in AtomManager.Instance.Comebacks[cType].List)
						{
							if (atom.IsGentelmanRestricted() && atom.GentelmanRestricted.ToLower() == gentelmanId_p1.ToLower())
							{
								totalCharacterComebacks ++;
							}
						}
					}
				}
				// Reaching or passing the character total shows a single all-unlocked row instead
				// of the progress and requirement rows.
				if (TotalUnlockedComebacks >= totalCharacterComebacks)
				{
					GentelmanInfoElementObjAsPrefab.SetActive(true);
					GameObject extraElement = GameObject.Instantiate(GentelmanInfoElementObjAsPrefab, GentelmanInfoElementObjAsPrefab.transform.parent);
					GentelmanInfoElementObjAsPrefab.SetActive(false);
					Image extraImage = extraElement.transform.FindChild("IconImage").GetComponent<Image>();
					extraImage.gameObject.SetActive(false);
					Text extraText = extraElement.GetComponentInChildren<Text>();
					extraText.text = I2.Loc.ScriptLocalization.Get("CampaignScreen/ALL_COMEBACKS_UNLOCKED").Replace("[TOTAL]", totalCharacterComebacks.ToString());
					SummaryElements.Add(extraElement);
				}
				else
				{
					// Stays -1 when the character has no saved data.
					int RequiredOscarForNextLevel = -1;
					if (GameState.Instance.Data.Gentelmans.ContainsKey(gentelmanId_p1))
					{
						// Searches forward from the stored unlock point for the first nonzero
						// parrot requirement. It starts one strength past that point and rolls
						// into the next stage when strength reaches ComebackTypesCount. With three
						// strength types and stored stage 1, strength 2, the first read is stage
						// 2, strength 0. If the stages run out, the last value read, or -1, stays.
						int stageInd = GameState.Instance.Data.Gentelmans[gentelmanId_p1].UnlockedComebackStage;
						int stengthInd = GameState.Instance.Data.Gentelmans[gentelmanId_p1].UnlockedComebackStrength + 1;

						while (stageInd < ComebackManager.Instance.RequiredOscars2StrangthValue.Count)
						{
							if (stengthInd >= Atom.ComebackTypesCount)
							{
								++stageInd;
								stengthInd = 0;
							}

							if (stageInd < ComebackManager.Instance.RequiredOscars2StrangthValue.Count)
							{
								string comebackStrengthName = Atom.IntToComebackStrengthName(stengthInd);
								RequiredOscarForNextLevel = ComebackManager.Instance.RequiredOscars2StrangthValue[stageInd][comebackStrengthName];
							}
							
							if (RequiredOscarForNextLevel != 0)
							{
								break;
							}
							
							++stengthInd;
						}
					}

					string lineText = I2.Loc.ScriptLocalization.Get("CampaignScreen/UNLOCKED_COMEBACKS").Replace("[CURRENT]", TotalUnlockedComebacks.ToString()).Replace("[TOTAL]", totalCharacterComebacks.ToString());
					GentelmanInfoElementObjAsPrefab.SetActive(true);
					GameObject unlockedComebacksElement = GameObject.Instantiate(GentelmanInfoElementObjAsPrefab, GentelmanInfoElementObjAsPrefab.transform.parent);
					GentelmanInfoElementObjAsPrefab.SetActive(false);
					Image unlockedComebacksIcon = unlockedComebacksElement.transform.FindChild("IconImage").GetComponent<Image>();
					unlockedComebacksIcon.gameObject.SetActive(false);
					Text unlockedComebacksText = unlockedComebacksElement.GetComponentInChildren<Text>();
					unlockedComebacksText.text = lineText;
					SummaryElements.Add(unlockedComebacksElement);

					// With exactly one comeback left, the last-comeback wording is used; both
					// texts show the requirement found above.
					if (TotalUnlockedComebacks == totalCharacterComebacks - 1)
					{
						lineText = I2.Loc.ScriptLocalization.Get("CampaignScreen/REQUIRED_PARROTS_TO_UNLOCK_LAST_COMEBACK").Replace("[REQUIRED]", RequiredOscarForNextLevel.ToString());
					}
					else
					{
						lineText = I2.Loc.ScriptLocalization.Get("CampaignScreen/REQUIRED_PARROTS_TO_UNLOCK_NEXT_COMEBACK").Replace("[REQUIRED]", RequiredOscarForNextLevel.ToString());
					}

					GentelmanInfoElementObjAsPrefab.SetActive(true);
					GameObject requiredParrotsElement = GameObject.Instantiate(GentelmanInfoElementObjAsPrefab, GentelmanInfoElementObjAsPrefab.transform.parent);
					GentelmanInfoElementObjAsPrefab.SetActive(false);
					Image requiredParrotsIcon = requiredParrotsElement.transform.FindChild("IconImage").GetComponent<Image>();
					requiredParrotsIcon.gameObject.SetActive(false);
					Text requiredParrotsText = requiredParrotsElement.GetComponentInChildren<Text>();
					requiredParrotsText.text = lineText;
					SummaryElements.Add(requiredParrotsElement);
				}
			}

			// Comebacks
			for (int i = 0; i < Atom.ComebackTypesCount; i++)
			{
				// Makes one row per strength and per level in RequiredOscars2StrangthValue. Row j
				// shows the player's j-th comeback of that strength when it exists. It is marked
				// new when FreshUnlockedComebacks under key j lists this strength, which also
				// lights the main portrait's new icon. Otherwise the row shows ??? at half alpha.
				Atom.ComebackStrengthType id = (Atom.ComebackStrengthType)i;
				for (int j = 0; j < ComebackManager.Instance.RequiredOscars2StrangthValue.Count; j++)
				{
					GentelmanInfoElementObjAsPrefab.SetActive(true);
					GameObject comebackElement = GameObject.Instantiate(GentelmanInfoElementObjAsPrefab, GentelmanInfoElementObjAsPrefab.transform.parent);
					GentelmanInfoElementObjAsPrefab.SetActive(false);
					Image comebackIcon = comebackElement.transform.FindChild("IconImage").GetComponent<Image>();
					Text comebackText = comebackElement.GetComponentInChildren<Text>();
					if (AtomManager.Instance.CurrentPlayerComebacks[0].ContainsKey(id) && j < AtomManager.Instance.CurrentPlayerComebacks[0][id].List.Count)
					{
						if (GameState.Instance.Data.Gentelmans[gentelmanId_p1].FreshUnlockedComebacks.ContainsKey(j.ToString())             // Key exists
							&& GameState.Instance.Data.Gentelmans[gentelmanId_p1].FreshUnlockedComebacks[j.ToString()].List.Contains(i))   // You have this comeback unlocked as fresh
						{
							comebackIcon.sprite = this.NewComebackIconSprite;
							MainPortraitNewIconImage.gameObject.SetActive(true);
						}
						else
						{
							comebackIcon.sprite = this.OldComebackIconSprite;
						}

						comebackText.text = AtomManager.Instance.CurrentPlayerComebacks[0][id].List[j].Text;
					}
					else
					{
						comebackIcon.sprite = this.HiddenComebackIconSprite;
						comebackText.text = "???";
						Color color = comebackText.color;
						color.a = 0.5f;
						comebackText.color = color;
					}
					// Rows are created active; the summary tab click near the end of Ini hides
					// them.
					this.ComebacksElements[(int)id].Add(comebackElement);
				}
			}
		}

		// Stages
		LastUnlockedStageIndex = 0;
		// Counts the unbroken run of stages with at least one parrot, starting from stage 0 and
		// stopping at the first gap or at the end of the data. With parrots in stages 0 and 1
		// only, it ends at 2, the first unfinished stage.
		foreach (string rowName in Google2u.SingleMode.Instance.rowNames)
		{
			if (GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count <= 0 || GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count <= LastUnlockedStageIndex) break;
			if (GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData[LastUnlockedStageIndex].FinishedConditions.List.Count <= 0) break;
			LastUnlockedStageIndex++;
		}

		// Hide locked stages
		for (int i=LastUnlockedStageIndex + 1; i<StageElements.Count; i++)
		{
			// Locks the buttons after that first unfinished stage, which itself stays open.
			StageButton button = StageElements[i].GetComponent<StageButton>();
			button.interactable = false;
		}

		// Animation
		if (!WasIni) SetGentelmanAnimator();

		// Separators start empty; the first fills after 0.5 s, and each later one is timed inside
		// the stage loop.
		foreach (Image image in StageSeparatorImages)
			image.fillAmount = 0.0f;
		LeanTween.value(StageSeparatorImages[0].gameObject, (float factor) => StageSeparatorImages[0].fillAmount = factor, 0.0f, 1.0f, 0.3f).setDelay(0.5f);

		// TotalFreshFinishedConditions sums fresh parrots across stages.
		// totalFreshFinishedConditionsInStage ends up holding the fresh count of the last stage
		// with data, not a sum.
		TotalFreshFinishedConditions = 0;
		int totalFreshFinishedConditionsInStage = 0;

		int stageIndex = 0;
		// From here on, LastUnlockedStageIndex is the highest stage with any parrot, even after a
		// gap.
		LastUnlockedStageIndex = -1;
		// The first stage with data and fewer than three parrots, chosen when every stage is
		// unlocked.
		int unlockedStageThatDoesntLastsAllParrots = -1;
		// The highest stage that has parrots and also has fresh ones.
		int freshUnlockedStageIndex = -1;
		// The latest end time of any parrot spawn tween; the reveal and the repeating splash wait
		// this long.
		float totalDuration = 0.0f;
		int stagesWithFreshParrots = 0;
		foreach (StageElement stageEl in StageElements)
		{
			StageButton stageButton = stageEl.GetComponent<StageButton>();

			// Every slot starts visible with a transparent disabled parrot; stages without data
			// keep it that way.
			foreach (RectTransform pSlot in stageEl.ParrotsSlots) pSlot.gameObject.SetActive(true);
			foreach (Image parrotImage in stageEl.ParrotsImages)
			{
				parrotImage.sprite = stageEl.DisabledParotSprite;
				Color color = parrotImage.color;
				color.a = 0.0f;
				parrotImage.color = color;
			}
			// Separator stageIndex+1 fills over 0.2 s after 0.3 + (stageIndex + 3) × 0.15 s; the
			// one after stage 0 starts at 0.75 s.
			if (stageIndex + 1 < this.StageSeparatorImages.Count)
			{
				Image img2anim = this.StageSeparatorImages[stageIndex + 1];
				LeanTween.value(img2anim.gameObject, (float factor) => img2anim.fillAmount = factor, 0.0f, 1.0f, 0.2f).setDelay(0.3f + (stageIndex + 3) * 0.15f);
			}
			{
				// Each stage slides down from 300 to 0 over 0.5 s, staggered by 0.15 s per stage
				// after 0.3 s, and plays a blink sound when it arrives.
				RectTransform rTransform = stageEl.ContentRectTransform;
				rTransform.anchoredPosition = new Vector2(rTransform.anchoredPosition.x, 300.0f);
				LeanTween.moveY(stageEl.ContentRectTransform, 0.0f, 0.5f).setDelay(0.3f + stageIndex * 0.15f).setOnComplete(delegate
				{
					SoundManager.Instance.PlayMenuSound("NewCharacterBlink");
				});
			}

			if (stageIndex < Google2u.SingleMode.Instance.rowNames.Length && GameState.Instance.Data.Gentelmans.ContainsKey(gentelmanId_p1) && GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count > 0
				&& GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count > stageIndex)
			{
				GameState.GameData.StageData stageData = GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData[stageIndex];
				int parrotsCount = stageData.FinishedConditions.List.Count;
				if (parrotsCount > 0)
				{
					LastUnlockedStageIndex = stageIndex;
					if (stageData.FreshFinishedConditions.List.Count > 0)
					{
						freshUnlockedStageIndex = stageIndex;
					}
				}

				if (unlockedStageThatDoesntLastsAllParrots == -1 && parrotsCount < 3)
				{
					unlockedStageThatDoesntLastsAllParrots = stageIndex;
				}

				int freshParrots = stageData.FreshFinishedConditions.List.Count;
				totalFreshFinishedConditionsInStage = freshParrots;
				TotalFreshFinishedConditions += freshParrots;
				int freshParrot = 0;
				// parrotIndex counts down once per slot; slots reached once it is at or below zero
				// are the fresh or empty ones. With 3 parrots and 1 fresh it starts at 2, so only
				// the third slot visited animates.
				int parrotIndex = parrotsCount - freshParrots;
				int parrotSlotPos = 0;

				// All three maps give the visit order 0, 2, 1 for stages with one to three
				// parrots; with no parrots, slots are visited in order.
				int[] parrotSlotPos1 = { 0, 2, 1 };
				int[] parrotSlotPos2 = { 0, 2, 1 };
				int[] parrotSlotPos3 = { 0, 2, 1 };
				foreach (RectTransform pSlot in stageEl.ParrotsSlots)
				{
					int realParrotSlotPos = parrotSlotPos;
					if (stageData.FinishedConditions.List.Count == 3) realParrotSlotPos = parrotSlotPos1[parrotSlotPos];
					else if (stageData.FinishedConditions.List.Count == 2) realParrotSlotPos = parrotSlotPos2[parrotSlotPos];
					else if (stageData.FinishedConditions.List.Count == 1) realParrotSlotPos = parrotSlotPos3[parrotSlotPos];

					Image parrotImage = stageEl.ParrotsImages[realParrotSlotPos];
					RectTransform parrotSlot = stageEl.ParrotsSlots[realParrotSlotPos];
					// parrotsCount falls by one per slot, so the first that many slots visited
					// become gold and fully opaque.
					if (parrotsCount > 0)
					{
						parrotSlot.gameObject.SetActive(true);
						parrotImage.sprite = stageEl.GoldParotSprite;
						{
							Color color = parrotImage.color;
							color.a = 1.0f;
							parrotImage.color = color;
						}
					}
					if (parrotIndex <= 0)
					{
						// Animates a fresh gold parrot while fresh ones remain. It also animates
						// every empty slot, whose image stays at alpha 0 while the slot widens,
						// and each such slot also counts in freshParrot.
						if ((parrotsCount > 0 && freshParrots > 0 && freshParrot < freshParrots) || parrotsCount <= 0)
						{
							LeanTween.cancel(parrotImage.gameObject);
							parrotImage.rectTransform.anchoredPosition = new Vector2(0.0f, 300.0f);
							// The slot starts at zero width and grows to the image width, so the
							// layout is rebuilt on every step to move its neighbours.
							parrotSlot.sizeDelta = new Vector2(0.0f, parrotSlot.sizeDelta.y);
							if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceRebuildLayoutImmediate()");
							LayoutRebuilder.ForceRebuildLayoutImmediate(parrotSlot.transform.parent as RectTransform);
							float lerpingDuration = 0.6f;
							// The delay is 0.2 s, plus 0.7 s on the first Ini, plus 0.45 s per
							// earlier animated slot of this stage, plus 0.235 s per earlier stage
							// with fresh parrots. The second animated slot on the first pass, with
							// no earlier stages, waits 1.35 s.
							float delayDuration = 0.2f + ( !WasIni ? 0.7f : 0.0f ) + freshParrot * 0.45f + stagesWithFreshParrots * 0.235f;
							LeanTween.value(parrotImage.gameObject, (float factor) =>
							{
								parrotImage.rectTransform.anchoredPosition = new Vector2(parrotImage.rectTransform.anchoredPosition.x, 300.0f * (1.0f - factor));
								parrotSlot.sizeDelta = new Vector2(parrotImage.rectTransform.sizeDelta.x * factor, parrotSlot.sizeDelta.y);
								if (GameSettings.Instance.ShowOtherLogs) Debug.Log("Canvas.ForceRebuildLayoutImmediate()");
								LayoutRebuilder.ForceRebuildLayoutImmediate(parrotSlot.transform.parent as RectTransform);
							}, 0.0f, 1.0f, lerpingDuration).setEase(ParrotSpawnCurve).setDelay(delayDuration);
							// The sound plays at 70% of the spawn: the main trophy sound for the
							// first animated slot and the additional one after it; empty slots
							// play none.
							if (parrotsCount > 0)
							{
								if (freshParrot == 0)
								{
									LeanTween.delayedCall(delayDuration + lerpingDuration * 0.7f, delegate
									{
										SoundManager.Instance.PlayMenuSound("ParrotTrophyMain");
									});
								}
								else
								{
									LeanTween.delayedCall(delayDuration + lerpingDuration * 0.7f, delegate
									{
										SoundManager.Instance.PlayMenuSound("ParrotTrophyAdditional");
									});
								}
							}
							// Each animated slot schedules a count step 0.2 s before it lands, but
							// no earlier than 0.08 s; steps beyond the fresh count do nothing.
							LeanTween.delayedCall(Mathf.Max(lerpingDuration + delayDuration - 0.2f, 0.08f), UpdateMainParrotCountText);
							totalDuration = Mathf.Max(totalDuration, lerpingDuration + delayDuration);
							freshParrot++;
						}
					}
					parrotIndex--;
					if (parrotsCount > 0) parrotsCount--;
					parrotSlotPos++;
				}
				if (freshParrots > 0)
				{
					stagesWithFreshParrots++;
				}
			}
			stageIndex++;
		}

		// The default is the stage after the highest unlocked one, capped at the last row. Once
		// the last row is unlocked, the first stage short of three parrots is chosen instead, or
		// the main portrait when every parrot is won. With 10 rows and LastUnlockedStageIndex 4,
		// stage 5 is selected.
		bool forceStageForSelect = false;
		int index = Mathf.Min(this.LastUnlockedStageIndex + 1, Google2u.SingleMode.Instance.rowNames.Length - 1);
		if (this.LastUnlockedStageIndex >= Google2u.SingleMode.Instance.rowNames.Length - 1)
		{
			if (unlockedStageThatDoesntLastsAllParrots >= 0)
			{
				index = unlockedStageThatDoesntLastsAllParrots;
			}
			else
			{
				forceStageForSelect = true;
			}
		}
		// Set only when some stage still lies beyond the highest unlocked one; that stage gets the
		// reveal animation.
		int animatedStage = -1;


		if (!forceStageForSelect)
		{
			OnStageSelect(index);
			if (this.LastUnlockedStageIndex < Google2u.SingleMode.Instance.rowNames.Length - 1)
			{
				animatedStage = index;
			}
		}

		// When arriving from anywhere but the selection scene, the highest stage with fresh
		// parrots takes the selection, even over the main portrait; selecting it consumes its
		// fresh ticks in OnStageSelect.
		if (!GameSettings.Instance.LastWasSelectionScene)
		{
			if (freshUnlockedStageIndex >= 0)
			{
				int ind = Mathf.Min(freshUnlockedStageIndex, Google2u.SingleMode.Instance.rowNames.Length - 1);
				if (index != ind)
				{
					forceStageForSelect = false;
					OnStageSelect(ind);
				}
			}
		}

		if (forceStageForSelect)
		{
			OnStageSelect(MainStageButton.StageIndex);
		}

		GameSettings.Instance.LastWasSelectionScene = false;

		// Applies the summary tab styling and hides every comeback row built above.
		GentelmanSummaryButton.onClick.Invoke();
		SetPortraits();

		// The reveal runs only when totalFreshFinishedConditionsInStage is above 0. The portrait
		// stays hidden until totalDuration, then shakes for 0.8 s on the active frame. After that,
		// FreshUnlockedIndex opens the stage and the splash and sounds play.
		if (animatedStage >= 0 && StageElements[animatedStage].FrameImage && totalFreshFinishedConditionsInStage > 0)
		{
			Color nColor = StageElements[animatedStage].PortraitImage.color;
			nColor.a = 0.0f;
			StageElements[animatedStage].PortraitImage.color = nColor;

			StageElement element2anim = StageElements[animatedStage];
			LeanTween.delayedCall(totalDuration, delegate
			{
				Sprite prevSprite = element2anim.FrameImage.sprite;
				element2anim.FrameImage.sprite = element2anim.ActiveFrameSprite;
				LeanTween.value(element2anim.PortraitContainer.gameObject, (float factor) =>
				{
					// Each frame eases the rotation toward a new random angle scaled by the tween
					// factor, so the shake grows.
					element2anim.PortraitContainer.rotation = Quaternion.Lerp(element2anim.PortraitContainer.rotation, Quaternion.Euler(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-25, 25) * factor)), Time.deltaTime * 20.0f);
				}, 0.0f, 1.0f, 0.8f).setOnComplete(delegate
				{
					if (element2anim.MyStageButton)
					{
						// Max keeps a higher earlier value; EnableAllElements then makes this
						// button interactable.
						FreshUnlockedIndex = Mathf.Max(FreshUnlockedIndex, element2anim.MyStageButton.StageIndex);
						EnableAllElements(true, true);
					}

					element2anim.FrameImage.sprite = prevSprite;
					element2anim.PortraitContainer.rotation = Quaternion.identity;
					element2anim.MyStageButton.SetSpriteSet(element2anim.MyStageButton.SpriteSetNormal);
					GameObject splash = MenuLayout.SpawnGhostSplash(element2anim.FrameImage.gameObject, element2anim.FrameImage.transform, null, 1.0f, 0.5f, true);
					SoundManager.Instance.PlayMenuSound("NewCharacterBlink");
					SoundManager.Instance.PlayMenuSound("FallDownCharacter");
					nColor.a = 1.0f;
					element2anim.PortraitImage.color = nColor;
					if (splash)
					{
						Image splashImage = splash.GetComponent<Image>();
						if (splashImage)
						{
							splashImage.sprite = element2anim.ActiveFrameSprite;
						}
					}
				});
			});

			// While the revealed stage is not selected, a splash repeats every totalDuration
			// seconds, up to 999 times, until that stage is clicked or the controller is
			// destroyed.
			if (CurrentStageElementID != animatedStage)
			{
				NewStageLeanTweanID = LeanTween.delayedCall(totalDuration, delegate
				{
					// Skips the splash while the frame has no sprite or is not fully opaque.
					if (element2anim.FrameImage.sprite != null)
					{
						if (element2anim.FrameImage.color.a >= 1.0f)
						{
							if (element2anim && element2anim.FrameImage && this.gameObject)
							{
								MenuLayout.SpawnGhostSplash(element2anim.FrameImage.gameObject, element2anim.FrameImage.transform, null, 1.0f, 0.5f, true);
								SoundManager.Instance.PlayMenuSound("NewCharacterBlink");
							}
						}
					}
				}).setRepeat(999).uniqueId;
				StageButton myButton = StageElements[animatedStage].GetComponent<StageButton>();
				myButton.onClick.AddListener(delegate
				{
					if (NewStageLeanTweanID >= 0)
					{
						LeanTween.cancel(NewStageLeanTweanID);
						this.NewStageLeanTweanID = -1;
					}
				});
			}
		}
		else
		{
			// Without a reveal, the next stage opens at once: a LastUnlockedStageIndex of -1 gives
			// 0, and the value is capped at the last element.
			this.FreshUnlockedIndex = Mathf.Clamp(this.LastUnlockedStageIndex + 1, 0, StageElements.Count - 1);
		}

		WasIni = true;
	}

	/// <summary>
	/// Shows opponent portraits for stages with parrots and for any stage at most one past the last
	/// stage seen with parrots, so the next unfinished opponent is visible. With parrots in stages
	/// 0 and 1, stages 0 to 2 get portraits. ProtagonistPortraitName ends up with the name of the
	/// last opponent set.
	/// </summary>
	private void SetPortraits()
	{
		string gentelmanId_p1 = GameSettings.Instance.GetGentelmanOneId();

		int stageIndex = 0;
		int lastFinishedIndex = -1;
		foreach (StageElement stageElement in StageElements)
		{
			if (stageIndex < Google2u.SingleMode.Instance.rowNames.Length && GameState.Instance.Data.Gentelmans.ContainsKey(gentelmanId_p1) && GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count > 0
			&& GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Count > stageIndex)
			{
				int parrotsCount = GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData[stageIndex].FinishedConditions.List.Count;

				if (parrotsCount > 0)
				{
					lastFinishedIndex = stageIndex;
				}

				if (lastFinishedIndex + 1 >= stageIndex || parrotsCount > 0)
				{
					SetPortraitAndName(StageElements[stageIndex].PortraitImage, ProtagonistPortraitName, GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData[stageIndex].OpponentGentelmanID);
				}
			}
			stageIndex ++;
		}
	}

	/// <summary>
	/// Called once per landing parrot. It lowers the pending count by one and redraws the text; 7
	/// total with 2 fresh goes 5x, 6x, 7x. When the last pending parrot lands and the total equals
	/// three per SingleMode row, the main parrot splashes. The scale pop restarts from 0 and
	/// finishes any earlier pop first, so that pop's scale reset runs.
	/// </summary>
	private void UpdateMainParrotCountText()
	{
		if (this.TotalFreshFinishedConditions > 0 && this.TotalFreshFinishedConditionsDecounterForCountText > 0)
		{
			TotalFreshFinishedConditionsDecounterForCountText --;
			MainParrotCountText.text = (TotalFinishedConditions - TotalFreshFinishedConditionsDecounterForCountText) + "x";
			if (TotalFinishedConditions >= Google2u.SingleMode.Instance.rowNames.Length * 3 && TotalFreshFinishedConditionsDecounterForCountText <= 0)
			{
				MenuLayout.SpawnGhostSplash(MainParrotImage.gameObject, MainParrotImage.transform, null, 1.0f, 0.5f, true);
			}
			LeanTween.cancel(MainParrotCountText.gameObject, true);
			LeanTween.value(MainParrotCountText.gameObject, (float factor) => MainParrotCountText.rectTransform.localScale = Vector3.one * factor, 0.0f, 1.0f, 0.3f).setEase(this.CountTextRescaleCurve).setOnComplete(delegate 
			{
				MainParrotCountText.rectTransform.localScale = Vector3.one;
			});
		}
	}

	/// <summary>
	/// Fills the main portrait and name, then rebuilds the scene panel's animator from the
	/// character's table row. When the id from GetGentelmanOneId(false) differs from the default
	/// call, the name reads as the first shown "as" the second. A missing row logs an error and
	/// leaves the animator untouched.
	/// </summary>
	private void SetGentelmanAnimator()
	{
		string gentelmanId = GameSettings.Instance.GetGentelmanOneId(false);

		this.SetPortraitAndName(MainPortraitImage, MainPortraitName, gentelmanId);

		Google2u.GentelmenListRow gRow = GentelmenListManager.GetGentelmanDesc(gentelmanId);
		if (gRow == null) { Debug.LogError("SetupGentelman " + gentelmanId + "Fail!"); return; }
		string gentelmanId_p1 = GameSettings.Instance.GetGentelmanOneId();
		if (gentelmanId_p1 != gentelmanId)
		{
			Google2u.GentelmenListRow genRow_p1 = GentelmenListManager.GetGentelmanDesc(gentelmanId_p1);
			if (genRow_p1 != null)
			{
				MainPortraitName.text = gRow._Name + "\nas " + genRow_p1._Name;
			}
		}

		GentelmanSpritesheet spritesheetInfo = new GentelmanSpritesheet(gRow._Spritesheet, gRow._SpritesheetOffsetX, gRow._SpritesheetOffsetY);
		this.SceneSelectionElement.SetupGentelman(gentelmanId, gRow._Name, gRow._AnimationScheme, spritesheetInfo, gRow, false);
		this.SceneSelectionElement.RefreshAnimator();
		this.SceneSelectionElement.GentelmanAnimator.OnSelectAndApprove();
	}

	void Update()
	{
		base.Update();

		// Escape or cancel first closes an open confirm box. Otherwise it clicks the left button
		// as Back would, but only once the rise-up has ended and the button is active and
		// clickable.
		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			if (GameSettings.TryCloseConfirmBox())
			{

			}
			else
			{
				if (this.ButtonLeft.CanOnClick && this.ButtonLeft.interactable && this.ButtonLeft.gameObject.GetActive() && !this.IsDuringMovement())
				{
					this.ButtonLeft.ShowHandIfCan();
					this.ButtonLeft.onClick.Invoke();
					OSInputController.Instance.UpdateEscape(true);
				}
			}
		}
	}

	// ===============================================================================================
	// Move panel methods begin
	// ===============================================================================================
	private void UpdateGentelmanInfoPanelAnchors(float value)
	{
		// Slides the panel by moving both horizontal anchors together, which keeps it one parent
		// width wide. 0 is on screen; hiding moves the character panel to -1.5 and the stage panel
		// to 1.5.
		GentelmanInfoPanel.anchorMin 	= new Vector2(value, GentelmanInfoPanel.anchorMin.y);
		GentelmanInfoPanel.anchorMax 	= new Vector2(value + 1.0f, GentelmanInfoPanel.anchorMin.y);
	}

	/// <summary>
	/// Each move sets DuringMovement until its tween ends; cancelling first stops a new move from
	/// fighting an old one.
	/// </summary>
	public void	ShowGentelmanInfoPanel()
	{
		DuringMovement = true;
		LeanTween.cancel(GentelmanInfoPanel.gameObject);
		LeanTween.value(GentelmanInfoPanel.gameObject, UpdateGentelmanInfoPanelAnchors, GentelmanInfoPanel.anchorMin.x, 0.0f, 0.5f).setOnComplete(delegate 
		{ 
			DuringMovement = false;
		});
	}

	public void	HideGentelmanInfoPanel()
	{
		DuringMovement = true;
		LeanTween.cancel(GentelmanInfoPanel.gameObject);
		LeanTween.value(GentelmanInfoPanel.gameObject, UpdateGentelmanInfoPanelAnchors, GentelmanInfoPanel.anchorMin.x, -1.5f, 0.5f).setOnComplete(delegate 
		{ 
			DuringMovement = false;
		});
	}

	private void UpdateStageInfoPanelAnchors(float value)
	{
		StageInfoPanel.anchorMin 	= new Vector2(value, StageInfoPanel.anchorMin.y);
		StageInfoPanel.anchorMax 	= new Vector2(value + 1.0f, StageInfoPanel.anchorMin.y);
	}

	public void	ShowStageInfoPanel()
	{
		DuringMovement = true;
		LeanTween.cancel(StageInfoPanel.gameObject);
		LeanTween.value(StageInfoPanel.gameObject, UpdateStageInfoPanelAnchors, StageInfoPanel.anchorMin.x, 0.0f, 0.5f).setOnComplete(delegate 
		{ 
			DuringMovement = false;
		});
	}

	public void	HideStageInfoPanel()
	{
		DuringMovement = true;
		LeanTween.cancel(StageInfoPanel.gameObject);
		LeanTween.value(StageInfoPanel.gameObject, UpdateStageInfoPanelAnchors, StageInfoPanel.anchorMin.x, 1.5f, 0.5f).setOnComplete(delegate 
		{ 
			DuringMovement = false;
		});
	}

	/// <summary>
	/// A short anchor nudge from 0 to 0.02 shaped by StageSelectedCurve, used instead of a full
	/// slide when switching between stages.
	/// </summary>
	public void	TouchStageInfoPanel()
	{
		LeanTween.cancel(StageInfoPanel.gameObject);
		LeanTween.value(StageInfoPanel.gameObject, UpdateStageInfoPanelAnchors, 0.0f, 0.02f, 0.5f).setEase(StageSelectedCurve);
	}
	
	// ===============================================================================================

	private void UpdateSceneSelectionElement(float value)
	{
		this.SceneSelectionElement.CanvasRectTransform.anchorMin 	= new Vector2(value, this.SceneSelectionElement.CanvasRectTransform.anchorMin.y);
		this.SceneSelectionElement.CanvasRectTransform.anchorMax 	= new Vector2(value + 1.0f, this.SceneSelectionElement.CanvasRectTransform.anchorMin.y);
	}

	public void     ShowSceneSelectionElement()
	{
		DuringMovement = true;
		LeanTween.cancel(this.SceneSelectionElement.gameObject);
		LeanTween.value(this.SceneSelectionElement.gameObject, this.UpdateSceneSelectionElement, this.SceneSelectionElement.CanvasRectTransform.anchorMin.x, 0.0f, 0.25f).setOnComplete(delegate {
			DuringMovement = false;
		});
	}

	/// <summary>
	/// When an action is given, cancelling drops any earlier hide's completion, so only this action
	/// runs; with no action, the cancelled tween's completion still fires.
	/// </summary>
	public void     HideSceneSelectionElement(System.Action action = null)
	{
		DuringMovement = true;
		LeanTween.cancel(this.SceneSelectionElement.gameObject, (action == null));
		LeanTween.value(this.SceneSelectionElement.gameObject, this.UpdateSceneSelectionElement, this.SceneSelectionElement.CanvasRectTransform.anchorMin.x, -1.5f, 0.25f).setOnComplete(delegate {
			DuringMovement = false;
			if (action != null) action();
		});
	}

	/// <summary>
	/// Nudges the scene panel and runs the action after 0.25 s without sliding the panel out.
	/// </summary>
	public void     TouchSceneSelectionElement( System.Action action = null )
	{
		LeanTween.value(this.SceneSelectionElement.gameObject, this.UpdateSceneSelectionElement, 0.0f, -0.02f, 0.5f).setEase(StageSelectedCurve);
		if (action != null)
		{
			LeanTween.delayedCall(0.25f, action);
		}
	}

	/// <summary>
	/// Slides the scene panel out, swaps its content while it is hidden, then slides it back in.
	/// </summary>
	private void OnChangeSelectionElementContent(System.Action action = null)
	{
		this.HideSceneSelectionElement(delegate
		{
			if (action != null) action();
			this.ShowSceneSelectionElement();
		});
	}

	/// <summary>
	/// Selecting the current index does nothing. A negative index shows the character panel with
	/// the summary tab. Any other index shows its stage panel, loads its scene through GameState,
	/// fills the condition rows and sets CanPlay. Animated switches between two stages nudge the
	/// panels instead of sliding them.
	/// </summary>
	public void OnStageSelect(int stageIndex, bool withAnimation = false)
	{
		Debug.Log("OnStageSelect: " + stageIndex + "Prev: " + CurrentStageElementID);
		if (this.CurrentStageElementID == stageIndex) return;
		if (withAnimation)
		{
			// A small slide sound plays between two stages, and a big one when the main portrait
			// is on either side.
			if (CurrentStageElementID >= 0 && stageIndex >= 0) SoundManager.Instance.PlayMenuSound("SlideInSmall");
			else SoundManager.Instance.PlayMenuSound("SlideInBig");
		}

		int elementPrevId = this.CurrentStageElementID;
		this.CurrentStageElementID = stageIndex;
		
		// Reset elements
		foreach (ConditionElement condition in ConditionElemenets)
		{
			condition.CheckIcon.gameObject.SetActive(false);
			condition._Text.text = "";
		}
		
		// Update buttons states
		int stageElementIndex = 0;

		foreach (StageElement stageElement in StageElements)
		{
			StageButton stageButton = stageElement.GetComponent<StageButton>();
			stageButton.RefreshState();
			stageElement.BottomArrowImage.gameObject.SetActive(stageElementIndex == stageIndex);
			stageElementIndex ++;
		}

		if (this.MainStageButton.BottomArrowImage) this.MainStageButton.BottomArrowImage.gameObject.SetActive(stageIndex < 0);
		this.MainStageButton.RefreshState();

		// Play is allowed by default; the stage branch can turn it off, and EnableBottomButtons at
		// the end applies the result.
		this.CanPlay = true;

		if (stageIndex < 0)
		{
			if (withAnimation)
			{
				StageElement stageEl = this.MainStageButton.GetComponent<StageElement>();
				stageEl.ContentRectTransform.anchoredPosition = new Vector2(stageEl.ContentRectTransform.anchoredPosition.x, 0.0f);

				LeanTween.moveY(stageEl.ContentRectTransform, 10.0f, 0.3f).setEase(StageSelectedCurve).setOnComplete(delegate 
				{ 
					stageEl.ContentRectTransform.anchoredPosition = new Vector2(stageEl.ContentRectTransform.anchoredPosition.x, 0.0f);
				});
			}
			this.HideStageInfoPanel();
			this.ShowGentelmanInfoPanel();
			GentelmanSummaryButton.onClick.Invoke();

			OnChangeSelectionElementContent(delegate{ SetGentelmanAnimator(); });
		}
		else
		{
			if (withAnimation)
			{
				StageElement stageEl = this.StageElements[stageIndex];

				stageEl.ContentRectTransform.anchoredPosition = new Vector2(stageEl.ContentRectTransform.anchoredPosition.x, 0.0f);
				LeanTween.moveY(stageEl.ContentRectTransform, 10.0f, 0.3f).setEase(StageSelectedCurve).setOnComplete(delegate 
				{ 
					stageEl.ContentRectTransform.anchoredPosition = new Vector2(stageEl.ContentRectTransform.anchoredPosition.x, 0.0f);
				});
			}
			this.HideGentelmanInfoPanel();
			
			if (withAnimation && elementPrevId >= 0)
			{
				this.TouchStageInfoPanel();
			}
			else
			{
				this.ShowStageInfoPanel();
			}

			string gentelmanId_p1 = GameSettings.Instance.GetGentelmanOneId();

			// Load updated scene
			bool isvalidId = stageIndex < Google2u.SingleMode.Instance.rowNames.Length;
			// Stage play needs a valid row and a built-in character; a missing scene or opponent
			// row below also turns it off.
			this.CanPlay = isvalidId && GentelmenListManager.IsBuiltInGentelman(gentelmanId_p1);

			if (isvalidId)
			{
				// Called before GameSettings.Instance.SceneId and
				// GameState.Instance.ConditionsTexts are read below.
				GameState.Instance.SetupScene(stageIndex);
				GameState.GameData.GentelmanData gdata = GameState.Instance.GetData().GetOrGreateGentelman(gentelmanId_p1);
				GameState.GameData.StageData stageData = gdata.CampaignStageData[stageIndex];

				// Setup scene panel
				Google2u.SceneListRow sceneDesc = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId);
				if (sceneDesc != null)
				{
					if (withAnimation && elementPrevId >= 0)
					{
						this.SceneSelectionElement.SetupScene(GameSettings.Instance.SceneId, sceneDesc, GameSettings.Instance.GetScenePortrait(sceneDesc._PortraitIndex));
						this.TouchSceneSelectionElement();
					}
					else
					{
						OnChangeSelectionElementContent(delegate{ 
							this.SceneSelectionElement.SetupScene(GameSettings.Instance.SceneId, sceneDesc, GameSettings.Instance.GetScenePortrait(sceneDesc._PortraitIndex));
						});
					}
				}
				else
				{
					Debug.LogError("sceneDesc == null");
					this.CanPlay = false;
				}
				
				string gentelName_cpu = string.Empty;
				string scenename = string.Empty;
				
				if (sceneDesc != null)
				{
					scenename = sceneDesc._Name;
				}

				Google2u.GentelmenListRow genRow = GentelmenListManager.GetGentelmanDesc(stageData.OpponentGentelmanID);
				if (genRow != null)
				{
					gentelName_cpu = genRow._Name;
				}
				else
				{
					gentelName_cpu = "No Gentelman (" + stageData.OpponentGentelmanID + ")";
					Debug.LogError("genRow == null | for OpponentGentelmanID: " + stageData.OpponentGentelmanID);
					this.CanPlay = false;
				}
				InfoHeaderText.text = scenename + " - " + gentelName_cpu;
            
				// Check collected rewards and apply visuals
				GameState.Instance.CheckCanCollectNewReward(stageIndex);

				bool hasFinishedConditions = stageData.FinishedConditions.List.Count > 0;
				int conditionIndex = 0;
				int freshTickCount = 0;
				// Each condition text fills the row with the same index at half alpha; finished
				// conditions get a check and full alpha.
				foreach (string conditionText in GameState.Instance.ConditionsTexts)
				{
					if (conditionIndex < ConditionElemenets.Count)
					{
						ConditionElement contElement = ConditionElemenets[conditionIndex];
						contElement._Text.text = conditionText;
						contElement._Text.CrossFadeAlpha(0.5f, 0.0f, true);
						if (hasFinishedConditions)
						{
							foreach (int i in stageData.FinishedConditions.List)
							{
								if (i == conditionIndex)
								{
									contElement.CheckIcon.gameObject.SetActive(true);
									// A fresh condition ticks in once. The check fills cubically
									// over 0.4 s after 0.5 s, plus 1.5 s during the first Ini,
									// plus 0.45 s per earlier tick; the second fresh tick on the
									// first pass waits 2.45 s. The condition is then removed from
									// FreshFinishedConditions, so later selections show it already
									// filled.
									if (stageData.FreshFinishedConditions.Contains(conditionIndex))
									{
										LeanTween.cancel(contElement.CheckIcon.gameObject);
										contElement.CheckIcon.fillAmount = 0.0f;
										float durCheckTick = 0.5f + (!WasIni ? 1.5f : 0.0f) + freshTickCount * 0.45f;
										LeanTween.value(contElement.CheckIcon.gameObject, (float factor) => {
											if (contElement && contElement.CheckIcon)
											{
												contElement.CheckIcon.fillAmount = Mathf.Pow(factor, 3.0f);
											}
										},
										0.0f, 1.0f, 0.4f).setDelay(durCheckTick);
										LeanTween.delayedCall(durCheckTick, delegate { SoundManager.Instance.PlayMenuSound("ButtonCheckboxTick"); });
										freshTickCount ++;
										stageData.FreshFinishedConditions.List.Remove(conditionIndex); // Remove parrot notification
									}
									else
									{
										contElement.CheckIcon.fillAmount = 1.0f;
									}

									contElement._Text.CrossFadeAlpha(1.0f, 0.0f, true);
								}
							}
						}
						else if (GameSettings.Instance.ShowOtherLogs)
						{
							Debug.Log("CollectedRewards is empty for stage: " + stageIndex);
						}
					}
					conditionIndex++;
				}
			}
		}

		EnableBottomButtons(true);
	}

	/// <summary>
	/// On the main portrait (-1), only a splash plays and IgnoreHit is set. On a stage, unless Back
	/// is already set, splashes mark the portrait, scene and stage and the other stage portraits
	/// dim to half. In either stage case all elements are disabled before the right button's
	/// hit-finished starts the fall-down.
	/// </summary>
	public void OnSelect()
	{
		SoundManager.Instance.PlayMenuSound("NewCharacterBlink");

		if (this.CurrentStageElementID == -1)
		{
			MenuLayout.SpawnGhostSplash(this.MainPortraitFrame.gameObject, this.MainPortraitFrame.transform, null, 1.0f, 0.5f, true);
			this.IgnoreHit = true;
		}
		else
		{
			IgnoreHit = false;
			if (!Back)
			{
				// Spawn splash with glow for portrait and scene
				MenuLayout.SpawnGhostSplash(this.MainPortraitFrame.gameObject, this.MainPortraitFrame.transform, this.MainStageButton.SpriteSetHighlighted.FrameSprite, 0.5f, 0.5f, true);
				MenuLayout.SpawnGhostSplash(this.SceneFrameImage.gameObject, this.SceneFrameImage.transform, this.MainStageButton.SpriteSetHighlighted.FrameSprite, 0.2f, 0.5f, false, false, true);
				if (CurrentStageElementID >= 0 && CurrentStageElementID < StageElements.Count)
				{
					MenuLayout.SpawnGhostSplash(this.StageElements[this.CurrentStageElementID].FrameImage.gameObject, this.StageElements[this.CurrentStageElementID].FrameImage.transform, 
						this.StageElements[this.CurrentStageElementID].MyStageButton.SpriteSetHighlighted.FrameSprite, 0.5f, 0.5f, true);
					for (int index = 0; index < StageElements.Count; index ++)
					{
						if (index != this.CurrentStageElementID && StageElements[index].MyStageButton)
						{
							StageElements[index].PortraitImage.CrossFadeAlpha(0.5f, 0.05f, true);
						}
					}
				}
				SoundManager.Instance.PlayMenuSound("FallDownCharacter");
			}

			EnableAllElements(false, true);
		}
	}

	/// <summary>
	/// Only marks the reset; wiping the data and reloading wait for OnFadedOut.
	/// </summary>
	public void OnReset()
	{
		IgnoreHit = false;
		Reset = true;
	}

	/// <summary>
	/// Back stays set, so EnableAllElements keeps everything disabled for the rest of this screen.
	/// </summary>
	public void OnBack()
	{
		IgnoreHit = false;
		Back = true;

		EnableAllElements(false, true);
	}

	/// <summary>
	/// Reverses the entrance. The bottom buttons drop in 0.125 s steps, the label and stages leave
	/// after 0.25 s, and the info panels leave last, calling OnFallDownFinished about 0.75 s after
	/// the start.
	/// </summary>
	public void OnHitFinished(bool back)
	{
		if (IgnoreHit) return;
		IsFallDown = true;
		SoundManager.Instance.PlayMenuSound("FallDownBig");
		float time = 0.25f;
		LeanTween.moveY(SelectionBottomButtonLeft,   -100.0f, time);
		LeanTween.moveY(SelectionBottomButtonCenter, -100.0f, time).setDelay(0.125f);
		LeanTween.moveY(SelectionBottomButtonRight,  -100.0f, time).setDelay(0.25f);
		LeanTween.moveY(LabelContainerRectTransform, 100.0f, time).setDelay(0.25f);
		LeanTween.moveY(StagesContainer, 300.0f, time).setDelay(0.25f);
		LeanTween.moveY(InfoPanelsContainer, -300.0f, time).setDelay(0.5f).setOnComplete(OnFallDownFinished);
	}

	/// <summary>
	/// Reset or Back go straight to OnFadedOut. Playing a stage fades the camera out instead, and
	/// OnFadedOut with neither flag set starts the game scene.
	/// </summary>
	public void OnFallDownFinished()
	{
		IsFallDown = false;
		if (Reset || Back)
		{
		    OnFadedOut();
		}
		else
		{
			CameraController.FadeOut(0.0f);
		}
	}

	/// <summary>
	/// Stages rise after 0.15 s and info panels after 0.25 s; the panels' completion runs
	/// OnRiseUpFinished, which lifts the bottom buttons and enables the screen.
	/// </summary>
	public void OnRiseUp()
	{
		IsDuringRiseUp = true;
		LeanTween.moveY(StagesContainer, 0.0f, 0.4f).setDelay(0.15f).setEase(RiseUpCurve).setOnComplete(delegate
		{
			SoundManager.Instance.PlayMenuSound("NewCharacterBlink");
		});
		LeanTween.moveY(InfoPanelsContainer, 0.0f, 0.4f).setDelay(0.25f).setEase(RiseUpCurve).setOnComplete(OnRiseUpFinished);
	}

	public void OnRiseUpFinished()
	{
		IsDuringRiseUp = false;
		LeanTween.moveY(SelectionBottomButtonLeft,   0.0f, 0.25f);
		LeanTween.moveY(SelectionBottomButtonCenter, 0.0f, 0.25f);
		LeanTween.moveY(SelectionBottomButtonRight,  0.0f, 0.25f);
		EnableAllElements(true, true);
	}

	/// <summary>
	/// A missing table row tints the portrait red and leaves the sprite and name unchanged.
	/// </summary>
	public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
	{
		Google2u.GentelmenListRow gRow = GentelmenListManager.GetGentelmanDesc(gentelmanId);
		if (gRow != null)
		{
			portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gRow);
			portraitSlot.SetNativeSize();
			portraitSlot.color = Color.white;
			nameSlot.text = gRow._Name;
		}
		else
		{
			portraitSlot.color = Color.red;
		}
	}

	override public void OnFadedIn()
	{
		SoundManager.Instance.PlayMenuSound("SlideInBig");
		LeanTween.moveY(LabelContainerRectTransform, DefaultLabelContainerAnchoredPosition.y, 0.25f);
		OnRiseUp();
		base.OnFadedIn();
	}

	/// <summary>
	/// Reset is checked before Back. Reset clears the character's unlock point, fresh comebacks and
	/// stage data, then reloads this scene. Back reloads workshop mods when available and opens the
	/// selection scene. Otherwise the menu music is destroyed and the game scene loads.
	/// </summary>
	override public void OnFadedOut()
	{
		base.OnFadedOut();
		if (Reset)
		{
			string gentelmanId_p1 = GameSettings.Instance.GetGentelmanOneId();
			if (GameState.Instance.Data.Gentelmans.ContainsKey(gentelmanId_p1))
			{
				GameState.Instance.Data.Gentelmans[gentelmanId_p1].UnlockedComebackStage = 0;
				GameState.Instance.Data.Gentelmans[gentelmanId_p1].UnlockedComebackStrength = 0;
				GameState.Instance.Data.Gentelmans[gentelmanId_p1].FreshUnlockedComebacks.Clear();
				GameState.Instance.Data.Gentelmans[gentelmanId_p1].CampaignStageData.Clear();
			}
			GameSettings.Instance.LoadScene(Application.loadedLevelName); // Reload menu (for reset)
		}
		else if (Back)
		{
			if (WorkshopController.InstanceAndEnabled)
			{
				WorkshopController.Instance.ReloadModsIfNeeded(WorkshopController.EModSource.MAX_COUNT);
			}
			GameSettings.Instance.LoadScene("newselection");
		}
		else
		{
			MainMenuMusic.Get().Destroy();
			GameState.Instance.LoadScene();
		}
	}

	/// <summary>
	/// Reports only the rise-up phase; Update uses it to hold off Escape until the screen has
	/// risen.
	/// </summary>
	public bool IsDuringMovement()
	{
		return IsDuringRiseUp;
	}
}
