/*
 * Shows the results screen after a single-player match, then leaves for the next scene. Awake
 * wires the bottom buttons for the current game mode and parks the label, portraits, buttons, face
 * and summary panel out of place. After the camera fade-in, or after the credits close,
 * OnFadedInFix runs once and OnRiseUp tweens everything in, with OnRiseUpFinished staggering the
 * reward hands. A button hit runs OnHitFinished, which tweens everything back out and ends in
 * OnFallDownFinished and then OnFadedOut. The Back flag, set only by OnBack, decides whether the
 * buttons can be re-enabled and which scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class SingleModeFinishedController : GameController
{
	/// <summary>
	/// Set in Awake; the button click lambdas route through it.
	/// </summary>
	public static SingleModeFinishedController Instance;

	public RectTransform SelectionBottomButtonLeft;
	public RectTransform SelectionBottomButtonCenter;
	public RectTransform SelectionBottomButtonRight;

	public CreditsScreen MyCreditsScreen;
	public MainMenuButton CreditsBackButton;
	public RectTransform LeftPortrait;
	public Text LeftPortraitName;
	public Image LeftPortraitImage;
	
	public RectTransform RightPortrait;
	public Text RightPortraitName;
	public Image RightPortraitImage;

	public RectTransform LabelContainerRectTransform;
	/// <summary>
	/// Layout position of the label, captured in Awake before the label is moved so that
	/// OnFadedInFix can tween it back.
	/// </summary>
	Vector2 DefaultLabelContainerAnchoredPosition;
	public Text Label;
	
	public RectTransform SummaryPanel;
	public RectTransform SummaryContent;
	public GameObject SummaryRowPrefab;
	public Text InfoText;
	public Text InfoColTwoText;

	public RectTransform ConditionCompletedHand;
	public RectTransform ComebackUnlockedHand;
	public RectTransform CampaignCompletedHand;
	public RectTransform NewUnlockHand;

	public Image FaceImage;
	public Sprite FaceLose;
	public Sprite FaceWin;

	public Text ContinuationsValueText;
	public Text TimeValueText;
	public Text BestInsultValueText;
	
	public AnimationCurve RiseUpCurve;

	bool IgnoreHit = false;
	/// <summary>
	/// Latched true by OnBack and never cleared here. It keeps the buttons disabled in
	/// EnableAllElements and selects the back destination in OnFallDownFinished and OnFadedOut.
	/// </summary>
	bool Back = false;

	/// <summary>
	/// BackButton, AcceptButton and RetryButton are aliases onto the left and right buttons, chosen
	/// in Awake by game mode.
	/// </summary>
	SelectionBottomButton ButtonLeft;
	[HideInInspector]
	public SelectionBottomButton BackButton;
	
	[HideInInspector]
	public SelectionBottomButton ButtonCenter;
	
	SelectionBottomButton ButtonRight;
	[HideInInspector]
	public SelectionBottomButton AcceptButton;
	[HideInInspector]
	public SelectionBottomButton RetryButton;

	/// <summary>
	/// Index into the escalating audience sounds, advanced each time a hand tween finishes.
	/// </summary>
	int PlayAudienceVOCount = 0;

	/// <summary>
	/// Makes OnFadedInFix run its rise-up only once, whether it is reached from OnFadedIn or from
	/// OnCloseCredits.
	/// </summary>
	bool WasFadedInFix = false;

	void Awake()
	{
		base.Awake();
		Instance = this;

		// Retrieve the main menu music and play it if it is not already.
		MainMenuMusic.Get();
		
		// Saved before being overwritten; y 100 is the hidden start from which OnFadedInFix
		// returns the label.
		DefaultLabelContainerAnchoredPosition = LabelContainerRectTransform.anchoredPosition;
		LabelContainerRectTransform.anchoredPosition = new Vector2(DefaultLabelContainerAnchoredPosition.x, 100f);
		
		// Each portrait starts pushed PortraitsOffset outward on its side and is tweened to x 0 in
		// OnFadedInFix.
		LeftPortrait.anchoredPosition = new Vector2(-GameSettings.Instance.PortraitsOffset, 0);
		RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0);

		// Button containers start at y -100, the same position OnHitFinished tweens them back to.
		SelectionBottomButtonLeft.anchoredPosition = new Vector2(0, -100);
		SelectionBottomButtonCenter.anchoredPosition = new Vector2(0, -100);
		SelectionBottomButtonRight.anchoredPosition = new Vector2(0, -100);

		//we set the gentleman info after everything is loaded
		LeftPortraitName.text = string.Empty;
		RightPortraitName.text = string.Empty;
		
		ButtonLeft = SelectionBottomButtonLeft.GetComponentInChildren<SelectionBottomButton>();
		ButtonCenter = SelectionBottomButtonCenter.GetComponentInChildren<SelectionBottomButton>();
		ButtonRight = SelectionBottomButtonRight.GetComponentInChildren<SelectionBottomButton>();
		
		// The center button closes the credits and stays non-interactable until the credits delay
		// set up in Start has passed.
		ButtonCenter.OnClickAction = () => { Instance.OnCloseCredits(); };
		ButtonCenter.interactable = false;
		
		// Story mode makes the right button both accept and back. Pressing it sets Back, so the
		// flow leaves for the info scene, while the left button replays the stage.
		if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
		   GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) 
		{
			AcceptButton = BackButton = ButtonRight;
			ButtonRight.OnClickAction = () => { Instance.OnBack(); };
			ButtonRight.OnHitFinishedAction = () => { Instance.OnHitFinished(true); };
			
			RetryButton = ButtonLeft;
			ButtonLeft.OnClickAction = () => { Instance.OnPlayAgain(); };
			ButtonLeft.OnHitFinishedAction = () => { Instance.OnHitFinished(false); };
		}
		else 
		{
			// Other modes put back on the left button, which leads to the menu, and play again on
			// the right, which leads to selection.
			BackButton = ButtonLeft;
			ButtonLeft.OnClickAction = () => { Instance.OnBack(); };
			ButtonLeft.OnHitFinishedAction = () => { Instance.OnHitFinished(true); };

			AcceptButton = ButtonRight;
			ButtonRight.OnClickAction = () => { Instance.OnPlayAgain(); };
			ButtonRight.OnHitFinishedAction = () => { Instance.OnHitFinished(false); };

			Localize tempButtonLeftLocalize = ButtonLeft.GetComponentInChildren<Localize>();
			tempButtonLeftLocalize.SetTerm("MainMenu/BACK");
			
			Localize tempButtonCenterLocalize = ButtonCenter.GetComponentInChildren<Localize>();
			tempButtonCenterLocalize.SetTerm("MainMenu/BACK");
		}
		
		GameState.Instance.SetupScene(GameSettings.Instance.CurrentCampaignStageIndex);

		// Pivot x 0 is the collapsed end of the OnStratch tweens; the hands stay hidden until
		// OnRiseUpFinished activates those with something to show.
		ConditionCompletedHand.pivot = new Vector2(0f, 0.5f);
		ConditionCompletedHand.gameObject.SetActive(false);
		
		ComebackUnlockedHand.pivot = new Vector2(0f, 0.5f);
		ComebackUnlockedHand.gameObject.SetActive(false);
		
		CampaignCompletedHand.pivot = new Vector2(0f, 0.5f);
		CampaignCompletedHand.gameObject.SetActive(false);
		
		NewUnlockHand.pivot = new Vector2(0f, 0.5f);
		NewUnlockHand.gameObject.SetActive(false);
		
		// Any FinalWinner other than ME or OPPONENT counts as abandoned and also uses the losing
		// face.
		if(GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME) 
		{
			Label.text = ScriptLocalization.Get("StageMenu/WIN");
			FaceImage.sprite = FaceWin;
		}
		else if(GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.OPPONENT) 
		{
			Label.text = ScriptLocalization.Get("StageMenu/LOSE");
			FaceImage.sprite = FaceLose;
		}
		else 
		{
			Label.text = ScriptLocalization.Get("StageMenu/ABANDONED");
			FaceImage.sprite = FaceLose;
		}
	}
	
	/// <summary>
	/// OnFadedInFix runs first, while IsShowingCreditsAfterLastUnlock is still true, so its fade-in
	/// sound plays. Only then is the flag cleared and the center button disabled and slid down.
	/// </summary>
	void OnCloseCredits()
	{
		OnFadedInFix();
		
		GameSettings.Instance.IsShowingCreditsAfterLastUnlock = false;
		MyCreditsScreen.FadeOut();
		
		ButtonCenter.interactable = false;
		LeanTween.moveY(SelectionBottomButtonCenter, -100f, 0.25f);
	}
	
	void InsertNewSummaryRow(string labelString, string valueString) 
	{
		// Rows are parented with worldPositionStays false so they follow the content layout. The
		// prefab must have children named Label and Value that carry Text components.
		GameObject summaryRowGO = Instantiate(SummaryRowPrefab);
		summaryRowGO.transform.SetParent(SummaryContent.transform, false);
		
		Text rowText = summaryRowGO.transform.FindChild("Label").GetComponent<Text>();
		rowText.text = labelString;
		
		Text valueText = summaryRowGO.transform.FindChild("Value").GetComponent<Text>();
		valueText.text = valueString;
	}

	/// <summary>
	/// Value 0 puts the panel on the right half of its parent (anchors x 0.5 to 1). Value 1 shifts
	/// both anchors a full parent width right, to 1.5 and 2, outside the parent; tweening between
	/// the two slides the panel in and out.
	/// </summary>
	void UpdateSummaryPanelAnchors(float value) 
	{
		SummaryPanel.anchorMin = new Vector2(0.5f + value, 0);
		SummaryPanel.anchorMax = new Vector2(1 + value, 1);
	}

	void Start()
	{
		// The face starts at y -300, the same position OnHitFinished drops it to; OnRiseUp lifts
		// it to -10.
		FaceImage.rectTransform.anchoredPosition = new Vector2(FaceImage.rectTransform.anchoredPosition.x, -300f);
		UpdateSummaryPanelAnchors(1f);

		//we fade after so the buttons positions will be ok
		if( GameSettings.Instance.StartWithFadeIn)
		{
			CameraController.SetFadeInProgress(0f);
			CameraController.FadeIn(0.0f);
		} 
		else 
		{
			OnFadedIn ();
		}
		
		// Statistics rows are added only in story mode, and only when gentleman one's id is
		// non-empty and present in the saved data.
		if( GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
		    GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY ) 
		{
			string gentlemanOneId = GameSettings.Instance.GetGentelmanOneId(true);

			if( gentlemanOneId.Length > 0 && GameState.Instance.Data.Gentelmans.ContainsKey(gentlemanOneId) )
			{
				if( GameState.Instance.Data.Gentelmans.ContainsKey(gentlemanOneId) )
				{			
					GameState.GameData.GameStatsData gameStats = GameState.Instance.LastGameStats;
					
					InsertNewSummaryRow("Cliffhangers", gameStats.TotalCliffhangers.ToString());

					// Splits the rounded seconds into minutes and seconds. For example, 125.6 s
					// rounds to 126, shown as "02:06", and 119.6 s to 120, shown as "02:00".
					int totalMins = Mathf.RoundToInt(gameStats.TotalTimeInGame) / 60;
					int totalSecs = Mathf.RoundToInt(gameStats.TotalTimeInGame) % 60;
					InsertNewSummaryRow("Time In Game", string.Format("{0:00}:{1:00}", totalMins, totalSecs));

					InsertNewSummaryRow("Best Insult Score", gameStats.BestInsultScore.ToString());
					InsertNewSummaryRow("Total Combos", gameStats.TotalCombos.ToString());
					InsertNewSummaryRow("Comebacks Used", gameStats.TotalComebacksUsed.ToString());

					// The info text stays empty; the rows inserted above carry the statistics.
					InfoText.lineSpacing = InfoColTwoText.lineSpacing;
					InfoText.text = string.Empty;			
				}
				else
				{
					InfoText.lineSpacing = 1;
					InfoText.text = ScriptLocalization.Get("CampaignScreen/NO_STATISTICS");
					InfoColTwoText.gameObject.SetActive(false);
				}		
			}
		}

		// When credits follow the last unlock, the credits screen opens at once. The center close
		// button rises only after an 11 second delay plus a 1 second tween, and becomes
		// interactable when it arrives.
		if( GameSettings.Instance.IsShowingCreditsAfterLastUnlock ) 
		{
			MyCreditsScreen.gameObject.SetActive(true);
			LeanTween.moveY(SelectionBottomButtonCenter, 0, 1f).setDelay(11f).setOnComplete( () => {
				ButtonCenter.interactable = true;
			});
		}
		
		// Buttons start disabled; OnRiseUpFinished enables them.
		EnableAllElements(false);
	}
	
	void Update()
	{
		base.Update();

		// Escape or cancel is handled in priority order. An open confirm box closes first; while
		// the credits are active only the center close button can fire; otherwise the back button
		// is clicked when it is active, interactable and clickable.
		if (OSInputController.Instance.IsEscape() || OSInputController.Instance.IsCancel())
		{
			if (GameSettings.TryCloseConfirmBox() == false) 
			{
				if (MyCreditsScreen.gameObject.GetActive() == true)
				{
					if (ButtonCenter && ButtonCenter.gameObject.GetActive() == true &&
					    ButtonCenter.interactable == true && ButtonCenter.CanOnClick == true)
					{
						ButtonCenter.onClick.Invoke();
					}
				}
				else if (BackButton.CanOnClick == true && 
				         BackButton.interactable == true &&
				         BackButton.gameObject.GetActive() == true)
				{
					// Hand is moved beneath the back button.
					BackButton.ShowHandIfCan();

					BackButton.onClick.Invoke();
					OSInputController.Instance.UpdateEscape();
				}
			}
		}
	}
	
	public void EnableBottomButtons(bool enabled)
	{
		ButtonLeft.interactable = enabled;
		ButtonRight.interactable = enabled;
	}
	
	/// <summary>
	/// Once Back is set, every call is forced to disable, so a later OnRiseUpFinished cannot
	/// re-enable the buttons after a back press.
	/// </summary>
	public void EnableAllElements(bool enabled, bool includeBottomButtons = true)
	{
		if(Back == true) 
		{
			enabled = false;
		}
		
		EnableBottomButtons(enabled);
	}
	
	public override void OnResolutionMutliplayerCalculated(float multiplayer)
	{
	}
	
	/// <summary>
	/// Clicks only disable the buttons. The tweens out start from OnHitFinished, which each button
	/// reaches through the OnHitFinishedAction set in Awake.
	/// </summary>
	public void OnPlayAgain()
	{
		EnableAllElements(false);
	}
	
	public void OnBack()
	{
		Back = true;
		EnableAllElements(false);
	}
	
	/// <summary>
	/// Reverses the rise-up. The left button drops to -100 at once; the right button, label and
	/// portraits follow 0.25 s later. Any shown hands collapse, the face drops at 0.4 s and the
	/// summary panel slides out at 0.5 s. Its completion calls OnFallDownFinished about 0.75 s
	/// after the hit.
	/// </summary>
	public void OnHitFinished(bool back)
	{
		if(IgnoreHit == true) 
		{
			return;
		}
		
		LeanTween.moveY(SelectionBottomButtonLeft, -100f, 0.25f);
		LeanTween.moveY(SelectionBottomButtonRight, -100f, 0.25f).setDelay(0.25f);
		LeanTween.moveY(LabelContainerRectTransform, 100, 0.25f).setDelay(0.25f);
		
		LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
		LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed).setDelay(0.25f);
		
		if(ConditionCompletedHand.gameObject.GetActive() == true) 
		{
			LeanTween.value(gameObject, OnStratchConditionCompletedHand, 1.0f, 0.0f, 0.25f);
		}
		
		if(ComebackUnlockedHand.gameObject.GetActive() == true) 
		{
			LeanTween.value(gameObject, OnStratchComebackUnlockedHand, 1.0f, 0.0f, 0.25f);
		}
		
		if(CampaignCompletedHand.gameObject.GetActive() == true) 
		{
			LeanTween.value(gameObject, OnStratchCampaignCompletedHand, 1.0f, 0.0f, 0.25f);
		}
		
		if(NewUnlockHand.gameObject.GetActive() == true) 
		{
			LeanTween.value(gameObject, OnStratchNewUnlockHand, 1.0f, 0.0f, 0.25f);
		}
		
		SoundManager.Instance.PlayMenuSound("FallDownMed");
		LeanTween.moveY(FaceImage.rectTransform, -300f, 0.25f).setDelay(0.4f);		
		LeanTween.value(SummaryPanel.gameObject, UpdateSummaryPanelAnchors, 0f, 1f, 0.25f).setDelay(0.5f).
			setOnComplete(OnFallDownFinished);
	}
	
	/// <summary>
	/// Play again shows the loading screen and starts a camera fade-out. Back skips both and calls
	/// OnFadedOut directly.
	/// </summary>
	public void OnFallDownFinished()
	{
		if(Back == false) 
		{
			LoadingScreen.Instance.ShowLoadingScreen = true;
			LoadingScreen.Instance.Show();
			CameraController.FadeOut(0);
		}
		else
		{
			OnFadedOut();
		}
	}
	
	/// <summary>
	/// Fills both portraits, then lifts the face over 0.3 s. The summary panel slides in from
	/// anchor offset 1 to 0 over 0.4 s after a 0.25 s delay, so OnRiseUpFinished runs at about 0.65
	/// s.
	/// </summary>
	public void OnRiseUp() 
	{
		Google2u.SceneListRow sceneRow = Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId);
		
		SetPortraitAndName(LeftPortraitImage, LeftPortraitName, GameSettings.Instance.GetGentelmanOneId(false));
		SetPortraitAndName(RightPortraitImage, RightPortraitName, GameSettings.Instance.GetGentelmanTwoId(false));
		
		LeanTween.moveY(FaceImage.rectTransform, -10f, 0.3f).setEase(RiseUpCurve);
		LeanTween.value(SummaryPanel.gameObject, UpdateSummaryPanelAnchors, 1f, 0f, 0.4f).setDelay(0.25f).
			setEase(RiseUpCurve).setOnComplete(OnRiseUpFinished);
	}
	
	public void OnRiseUpFinished()
	{
		// Has no effect if Back was already latched by an earlier back press.
		EnableAllElements(true);
		
		if(GameSettings.Instance.FinalWinner == WinLoseController.WinLoseFinalWinner.ME) 
		{
			SoundManager.Instance.PlayGameSound("AudienceWin");
		}
		else 
		{
			SoundManager.Instance.PlayGameSound("AudienceLose");
		}
		
		LeanTween.moveY(SelectionBottomButtonLeft, 0, 0.25f);	
		LeanTween.moveY(SelectionBottomButtonRight, 0, 0.25f);
		
		// Each shown hand starts tweenTime seconds in and pushes the next hand 0.45 s later. With
		// fresh conditions, fresh comebacks and a completed career, the hands start at 0.25, 0.70
		// and 1.15 s, and a new unlock at 1.60 s.
		float tweenStepTime = 0.45f;
		float tweenTime = 0.25f;
		float handTweenDuration = 0.3f;
		
		if(GameSettings.Instance.FreshFinishedConditionsInLastGame > 0) 
		{
			ConditionCompletedHand.gameObject.SetActive(true);
			LeanTween.value(gameObject, OnStratchConditionCompletedHand, 0.0f, 1.0f, handTweenDuration).
				setDelay(tweenTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall(tweenTime, () => { SoundManager.Instance.PlayButtonFinish(); });
			tweenTime += tweenStepTime;
		}
		
		if(GameSettings.Instance.FreshUnlockedComebacksInLastGame > 0) 
		{
			ComebackUnlockedHand.gameObject.SetActive(true);
			LeanTween.value(gameObject, OnStratchComebackUnlockedHand, 0.0f, 1.0f, handTweenDuration).
				setDelay(tweenTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall(tweenTime, () => { SoundManager.Instance.PlayButtonFinish(); });
			tweenTime += tweenStepTime;
		}
		
		// Requiring fresh conditions here means the campaign hand appears only after a game that
		// finished conditions, not on every visit with a completed career.
		if(GameSettings.Instance.FreshFinishedConditionsInLastGame > 0 &&
		   GameState.Instance.IsCareerCompleted(GameSettings.Instance.GetGentelmanOneId(true)))
		{
			CampaignCompletedHand.gameObject.SetActive(true);
			LeanTween.value(gameObject, OnStratchCampaignCompletedHand, 0.0f, 1.0f, handTweenDuration).
				setDelay(tweenTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall(tweenTime, () => {
				
				SoundManager.Instance.PlayButtonFinish();
				
				// The laugh clip plays only when a description row for gentleman one is found.
				Google2u.GentelmenListRow gentlemanRow = GentelmenListManager.GetGentelmanDesc(GameSettings.Instance.GetGentelmanOneId(false));
				
				if(gentlemanRow != null)
				{
					VOPlayer.Instance.PlayStereo(VOManager.Instance.GetSpecialClip(gentlemanRow._VO_ID, "HAHA"));			
				}
			});
			tweenTime += tweenStepTime;
		}
		
		if(GameState.Instance.IsFreshNewContentUnlocked() == true)
		{
			NewUnlockHand.gameObject.SetActive(true);
			LeanTween.value(gameObject, OnStratchNewUnlockHand, 0.0f, 1.0f, handTweenDuration).
				setDelay(tweenTime).setEase(RiseUpCurve).setOnComplete(PlayAudienceVO);
			LeanTween.delayedCall(tweenTime, () => { SoundManager.Instance.PlayButtonFinish(); });
		}
		
		// Cleared after being read so the condition and comeback hands do not show again for the
		// same results.
		GameSettings.Instance.FreshFinishedConditionsInLastGame = 0;
		GameSettings.Instance.FreshUnlockedComebacksInLastGame = 0;
	}
	
	/// <summary>
	/// Called by each hand that finishes rising. Counts 0 to 3 pick rising intensity; later calls
	/// play nothing but still advance the count.
	/// </summary>
	void PlayAudienceVO() 
	{
		switch(PlayAudienceVOCount) 
		{
		case 0:
			SoundManager.Instance.PlayGameSound("AudienceInsultLow");
			break;
		case 1:
			SoundManager.Instance.PlayGameSound("AudienceInsultMed");
			break;
		case 2:
			SoundManager.Instance.PlayGameSound("AudienceInsultHi");
			break;
		case 3:
			SoundManager.Instance.PlayGameSound("AudienceInsultCritical");
			break;
		}
		
		PlayAudienceVOCount++;
	}
	
	/// <summary>
	/// Factor 0 gives pivot x 0 and factor 1 gives 0.5. With anchoredPosition fixed, raising the
	/// pivot shifts the hand left by half its width; for example, factor 0.5 moves it a quarter
	/// width.
	/// </summary>
	void OnStratchConditionCompletedHand(float factor)
	{
		ConditionCompletedHand.pivot = new Vector2(factor * 0.5f, 0.5f);
	}
	
	void OnStratchComebackUnlockedHand(float factor)
	{
		ComebackUnlockedHand.pivot = new Vector2(factor * 0.5f, 0.5f);
	}
	
	void OnStratchCampaignCompletedHand(float factor)
	{
		CampaignCompletedHand.pivot = new Vector2(factor * 0.5f, 0.5f);
	}
	
	void OnStratchNewUnlockHand(float factor)
	{
		NewUnlockHand.pivot = new Vector2(factor * 0.5f, 0.5f);
	}
	
	/// <summary>
	/// Shows the portrait at its sprite's native size with a full white tint, and the name from the
	/// same row.
	/// </summary>
	public void SetPortraitAndName(Image portraitSlot , Text nameSlot, string gentelmanId)
	{
		// Store a reference to this combatant.
		Google2u.GentelmenListRow combatant = GentelmenListManager.GetGentelmanDesc(gentelmanId);
				
		portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(combatant);
		portraitSlot.SetNativeSize();
		portraitSlot.color = Color.white;
		nameSlot.text = combatant._Name;
	}

	/// <summary>
	/// The label returns to its saved y, and the portraits move to x 0 after 0.25 s before OnRiseUp
	/// starts. The sound plays only when credits were showing, which is the OnCloseCredits path.
	/// </summary>
	void OnFadedInFix() 
	{
		if(WasFadedInFix == false) 
		{
			if(GameSettings.Instance.IsShowingCreditsAfterLastUnlock) 
			{
				SoundManager.Instance.PlayMenuSound("ScreenFadeIn");
			}
			
			WasFadedInFix = true;
			
			LeanTween.moveY(LabelContainerRectTransform, DefaultLabelContainerAnchoredPosition.y, 0.25f);
			LeanTween.moveX(LeftPortrait, 0, 0.25f).setDelay(0.25f);
			LeanTween.moveX(RightPortrait, 0, 0.25f).setDelay(0.25f);
			
			OnRiseUp();
		}
	}

	/// <summary>
	/// While the credits show, the rise-up is deferred; OnCloseCredits triggers it later.
	/// </summary>
	public override void OnFadedIn()
	{
		// Don't podiumfix if credits showing (otherwise annoying sound).
		if( GameSettings.Instance.IsShowingCreditsAfterLastUnlock ||
		    MyCreditsScreen.gameObject.GetActive() == true ) 
		{
			//no problem, just no fix !
		}
		else
		{
			OnFadedInFix();
		}
		
		base.OnFadedIn();
	}
	
	public override void OnFadedOut()
	{
		if(GameSettings.Instance.ShowFadeLogs)
		{
			Debug.Log("SingleModeFinishedController.OnFadedOut");
		}
		
		base.OnFadedOut();
		GameSettings.IsSomeFreshNewUnlock = false;

		// Inactivity return: when the inactivity timeout is enabled and its counter reads -1, the
		// menu loads regardless of mode or Back.
		if( GameSettings.Instance.TimeOfInactiveToBackToMain > 0 &&
		   GameSettings.Instance.TimeOfInactiveToBackToMainCounter == -1 )
		{
			GameSettings.Instance.StartWithFadeIn = false;
			GameSettings.Instance.LoadScene("menu", false);
		}
		else if(GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER &&
		        GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY) 
		{
			if(Back == true) 
			{
				GameSettings.Instance.StartWithFadeIn = false;
				GameSettings.Instance.LoadScene("singlemodeinfo", false);
			}
			else 
			{
				// Replaying a story stage destroys the menu music and loads the stage scene for
				// SceneId with a fade-in.
				MainMenuMusic.Get().Destroy();
				GameSettings.Instance.StartWithFadeIn = true;
				GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName, true);
			}
		}
		else 
		{
			if(Back == true)
			{
				GameSettings.Instance.StartWithFadeIn = false;
				GameSettings.Instance.LoadScene("menu", false);
			}
			else 
			{
				// Before returning to selection, mods are reloaded when the workshop controller is
				// present and enabled.
				if(WorkshopController.InstanceAndEnabled)
				{
					WorkshopController.Instance.ReloadModsIfNeeded( WorkshopController.EModSource.MAX_COUNT, true );
				}
				GameSettings.Instance.LoadScene("newselection", false);
			}
		}
	}
}
