/*
 * Runs the end-of-match screen for single and multiplayer games and decides which scene comes
 * next. Awake reads the abandon and disconnect flags and the GameSettings carry-over values to
 * pick State and Type, then sets the labels, the parrot sprite and the off-screen start positions
 * that OnRiseUp later animates in. The button handlers set Back, and OnHitFinished acts on it
 * through HideAndFadeOut, which ends in OnFadedOut choosing the next scene. In multiplayer,
 * rematches are a two-sided handshake over Photon RPCs: each side records what it sent and what it
 * received, and whichever request completes the pair starts the hide. For a random rematch, only
 * the master client picks a scene both players can use and sends it to the other side.
 */
using System.Globalization;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


public class WinLoseController : GameController
{

    /// <summary>
    /// Type is copied from GameSettings.WinLoseType in Awake and selects the label, the parrot
    /// sprite and the OnFadedOut branch.
    /// </summary>
    public enum WinLose { MULTIPLAYER_WIN, MULTIPLAYER_LOSE, MULTIPLAYER_ABANDONED, MULTIPLAYER_DISCONNECTED, SINGLE_LOSE }
    /// <summary>
    /// When this is ME or OPPONENT and nobody left during the game, it overrides the label and
    /// sprite chosen from Type.
    /// </summary>
    public enum WinLoseFinalWinner { NONE, ME, OPPONENT }

    /// <summary>
    /// START and MAINMENU mean the screen is already leaving, so the net-event overrides stop
    /// changing State and the buttons once either is set.
    /// </summary>
    public enum WinLoseState { MAINMENU, CHOICE, I_LEFT, OPPONENT_LEFT, DISCONNECTED, WAITING_FOR_REMATCH, START };

    /// <summary>
    /// Assigned in Awake, so it points at the most recently woken instance.
    /// </summary>
    public static WinLoseController Instance;


    public WinLoseButtonPanel   WinLoseButtonPanel;

    public RectTransform        LeftPortrait, RightPortrait;
    public RectTransform        ContentUnlockedHand, ContentUnlockedHandText;
    public AnimationCurve       RiseUpCurve;
    public RectTransform        Labels;

    public Image                WinLoseImage;
    public MenuLayout           MyMenuLayout;
    public Sprite               ParrotLose, ParrotWin;

    // Where do we go?
    public WinLose              Type;
    public WinLoseState         State;
    bool                        Multiplayer;

    GameObject                  NetController;
    /// <summary>
    /// Only looked up for a multiplayer win or lose; in every other case it stays null, and the RPC
    /// senders log an error and return.
    /// </summary>
    PhotonView                  NetControllerPhotonView;

    /// <summary>
    /// The local half of the rematch handshake, paired with the Received flags; the side whose
    /// request completes the pair triggers HideAndFadeOut.
    /// </summary>
    bool                        RematchSent, RandomRematchSent;
    public bool                 RematchReceived, RandomRematchReceived;
    /// <summary>
    /// The opponent's scene list, read from JSON. It is filled in Awake when a random rematch
    /// arrived before this scene loaded, or in OnRemoteRandomRematch. ChooseRandomScene filters it
    /// in place.
    /// </summary>
    StringList                  AvailableScenes;
    /// <summary>
    /// Starts as the current GameSettings.SceneId, so a plain rematch reloads the same scene; only
    /// a random rematch replaces it.
    /// </summary>
    public string               SceneToLoad;

    /// <summary>
    /// Public trigger read once by Update, which clears it and plays the hand animation.
    /// </summary>
    public bool                 DoShowContentUnlockedHand;
    /// <summary>
    /// Set by OnBack and OnContinue. It decides whether OnHitFinished, HideAndFadeOut and
    /// OnFadedOut leave toward the menus or continue.
    /// </summary>
    bool                        Back;


    // ----------
    // AWAKE
    // ----------
    new void Awake()
    {
        // The base setup runs before the flags it exposes, such as AbandonedInGame, are read
        // below.
        base.Awake();

        Instance = this;
        WasConnected = true;

        MainMenuMusic.Get().FadeInSpeed = 1f;
        MainMenuMusic.Get().FadingPitch = false;
        MainMenuMusic.Get().FadeIn();


        // CHOICE is the default. The chain applies only the first matching flag, with the in-game
        // abandons checked first. Abandoned gives MULTIPLAYER_ABANDONED with State DISCONNECTED,
        // which matches neither special label branch below and so falls into the win/lose branch.
        State = WinLoseState.CHOICE;

        if (AbandonedInGame)
        {
            State = WinLoseState.I_LEFT;
            GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
        }
        else if (OpponentAbandonedInGame)
        {
            State = WinLoseState.OPPONENT_LEFT;
            GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
        }
        else if (Abandoned)
        {
            State = WinLoseState.DISCONNECTED;
            GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_ABANDONED;
        }
        else if (OpponentAbandoned)
        {
            State = WinLoseState.DISCONNECTED;
            GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_DISCONNECTED;
        }
        else if (Disconnected)
        {
            State = WinLoseState.DISCONNECTED;
            GameSettings.Instance.WinLoseType = WinLose.MULTIPLAYER_DISCONNECTED;
        }
        else if (GameSettings.Instance.WinLoseRematchReceived)
        {
            RematchReceived = true;
        }
        else if (GameSettings.Instance.WinLoseRandomRematchReceived)
        {
            RandomRematchReceived = true;
            AvailableScenes = JsonUtility.FromJson<StringList>(GameSettings.Instance.WinLoseAvailableScenes);
        }

        // The portraits start pushed out by PortraitsOffset; OnRiseUp slides them to 0 and
        // HideAndFadeOut slides them back.
        LeftPortrait.anchoredPosition  = new Vector2(-GameSettings.Instance.PortraitsOffset, 0f);
        RightPortrait.anchoredPosition = new Vector2(GameSettings.Instance.PortraitsOffset, 0f);

        // Names start blank; Start fills them only outside multiplayer.
        LeftPortraitPanel.PortraitName.text = string.Empty;
        RightPortraitPanel.PortraitName.text = string.Empty;

        LeftPortraitPanel.PortraitMultiStat.SetActive(false);
        RightPortraitPanel.PortraitMultiStat.SetActive(false);



        GameState.Instance.UpdateGlobalRankingPlace();



        // With two players in the room, the master client takes index 0 and the other player index
        // 1.
        if (OSNetController.IsConnectedInRoomAndTwoPlayers())
        {
            GameSettings.Instance.NetGentelmanIndex = PhotonNetwork.isMasterClient ? 0 : 1;
        }

        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            // Index 0 puts the local player's id in slot one (left portrait); index 1 puts the
            // opponent there, so both clients show the same left/right order.
            if (GameSettings.Instance.NetGentelmanIndex == 0)
            {
                GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetMyNetGentelmanId(false));
                GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetOpponentNetGentelmanId(false));
            }
            else
            {
                GameSettings.Instance.SetGentelmanOneId(GameSettings.Instance.GetOpponentNetGentelmanId(false));
                GameSettings.Instance.SetGentelmanTwoId(GameSettings.Instance.GetMyNetGentelmanId(false));
            }
        }

        // The image and labels start 300 units up and the label container at 100. The container's
        // default position is saved first so OnRiseUp can return it there.
        WinLoseImage.rectTransform.anchoredPosition = new Vector2(0f, 300f);
        Labels.anchoredPosition = new Vector2(0f, 300f);

        MyMenuLayout.DefaultLabelContainerAnchoredPosition = MyMenuLayout.LabelContainerRectTransform.anchoredPosition;
        MyMenuLayout.LabelContainerRectTransform.anchoredPosition = new Vector2(MyMenuLayout.DefaultLabelContainerAnchoredPosition.x, 100f);

        Type = GameSettings.Instance.WinLoseType;

        // Single
        if (Type == WinLose.SINGLE_LOSE)
        {
            Multiplayer = false;

            // The stage index is zero-based. For example, a current stage of 2 with 10 rows in the
            // single-mode table reads "STAGE 3/10".
            string label = ScriptLocalization.Get("StageMenu/STAGE") + " " + (GameState.Instance.GetCurrentStage(GameSettings.Instance.GetGentelmanOneId(true)) + 1) + "/" + Google2u.SingleMode.Instance.Rows.Count;

            MyMenuLayout.Setup(label, "MenuIcon_Statistics", "StageMenu/LOSE");

            WinLoseImage.sprite = ParrotLose;
            WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
        }

        else
        {
            // The disconnected and I_LEFT branches leave NetController unset, so rematch RPCs sent
            // from this screen only log an error.
            if (Type == WinLose.MULTIPLAYER_DISCONNECTED)
            {
                MyMenuLayout.Setup("OnlineMulti/DISCONNECTED", "MenuIcon_Statistics", string.Empty);

                WinLoseImage.sprite = ParrotLose;
                WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
            }

            else if (Type == WinLose.MULTIPLAYER_ABANDONED && State == WinLoseState.I_LEFT)
            {
                MyMenuLayout.Setup("StageMenu/LOSE", "MenuIcon_Statistics", string.Empty);

                WinLoseImage.sprite = ParrotLose;
                WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
            }

            else
            {
                Multiplayer = true;

                NetController = GameSettings.Instance.GetNetController();

                if (NetController)
                    NetControllerPhotonView = NetController.GetComponent<PhotonView>();

                if (Type == WinLose.MULTIPLAYER_LOSE)
                {
                    MyMenuLayout.Setup("StageMenu/LOSE", "MenuIcon_Statistics", string.Empty);

                    WinLoseImage.sprite = ParrotLose;
                    WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
                }
                else
                {
                    MyMenuLayout.Setup("StageMenu/WIN", "MenuIcon_Statistics", string.Empty);

                    WinLoseImage.sprite = ParrotWin;
                    WinLoseImage.rectTransform.sizeDelta = ParrotWin.rect.size;
                }
            }

            // FinalWinner has the last word on the label and sprite unless a player left during
            // the game.
            if (!AbandonedInGame && !OpponentAbandonedInGame)
            {
                if (GameSettings.Instance.FinalWinner == WinLoseFinalWinner.ME)
                {
                    MyMenuLayout.Setup("StageMenu/WIN", "MenuIcon_Statistics", string.Empty);

                    WinLoseImage.sprite = ParrotWin;
                    WinLoseImage.rectTransform.sizeDelta = ParrotWin.rect.size;
                }
                else if (GameSettings.Instance.FinalWinner == WinLoseFinalWinner.OPPONENT)
                {
                    MyMenuLayout.Setup("StageMenu/LOSE", "MenuIcon_Statistics", string.Empty);

                    WinLoseImage.sprite = ParrotLose;
                    WinLoseImage.rectTransform.sizeDelta = ParrotLose.rect.size;
                }
            }
        }

        SceneToLoad = GameSettings.Instance.SceneId;

        // The hand starts at zero width and keeps its height; OnStratchHand widens it up to 280.
        ContentUnlockedHand.sizeDelta = new Vector2(0f, ContentUnlockedHand.sizeDelta.y);
    }



    // ----------
    // START
    // ----------
    void Start()
    {
        // With StartWithFadeIn, the camera runs its own fade. Otherwise fade progress is zeroed
        // and OnFadedIn is called directly, so the rise-up starts at once.
        if (GameSettings.Instance.StartWithFadeIn)
        {
            this.CameraController.SetFadeInProgress(0f);
            this.CameraController.FadeIn(0f);
        }

        else
        {
            this.CameraController.SetFadeInProgress(0f);
            this.OnFadedIn();
        }


        if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
        {
            // Multiplayer passes no name slot, so only the portraits are shown. SetPortraitAndName
            // still stores both names in GameSettings.
            SetPortraitAndName(LeftPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanOneId(false));
            SetPortraitAndName(RightPortraitPanel.PortraitImage, null, GameSettings.Instance.GetGentelmanTwoId(false));


            // Sends this player's state to the opponent through the net controller's view.
            NetSentOpponentState();


            LeftPortraitPanel.PortraitMultiStat.SetActive(true);
            RightPortraitPanel.PortraitMultiStat.SetActive(true);

            UpdateMultiStatsUI(true);
        }
        else
        {
            SetPortraitAndName(LeftPortraitPanel.PortraitImage, LeftPortraitPanel.PortraitName, GameSettings.Instance.GetGentelmanOneId(false));
            SetPortraitAndName(RightPortraitPanel.PortraitImage, RightPortraitPanel.PortraitName, GameSettings.Instance.GetGentelmanTwoId(false));
        }
    }

    // ----------
    // UPDATE
    // ----------
    void Update()
    {
        base.Update();

        // The flag is cleared before the call, so each set plays the animation once.
        if (DoShowContentUnlockedHand)
        {
            DoShowContentUnlockedHand = false;

            ShowContentUnlockedHand();
        }
    }


    // ----------
    // Overrides
    // ----------
    override public void OnResolutionMutliplayerCalculated(float multiplayer)
    {
    }



    // ----------
    // NET FUNCTIONS
    // ----------
    public void SetPortraitAndName(Image portraitSlot, Text nameSlot, string gentelmanId)
    {
        // An empty id is logged and the slot is left unchanged.
        if (gentelmanId.Length <= 0)
        {
            Debug.LogError("gentelmanId.Length <= 0");
            return;
        }
        
        Google2u.GentelmenListRow gentelDesc = GentelmenListManager.GetGentelmanDesc(gentelmanId);

        portraitSlot.sprite = OSAnimationManager.Instance.GetPortrait(gentelDesc);
        portraitSlot.SetNativeSize();
        portraitSlot.color = Color.white;

        // The slot's identity decides which GameSettings name is stored, so only the two portrait
        // images record a name.
        if (portraitSlot == LeftPortraitPanel.PortraitImage)
        {
            GameSettings.Instance.GentelmanOneName = gentelDesc._Name;
        }
        else if (portraitSlot == RightPortraitPanel.PortraitImage)
        {
            GameSettings.Instance.GentelmanTwoName = gentelDesc._Name;
        }

        if (nameSlot)
            nameSlot.text = gentelDesc._Name;


    }


    // ----------
    // HANDLE CAMERAS EVENT
    // ----------
    public override void OnFadedIn()
    {
        // The rise-up tweens are started before the base fade-in handling runs.
        OnRiseUp();
        base.OnFadedIn();
    }

    public override void OnFadedOut()
    {
        base.OnFadedOut();

        // Cleared on every fade-out, whichever branch follows.
        GameSettings.IsSomeFreshNewUnlock = false;
        

        // Leaving by Back tears down the network session before loading. An inactivity timeout
        // (counter at -1 with a positive limit) returns to the menu. Otherwise multiplayer goes to
        // matchmaking, story single player goes to the stage info screen, and anything else goes
        // to the menu.
        if (Back)
        {
            GameSettings.Instance.ResetMultiplayerData();

            // Disconnected is set before Disconnect, so the OnDisconnected override below sees it
            // and skips its UI changes.
            Disconnected = true;
            OSNetController.Get().Disconnect();
            GameSettings.Instance.DestroyNetController();

            GameSettings.Instance.StartWithFadeIn = false;
            if (GameSettings.Instance.TimeOfInactiveToBackToMain > 0f && GameSettings.Instance.TimeOfInactiveToBackToMainCounter == -1)
                GameSettings.Instance.LoadScene("menu");
            else if (GameSettings.Instance.GameType == GameSettings.EGameType.MULTIPLAYER)
                GameSettings.Instance.LoadScene("multijoining");
            else if (GameSettings.Instance.GameType == GameSettings.EGameType.SINGLEPLAYER && GameSettings.Instance.SinglePlayerGameType == GameSettings.ESinglePlayerGameType.STORY)
                GameSettings.Instance.LoadScene("singlemodeinfo");
            else
                GameSettings.Instance.LoadScene("menu");
        }
        else if(Type == WinLose.SINGLE_LOSE)
        {
            MainMenuMusic.Get().Destroy();
            // After a single-player loss, GameState loads the scene.
            GameState.Instance.LoadScene();
        }
        else if (Disconnected || OpponentAbandoned || Abandoned)
        {
            if (Disconnected)
            {
                GameSettings.Instance.WinLoseDisconnected = true;
            }                    
            else
            {
                GameSettings.Instance.WinLosePlayerLeft = true;
                GameSettings.Instance.WinLosePlayerLeftInGame = false;
            }                    

            GameState.Instance.Save();
            GameSettings.Instance.LoadScene("winlose");
        }
        else
        {
            // The rematch path loads SceneToLoad, mapping its id to a Unity scene name through the
            // SceneList table.
            MainMenuMusic.Get().Destroy();

            GameSettings.Instance.SceneId = SceneToLoad;
            GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow(SceneToLoad)._UnitySceneName, true);
        }
    }


    #region UI Animations 

    // ----------
    // RISE UP
    // ----------
    public void OnRiseUp()
    {
        // Gentelmen
        LeanTween.moveX(LeftPortrait, 0f, 0.25f);
        // Both portraits slide in over 0.25 s.
        LeanTween.moveX(RightPortrait, 0f, 0.25f);


        // The image stops at 0 only for a single-player loss with no fresh unlock; in every other
        // case it stops at 32.
        LeanTween.moveY(WinLoseImage.rectTransform, (Type == WinLose.SINGLE_LOSE && !GameState.Instance.IsFreshNewContentUnlocked()) ? 0 : 32, 0.4f);
        LeanTween.moveY(Labels, 0f, 0.4f);

        LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, MyMenuLayout.DefaultLabelContainerAnchoredPosition.y, 0.4f);


        // BUTTONS
        ((WinLoseButtonPanel)VerticalButtonPanel.Instance).RiseUp();


        // 0.75 s is after all the 0.4 s tweens have ended.
        LeanTween.delayedCall(0.75f, OnRiseUpFinished);


        //Sound
        LeanTween.delayedCall(0.4f, () =>
        {
            if (WinLoseImage.sprite == ParrotWin)
                SoundManager.Instance.PlayGameSound("AudienceWin");
            else
                SoundManager.Instance.PlayGameSound("AudienceLose");
        });

    }

    public void OnRiseUpFinished()
    {
        if (GameState.Instance.IsFreshNewContentUnlocked())
        {
            ShowContentUnlockedHand();
        }
    }


    void ShowContentUnlockedHand()
    {
        // Widens the hand over 0.3 s along RiseUpCurve. The integer Random.Range(0, 4) yields 0 to
        // 3, so each of the four crowd sounds has a one-in-four chance when the stretch completes.
        LeanTween.value(gameObject, OnStratchHand, 0f, 1f, 0.3f).setEase(RiseUpCurve).setOnComplete(() =>
        {
            switch (Random.Range(0, 4))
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
                default:
                    SoundManager.Instance.PlayGameSound("AudienceInsultCritical");
                    break;
            }
        });

        // The button sound plays at the start of the stretch, not at its end.
        SoundManager.Instance.PlayButtonFinish();
    }



    void OnStratchHand(float factor)
    {
        // The factor scales the width, so 0.5 gives 140 units and 1 gives 280; the height is kept.
        ContentUnlockedHand.sizeDelta = new Vector2(factor * 280f, ContentUnlockedHand.sizeDelta.y);
    }



    // ----------
    // SET BUTTONS
    // ----------
    public void OnContinue()
    {        
        Back = false;
    }

    public void OnBack()
    {
        Back = true;
    }

    public void OnRematch()
    {
        // The local request is marked and sent first. If either kind of rematch already came in,
        // the screen leaves at once with SceneToLoad unchanged; otherwise Buttons[1] is disabled
        // while waiting.
        RematchSent = true;
        State = WinLoseState.WAITING_FOR_REMATCH;

        NetSentRematch();

        if (RematchReceived || RandomRematchReceived)
        {
            State = WinLoseState.START;
            HideAndFadeOut();
        }
        else
            WinLoseButtonPanel.Buttons[1].SetInteractable(false);
    }

    public void OnRandomRematch()
    {
        RandomRematchSent = true;
        State = WinLoseState.WAITING_FOR_REMATCH;

        NetSentRandomRematch();

        // When both players asked for a random rematch, only the master client picks and sends the
        // scene; the other client waits for OnRemoteSetRandomScene. When the opponent asked for a
        // plain rematch, the current scene is reused.
        if (RematchReceived || RandomRematchReceived)
        {
            if (RandomRematchReceived)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    ChooseRandomScene();
                    NetSentSetRandomScene();
                    State = WinLoseState.START;
                    HideAndFadeOut();
                }
            }
            else
            {
                State = WinLoseState.START;
                HideAndFadeOut();
            }
        }
        else
            WinLoseButtonPanel.Buttons[0].SetInteractable(false);
    }


    public void OnHitFinished()
    {
        if (Back)
        {
            // The player-left RPC is sent only while the match is still live: a multiplayer win or
            // lose where nobody has left.
            if (Type != WinLose.MULTIPLAYER_ABANDONED &&
                Type != WinLose.MULTIPLAYER_DISCONNECTED &&
                Type != WinLose.SINGLE_LOSE &&
                State != WinLoseState.OPPONENT_LEFT &&
                State != WinLoseState.I_LEFT)
            {
                NetSentPlayerLeft();
            }

            // MAINMENU replaces the I_LEFT set by NetSentPlayerLeft, which stops the net-event
            // overrides from touching the buttons during the exit.
            State = WinLoseState.MAINMENU;
            HideAndFadeOut();
        }
        else if(Type == WinLose.SINGLE_LOSE)
        {
            State = WinLoseState.START;
            HideAndFadeOut();
        }
        
        // Shrinks the hand from full width back to 0 over 0.25 s.
        if (GameState.Instance.IsFreshNewContentUnlocked())
        {
            LeanTween.value(gameObject, OnStratchHand, 1f, 0f, 0.25f);
        }
    }

    // ----------
    // HIDE & FADE-OUT
    // ----------
    public void HideAndFadeOut()
    {
        WinLoseButtonPanel.OnFadeOut();

        // Labels, portraits and the image move back to the start positions set in Awake.
        LeanTween.moveY(Labels, 300f, 0.25f);
        LeanTween.moveY(MyMenuLayout.LabelContainerRectTransform, 100f, 0.25f);

        // Gentelmen
        LeanTween.moveX(LeftPortrait, -GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed);
        LeanTween.moveX(RightPortrait, GameSettings.Instance.PortraitsOffset, GameSettings.Instance.PortraitsOffsetSpeed);



        LeanTween.moveY(WinLoseImage.rectTransform, 300f, 0.25f);

        // Exits that stay in menus skip the camera fade and call OnFadedOut after the 0.25 s
        // tweens. A rematch or continue shows the loading screen and fades the camera instead.
        if (Back)
            LeanTween.delayedCall(0.25f, this.OnFadedOut);


        else
        {
            if (Disconnected || OpponentAbandoned || Abandoned)
            {
                LeanTween.delayedCall(0.25f, this.OnFadedOut);
            }          
            else
            {
                LoadingScreen.Instance.ShowLoadingScreen = true;
                this.CameraController.FadeOut(0f);
            }
        }
    }


    void ChooseRandomScene()
    {
        // Keeps only the opponent's scenes that this player also has. For example, [A,B,C] from
        // the opponent and [B,C,D] locally leave [B,C].
        StringList myAvailableScenesUnlocked = GameState.Instance.GetAvailableScenes();

        // Remove scene I don't have available & unlocked
        AvailableScenes.List.RemoveAll(scene => !myAvailableScenesUnlocked.Contains(scene));

        // Uses the lower of the two match versions, parsed with the invariant culture so "1.5"
        // reads the same in every locale, and never below 1.
        float commonMatchVer = Mathf.Min(float.Parse(GameSettings.Instance.CurrentMatchVer, CultureInfo.InvariantCulture), float.Parse(GameSettings.Instance.NetOpponentMatchVer, CultureInfo.InvariantCulture));
        commonMatchVer = Mathf.Max(commonMatchVer, 1f);

        StringList availableScenesForCurrentMatchVer = new StringList();

        // Entries are read in order and the loop stops at the first one above the common version,
        // so the list must be sorted ascending. Scenes from each earlier entry are collected once
        // each.
        foreach(GameSettings.MatchVerDesc desc in GameSettings.Instance.MatchVerDiffDesc)
        {
            if(float.Parse(desc.ForMatchVer, CultureInfo.InvariantCulture) <= commonMatchVer)
            {
                foreach(string sceneId in desc.NewScenes)
                {
                    if(!availableScenesForCurrentMatchVer.Contains(sceneId))
                        availableScenesForCurrentMatchVer.Add(sceneId);
                }
            }  
            else
              break;
          
        }

        // Remove scene that shouldn't be availables cause of opponent or my matchver
        AvailableScenes.List.RemoveAll(scene => !availableScenesForCurrentMatchVer.Contains(scene));



        // The integer Random.Range excludes the upper bound, so any remaining scene can be picked;
        // the list must hold at least one scene.
        string sceneChosen = AvailableScenes.List[Random.Range(0, AvailableScenes.List.Count)];

        SceneToLoad = sceneChosen;

        Debug.Log("ChooseRandomScene:" + SceneToLoad);
    }

    #endregion


    #region RPC

    // ----------
    // RPCs
    // ----------
    void NetSentOpponentState()
    {
        GameState.Instance.NetSentMyState(NetControllerPhotonView);
    }

    void NetSentRandomRematch()
    {
        if (!NetControllerPhotonView)
        {
            Debug.LogError("NetSentRandomRematch - !NetControllerPhotonView");
            return;
        }

        // Sends this player's unlocked scenes as JSON, which the receiver stores as
        // AvailableScenes, together with the Twitch flag.
        NetControllerPhotonView.RPC("OnRandomRematch", PhotonTargets.Others, GameState.Instance.GetAvailableScenesAsJson(), GameSettings.Instance.TwitchEnabled);
    }

    void NetSentRematch()
    {
        if (!NetControllerPhotonView)
        {
            Debug.LogError("NetSentRandomRematch - !NetControllerPhotonView");
            return;
        }

        NetControllerPhotonView.RPC("OnRematch", PhotonTargets.Others, GameSettings.Instance.TwitchEnabled);
    }

    void NetSentPlayerLeft()
    {
        // State becomes I_LEFT even when the view is missing and nothing is sent.
        State = WinLoseState.I_LEFT;

        if (!NetControllerPhotonView)
        {
            Debug.LogError("NetSentRandomRematch - !NetControllerPhotonView");
            return;
        }

        // false is the inGame value the receiver passes to OnRemotePlayerLeft.
        NetControllerPhotonView.RPC("OnPlayerLeft", PhotonTargets.Others, false);
    }

    void NetSentSetRandomScene()
    {
        if (!NetControllerPhotonView)
        {
            Debug.LogError("NetSentRandomRematch - !NetControllerPhotonView");
            return;
        }

        // Sent by the master client after ChooseRandomScene, so both sides load the same
        // SceneToLoad.
        NetControllerPhotonView.RPC("OnSetRandomScene", PhotonTargets.Others, SceneToLoad);
    }

    public void OnRemoteRematch()
    {
        // If this side already asked for either kind of rematch, the pair is complete and the
        // screen leaves. Otherwise the request is remembered and Buttons[1] is disabled.
        if (RematchSent || RandomRematchSent)
        {
            State = WinLoseState.START;
            HideAndFadeOut();
        }
        else
        {
            WinLoseButtonPanel.Buttons[1].SetInteractable(false);

            RematchReceived = true;
        }
    }

    public void OnRemoteRandomRematch(string availableUnlockedJson)
    {
        Debug.Log("OnRemoteRandomRematch:" + availableUnlockedJson);

        // The opponent's list is stored first, so it is ready whether the choice happens now or
        // later in OnRandomRematch.
        AvailableScenes = JsonUtility.FromJson<StringList>(availableUnlockedJson);

        // Both asked for random: the master chooses and sends the scene. This side asked for
        // plain: start on the current scene. No request yet: remember it and disable Buttons[0].
        if (RandomRematchSent)
        {
            if (PhotonNetwork.isMasterClient)
            {
                ChooseRandomScene();
                NetSentSetRandomScene();
                State = WinLoseState.START;
                HideAndFadeOut();
            }
        }
        else if (RematchSent)
        {
            State = WinLoseState.START;
            HideAndFadeOut();
        }
        else
        {
            WinLoseButtonPanel.Buttons[0].SetInteractable(false);

            RandomRematchReceived = true;
        }
    }

    public void OnRemoteSetRandomScene(string sceneId)
    {
        Debug.Log("OnRemoteSetRandomScene:" + SceneToLoad);

        // The non-master side adopts the master's choice and leaves.
        SceneToLoad = sceneId;
        State = WinLoseState.START;
        HideAndFadeOut();
    }

    public void OnRemotePlayerLeft(bool inGame)
    {
        Debug.Log("OnRemotePlayerLeft inGame: " + inGame);

        // The opponent's leave message is handled the same way as a detected opponent abandon.
        OnOpponentAbandoned(inGame);
    }
    #endregion


    #region OverridesNetEvents
    public override void OnAbandoned(bool inGame)
    {
        Debug.Log("WinLoseController OnAbandoned: " + Abandoned + " inGame: " + inGame);

        // Runs only while Abandoned is false. The base handler runs first, then the rematch
        // buttons are locked unless the screen is already leaving.
        if (!Abandoned)
        {
            base.OnAbandoned(inGame);


            if (State != WinLoseState.START && State != WinLoseState.MAINMENU)
            {
                State = WinLoseState.I_LEFT;

                WinLoseButtonPanel.Buttons[0].SetInteractable(false);
                WinLoseButtonPanel.Buttons[1].SetInteractable(false);

                WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
            }
        }
    }

    public override void OnOpponentAbandoned(bool inGame)
    {
        Debug.Log("WinLoseController OnOpponentAbandoned: " + OpponentAbandoned + " inGame: " + inGame);

        // Same guard and button lockout as OnAbandoned, recording that the opponent left.
        if (!OpponentAbandoned)
        {
            base.OnOpponentAbandoned(inGame);

            if (State != WinLoseState.START && State != WinLoseState.MAINMENU)
            {
                State = WinLoseState.OPPONENT_LEFT;

                WinLoseButtonPanel.Buttons[0].SetInteractable(false);
                WinLoseButtonPanel.Buttons[1].SetInteractable(false);

                WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
            }
        }
    }

    public override void OnDisconnected()
    {
        Debug.Log("WinLoseController OnDisconnected " + Disconnected);

        if (!Disconnected)
        {
            base.OnDisconnected();

            // A disconnect changes the UI only if no abandon was handled first and the screen is
            // not already leaving.
            if (!Abandoned && !OpponentAbandoned && State != WinLoseState.START && State != WinLoseState.MAINMENU)
            {
                State = WinLoseState.DISCONNECTED;

                WinLoseButtonPanel.Buttons[0].SetInteractable(false);
                WinLoseButtonPanel.Buttons[1].SetInteractable(false);

                WinLoseButtonPanel.OnDisconnectOrOpponentAbandoned();
            }
        }
    }
    #endregion

}
