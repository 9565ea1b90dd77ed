/*
 * Translates keyboard, mouse, touch and two Rewired gamepad players into menu actions and
 * EventSystem selection changes. Game code polls the button queries (IsSubmit, IsEscape, IsCancel,
 * IsBack and the per-action methods) during Update, while UpdateEscape, UpdateMenu and
 * SetWasSubmit raise one-frame flags that silence repeat detection of the same press. LateUpdate
 * then picks the player whose pad drives the UI and merges sticks and D-pads into one direction.
 * It checks that the selection is allowed, handles shortcuts for specific screens and records the
 * last input type. Finally it clicks on submit or moves the selection with key-repeat timing, then
 * clears the one-frame flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public class OSInputController : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Returns the cached component. When none is cached yet and the GameSettings singleton exists,
    /// it looks for the component on that object. The result stays null when GameSettings.Instance
    /// is null or carries no such component. Awake overwrites the cache, so the last instance to
    /// wake becomes the one returned.
    /// </summary>
    public static OSInputController Instance
    {
        get
        {
            if (_Instance == null && GameSettings.Instance != null && _Instance == null)
            {
                _Instance = GameSettings.Instance.GetComponent<OSInputController>();
            }

            return _Instance;
        }
    }
    protected static OSInputController _Instance;

    /// <summary>
    /// Rewired players 0 and 1 are fetched only in Awake, and only if ReInput is ready by then. If
    /// it is not, both stay null and every gamepad query in this class returns false.
    /// </summary>
    private Rewired.Player RewiredPlayer0 = null;
    private Rewired.Player RewiredPlayer1 = null;
    /// <summary>
    /// Chosen again in each LateUpdate that gets past its early returns. It is null until the first
    /// such frame, and IsSubmit ignores gamepads while it is null.
    /// </summary>
    private Rewired.Player CurrentRewiredPlayer = null;

    /// <summary>
    /// Holds the axis value only while its magnitude exceeds DeadZone, and 0 otherwise. It is
    /// written once per LateUpdate after the axes are merged and clamped.
    /// </summary>
    private float LastHorizontal = 0.0f;
    private float LastVertical = 0.0f;
    /// <summary>
    /// A stick axis must exceed 0.9 in magnitude to count as a direction. A stick at 0.85 right
    /// produces no move, while a D-pad press adds a full 1.0 and always crosses it.
    /// </summary>
    private float DeadZone = 0.9f;

    /// <summary>
    /// The repeat cycle for a held direction works like this. A move happens only on a frame where
    /// the timer is at or below zero. The timer then adds unscaled frame time until it passes the
    /// threshold, resets to zero, and WasFirstInput turns true. Holding Down therefore moves at
    /// once, again after more than 0.5 s (InputRepeatDelay, while WasFirstInput is false), then
    /// every 0.15 s or more (InputRepeatInterval). Releasing every direction sets WasFirstInput
    /// back to false.
    /// </summary>
    private float InputRepeatTimer = 0.0f;
    private float InputRepeatInterval = 0.15f;
    private float InputRepeatDelay = 0.5f;
    private bool WasFirstInput = true;

    /// <summary>
    /// Cleared at the start of every LateUpdate. It is set when a mouse button, scroll, touch,
    /// gamepad button-down or one of the listed keys is seen this frame. WasSomeInput reports it.
    /// </summary>
    private bool WasJustSomeInput = false;

    /// <summary>
    /// Set by UpdateEscape so that later IsEscape calls in the same frame return false. Only the
    /// end of LateUpdate clears it, so the early returns in LateUpdate leave it set into the next
    /// frame.
    /// </summary>
    public static bool WasEscape = false;
    /// <summary>
    /// Updated whenever the currently selected, allowed object carries a CloudButton. It keeps its
    /// value after the selection moves to something else.
    /// </summary>
    public CloudButton LastSelectedCloudButton = null;

    /// <summary>
    /// Scroll axes are zeroed at each full LateUpdate. When gamepads are enabled, they are summed
    /// over the active players and clamped to [-1, 1]. They stay at the last value on frames where
    /// LateUpdate returns before the zeroing.
    /// </summary>
    public float VerticalScroll = 0.0f;
    public float HorizontalScroll = 0.0f;

    /// <summary>
    /// Held directions from the previous frame. They turn the current held state into press edges,
    /// so that wasLeftDown is true only on the first frame Left is held.
    /// </summary>
    private bool WasLeft = false;
    private bool WasRight = false;
    private bool WasUp = false;
    private bool WasDown = false;
    /// <summary>
    /// Works like WasEscape for the Menu action: set by UpdateMenu, read by IsMenu, cleared at the
    /// end of LateUpdate.
    /// </summary>
    public static bool WasMenu = false;
    /// <summary>
    /// While it is true, IsSubmit returns false. It is set by SetWasSubmit and by one confirm-box
    /// branch in LateUpdate. It is cleared at the end of LateUpdate and before the input-field
    /// return.
    /// </summary>
    private bool WasSubmit = false;

    /// <summary>
    /// The object that keyboard or gamepad navigation last landed on. At the end of LateUpdate it
    /// is compared with the selection to decide whether the mouse has taken over.
    /// </summary>
    private GameObject LastSelectedObject;

    /// <summary>
    /// Turns true when keyboard or gamepad input moves or sets the selection. It turns false when
    /// the mouse clicks, scrolls or moves more than 2 pixels while the selection differs from
    /// LastSelectedObject.
    /// </summary>
    private bool DigitalNavigationActive = false;

    /// <summary>
    /// Classified each LateUpdate in this priority order: mouse button or scroll, touch, gamepad,
    /// listed keyboard keys, then mouse movement. It keeps its previous value on frames where none
    /// of these is seen. CanObjectBeSelected reads it through Instance.
    /// </summary>
    public InputType LastInputType;

    /// <summary>
    /// Set when a click comes from submit, from the F1 shortcut or from UpdateEscape. Nothing in
    /// this class sets it back to false. OnNewButtonsShow reads it.
    /// </summary>
    [HideInInspector]
    public bool WasOnClickBySubmit = false;

    /// <summary>
    /// Raised by OnNewButtonsShow when the selection is gone. LateUpdate treats it as a Down press
    /// until a navigation step actually moves, and only then clears it, so the request is retried
    /// on later frames.
    /// </summary>
    private bool ShouldSelectNext = false;

    /// <summary>
    /// A copy of DigitalNavigationActive taken each LateUpdate before this frame's navigation
    /// changes it.
    /// </summary>
    private bool LastDigitalNavigationActive = false;
    /// <summary>
    /// Counts consecutive LateUpdates with no selected object, or with both navigation modes
    /// disabled. It resets to 0 when an allowed selection exists. On a frame where a disallowed
    /// selection is cleared, it is left unchanged.
    /// </summary>
    private int NoSelectionTicks = 0;

    /// <summary>
    /// Registers this component as the instance and fetches both Rewired players. On mobile it
    /// turns off gamepad and keyboard navigation unless one of the two players already has a
    /// joystick. The empty branches leave both flags at their serialized values in that case. The
    /// check runs once, so a pad connected later does not turn them back on.
    /// </summary>
    private void Awake()
    {
        _Instance = this;
        if(Rewired.ReInput.isReady)
        {
            RewiredPlayer0 = Rewired.ReInput.players.GetPlayer(0);
            RewiredPlayer1 = Rewired.ReInput.players.GetPlayer(1);
        }

        if (Application.isMobilePlatform)
        {
            if (null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount > 0)
            {

            }
            else if (null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0)
            {

            }
            else
            {
                GamePadsEnabled = false;
                KeyboardNavigationEnabled = false;
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// Returns true only when the EventSystem's selected object has an InputField that is active,
    /// enabled and focused. Callers use it to keep typed keys such as Backspace and Space from
    /// acting as menu commands.
    /// </summary>
    private bool IsCurrentSelectionAnActiveInputField()
    {
        if(null != EventSystem.current &&
            null != EventSystem.current.currentSelectedGameObject)
        {
            InputField ip = EventSystem.current.currentSelectedGameObject.GetComponent<InputField>();
            if(null != ip && ip.isActiveAndEnabled && ip.isFocused)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Escape, Backspace, or Back on either pad (when canBeBackButton is true) raises WasEscape and
    /// WasOnClickBySubmit. Because IsEscape checks WasEscape first, only callers that query
    /// IsEscape before this method runs see the press in that frame. Nothing happens while typing
    /// into a focused input field.
    /// </summary>
    public void UpdateEscape(bool canBeBackButton = true)
    {
        if (IsCurrentSelectionAnActiveInputField() == true)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) ||
            (IsCurrentSelectionAnActiveInputField() == false && Input.GetKeyDown(KeyCode.Backspace)) ||
            (canBeBackButton && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Back")) ||
                (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Back")))))
        {
            WasEscape = true;
            WasOnClickBySubmit = true;
        }
    }

    /// <summary>
    /// Returns true on the frame Escape, Backspace or a pad's Back is pressed. It returns false
    /// while the screen locker is active, while typing, or after UpdateEscape has already claimed
    /// the press this frame. It does not raise WasEscape itself.
    /// </summary>
    public bool IsEscape(bool canBeBackButton = true)
    {
        if (ScreenLocker.Instance.IsActive() == true)
        {
            return false;
        }
        if (IsCurrentSelectionAnActiveInputField() == true)
        {
            return false;
        }
        if (WasEscape == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape) ||
                (IsCurrentSelectionAnActiveInputField() == false && Input.GetKeyDown(KeyCode.Backspace)) ||
                (canBeBackButton && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Back")) ||
                (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Back")))))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A player index of -1 listens to both pads, 0 or 1 to one pad. With fewer than two gamepads
    /// the index is forced to -1, so a single pad always answers, whichever player holds it.
    /// </summary>
    public bool IsBack(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if (IsCurrentSelectionAnActiveInputField() == true)
        {
            return false;
        }
        // Because && binds tighter than ||, this reads as (index allows pad 0 and pad 0 pressed
        // Back) or (index allows pad 1 and pad 1 pressed Back). With both pads connected and index
        // 1, a Back press on pad 0 is ignored.
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Back")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Back")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports the Menu action on either pad during its press frame. It returns false while typing
    /// or once UpdateMenu has raised WasMenu this frame. Unlike IsEscape, it has no keyboard key
    /// and no screen-locker check.
    /// </summary>
    public bool IsMenu()
    {
        if (IsCurrentSelectionAnActiveInputField() == true)
        {
            return false;
        }
        if (WasMenu == false)
        {
            if ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Menu")) ||
            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Menu")))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Raises WasMenu on a Menu press from either pad, so that later IsMenu calls this frame return
    /// false. Nothing happens while typing.
    /// </summary>
    public void UpdateMenu()
    {
        if (IsCurrentSelectionAnActiveInputField() == true)
        {
            return;
        }

        if ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Menu")) ||
            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Menu")))
        {
            WasMenu = true;
        }
    }

    /// <summary>
    /// Combines IsEscape with the Cancel action under the same index rule as IsBack. IsEscape
    /// listens to both pads whatever the index. So with both pads connected and index 1, a Back
    /// press on pad 0 still returns true through IsEscape, unless canEscape is false.
    /// </summary>
    public bool IsCancel(int rewiredPlayerIndex = -1, bool canEscape = true)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if (canEscape && IsEscape() || (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Cancel")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Cancel")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the LeftHand or RightHand action from the flag. It then applies the per-pad index
    /// rule: -1 means both pads, and with fewer than two pads connected the index falls back to -1.
    /// </summary>
    public bool IsHand(int rewiredPlayerIndex = -1, bool leftRatherRight = true)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        string actionName = leftRatherRight == true ? "LeftHand" : "RightHand";
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown(actionName)) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown(actionName)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports the EndSentence action's press frame. With fewer than two pads connected, any pad's
    /// press counts whatever index is passed.
    /// </summary>
    public bool IsEndSentence(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("EndSentence")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("EndSentence")))
        {
            return true;
        }

        return false;
    }

        /// <summary>
        /// Same press-frame and index rule as IsEndSentence, for the DrinkTea action.
        /// </summary>
        public bool IsDrinkTea(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("DrinkTea")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("DrinkTea")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same press-frame and index rule as IsEndSentence, for the Comeback action.
    /// </summary>
    public bool IsComeback(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Comeback")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Comeback")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same press-frame and index rule, for the ResetCareer action. LateUpdate calls it with index
    /// -1 to click the single-mode info screen's centre button.
    /// </summary>
    public bool IsResetCareer(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("ResetCareer")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("ResetCareer")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same press-frame and index rule, for the YButton action. LateUpdate uses it to flip a
    /// confirm box's don't-show-again toggle and to press Retry on the single-mode finished screen.
    /// </summary>
    public bool IsYButton(int rewiredPlayerIndex = -1)
    {
        if (AreBothControllers() == false)
        {
            rewiredPlayerIndex = -1;
        }
        if ((rewiredPlayerIndex == -1 || rewiredPlayerIndex == 0) && (RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("YButton")) ||
            (rewiredPlayerIndex == -1 || rewiredPlayerIndex == 1) && (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("YButton")))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each of these checks means that player has at least one joystick assigned in Rewired. A
    /// missing player counts as no gamepad.
    /// </summary>
    public bool IsFirstGamepad()
    {
        return (null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount > 0);
    }

    public bool IsSecondGamepad()
    {
        return (null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0);
    }

    public bool IsCurrentPlayerGamepad()
    {
        return (null != CurrentRewiredPlayer && CurrentRewiredPlayer.controllers.joystickCount > 0);
    }

    public bool IsAnyGamepadController()
    {
        return (null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount > 0) ||
            (null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0);
    }

    /// <summary>
    /// True only when each of the two players has a joystick. When it is false, the per-action
    /// queries ignore the requested player index and listen to both pads.
    /// </summary>
    public bool AreBothControllers()
    {
        return (null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount > 0) &&
            (null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0);
    }

    /// <summary>
    /// Makes IsSubmit return false for the rest of the frame, until LateUpdate clears the flag at
    /// its end.
    /// </summary>
    public void SetWasSubmit()
    {
        WasSubmit = true;
    }

    /// <summary>
    /// With keyboard navigation on, Return, KeypadEnter, or Space (when not typing) count. With
    /// gamepads on and a current player chosen, Submit counts from either pad, or only from
    /// CurrentRewiredPlayer when onlyCurrentPlayer is true. It returns false while the screen
    /// locker is active or after SetWasSubmit this frame.
    /// </summary>
    public bool IsSubmit(bool onlyCurrentPlayer = false)
    {
        if (ScreenLocker.Instance.IsActive() == true)
        {
            return false;
        }
        if (WasSubmit == true)
        {
            return false;
        }

        if (((KeyboardNavigationEnabled && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || (IsCurrentSelectionAnActiveInputField() == false && Input.GetKeyDown(KeyCode.Space)))) ||
            (GamePadsEnabled && null != CurrentRewiredPlayer && (
            ((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Submit")) ||
            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Submit")))) ||
            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Submit")))))))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decides whether obj may hold the selection. Null or inactive objects fail. For navigable
    /// objects, a shown ConfirmBox.Get() box rejects everything except its two buttons. With
    /// gamepad as the last input, ConfirmBox.ActiveInstance's own two buttons are rejected.
    /// Non-interactable Selectables fail. So do SelectionButtons whose parent element is not at
    /// Index 0. The last check passes only descendants of CanvasController's active confirm box,
    /// or, while the game is paused, non-input-field objects under an ancestor named "InGameMenu".
    /// </summary>
    private static bool CanObjectBeSelected(GameObject obj)
    {
        if (null != obj && obj.GetActive())
        {
            Selectable sl = obj.GetComponent<Selectable>();
            if (null == sl || sl.navigation.mode != Navigation.Mode.None)
            {
                if(null != ConfirmBox.Get() && ConfirmBox.Get().gameObject.GetActive() &&
                    null != ConfirmBox.Get().AcceptButton && null != ConfirmBox.Get().DeclineButton &&
                    ConfirmBox.Get().AcceptButton.gameObject != obj && ConfirmBox.Get().DeclineButton.gameObject != obj)
                    {
                        return false;
                    }
            }
            if (null == sl || sl.navigation.mode != Navigation.Mode.None)
            {
                if(Instance.LastInputType == InputType.Gamepad && null != ConfirmBox.ActiveInstance &&
                    ConfirmBox.ActiveInstance.gameObject.GetActive() && null != ConfirmBox.ActiveInstance.AcceptButton &&
                    null != ConfirmBox.ActiveInstance.DeclineButton &&
                    (ConfirmBox.ActiveInstance.AcceptButton.gameObject == obj || ConfirmBox.ActiveInstance.DeclineButton.gameObject == obj))
                    {
                        return false;
                    }
            }
            if (null != sl && sl.interactable == false)
            {
                return false;
            }

            SelectionButton selBut = obj.GetComponent<SelectionButton>();
            if (null != selBut && null != selBut.Parent)
            {
                SelectionElement selEle = selBut.Parent.GetComponent<SelectionElement>();
                if (null != selEle && selEle.Index != 0)
                {
                    return false;
                }
            }

            InputField ip = obj.GetComponent<InputField>();
            if (null != CanvasController.Instance && null != CanvasController.Instance.ConfirmBox && CanvasController.Instance.ConfirmBox.gameObject.GetActive() == true)
            {
                // The ancestor walk starts at the parent, so the confirm box object itself does
                // not count as being inside the box.
                Transform tr = obj.transform.parent;
                bool wasParent = false;
                while (tr != null)
                {
                    if (tr.gameObject == CanvasController.Instance.ConfirmBox.gameObject)
                    {
                        wasParent = true;
                        break;
                    }
                    tr = tr.parent;
                }
                if (wasParent == false)
                {
                    return false;
                }
            }
            else if (null == ip)
            {
                if (null != GameBaseController.Instance && GameBaseController.Instance.Paused)
                {
                    Transform tr = obj.transform.parent;
                    bool wasParent = false;
                    while (tr != null)
                    {
                        if (tr.name == "InGameMenu")
                        {
                            wasParent = true;
                            break;
                        }
                        tr = tr.parent;
                    }
                    if (wasParent == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Keyboard is set explicitly to 1, so the later members follow as Gamepad = 2, Mouse = 3 and
    /// Touch = 4.
    /// </summary>
    public enum InputType
    {
        None = 0,
        Keyboard = 1,
        Gamepad,
        Mouse,
        Touch
    }
    #endregion

    /// <summary>
    /// GamePadsEnabled gates gamepad submit and all axis reading. KeyboardNavigationEnabled gates
    /// the arrow keys, keyboard submit and F1. Tab and Escape are read whatever these flags say.
    /// Awake may clear both on mobile.
    /// </summary>
    public bool GamePadsEnabled = true;
    public bool KeyboardNavigationEnabled = true;

    /// <summary>
    /// Pairs a default sprite with an Android sprite. The class is serializable so the list below
    /// can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    public class IconForPlatform
    {
        public Sprite Default;
        public Sprite Android;
    }

    public List<IconForPlatform> IconForPlatformSetups = new List<IconForPlatform>();

    // Update is called once per frame
    private void LateUpdate()
    {
        // Cleared before the early returns, so WasSomeInput reports false on locked or splash
        // frames.
        WasJustSomeInput = false;

        // While the screen locker or the splash background is shown, nothing else runs. That
        // includes the axis reset, the navigation and the clearing of the one-frame flags.
        if (ScreenLocker.Instance.IsActive() == true)
        {
            return;
        }
        if(null != NewStartController.Instance && null != NewStartController.Instance.SplashScreenBackground && NewStartController.Instance.SplashScreenBackground.GetActive() == true)
        {
            return;
        }

        bool wasDigitalMove = false;
        float horizontal = 0.0f;
        float vertical = 0.0f;
        // Player 0 drives by default. Player 1 takes over only when player 0 has no joystick and
        // player 1 has one, so a single pad on player 1 still controls the menus.
        CurrentRewiredPlayer = RewiredPlayer0;
        if (null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount <= 0 &&
            null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0)
        {
            CurrentRewiredPlayer = RewiredPlayer1;
        }

        // With both pads connected, the screen decides who drives. On the selection screen, the
        // GENTELMAN states lock input to player 0 and the _2 states lock it to player 1. In local
        // multiplayer games, player 1 drives when it is that player's turn, and input is locked to
        // one pad only while the game is not paused, so either pad can drive the pause menu.
        bool isBoth = AreBothControllers();
        bool onlyCurrentPlayer = false;
        if (isBoth == true)
        {
            if (null != NewSelectionController.Instance)
            {
                switch (NewSelectionController.Instance.State)
                {
                    case NewSelectionController.SelectionState.GENTELMAN:
                    case NewSelectionController.SelectionState.INFO_GENTELMAN:
                        {
                            onlyCurrentPlayer = true;
                            break;
                        }
                    case NewSelectionController.SelectionState.GENTELMAN_2:
                    case NewSelectionController.SelectionState.INFO_GENTELMAN_2:
                        {
                            onlyCurrentPlayer = true;
                            CurrentRewiredPlayer = RewiredPlayer1;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else if (null != GameBaseController.Instance)
            {
                if (GameBaseController.Instance.GetCurrentPlayerIndex() == 1 && GameSettings.Instance.GameType == GameSettings.EGameType.LOCAL_MULTIPLAYER)
                {
                    CurrentRewiredPlayer = RewiredPlayer1;
                }
                if (GameBaseController.Instance.Paused == false)
                {
                    onlyCurrentPlayer = true;
                }
            }
        }

        // Submit is read once here, before any click this frame, so every later branch reacts to
        // the same reading.
        bool submit = IsSubmit(onlyCurrentPlayer);

        GameObject sel = null;
        Selectable selactive = null;
        // A selection that CanObjectBeSelected rejects is dropped, unless it is a focused input
        // field. sel then stays null, and a direction press falls through to the fallback search
        // over all selectables. An allowed selection is captured along with its Selectable, and
        // the no-selection counter restarts.
        if ((GamePadsEnabled || KeyboardNavigationEnabled) &&
            EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null)
        {
            if (IsCurrentSelectionAnActiveInputField() == false && CanObjectBeSelected(EventSystem.current.currentSelectedGameObject) == false)
            {
                Selectable currentpressedselectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
                if (null != currentpressedselectable)
                {
                    OnDeselect(currentpressedselectable);
                }
                EventSystem.current.SetSelectedGameObject(null);
            }
            else
            {
                sel = EventSystem.current.currentSelectedGameObject;
                if (null != sel)
                {
                    selactive = sel.GetComponent<Selectable>();
                }
                NoSelectionTicks = 0;
            }
            if (null != sel)
            {
                CloudButton suppbut = sel.GetComponent<CloudButton>();
                if (null != suppbut)
                {
                    LastSelectedCloudButton = suppbut;
                }
            }
        }
        else
        {
            NoSelectionTicks++;
        }

        // Without a locked player, both pads' sticks and D-pads are added up and then clamped. For
        // example, pad 0's stick at 0.95 right plus pad 1's D-pad left gives -0.05, so no
        // direction. D-pad Left beats Right and Up beats Down on the same pad because of the
        // else-if chains.
        VerticalScroll = 0.0f;
        HorizontalScroll = 0.0f;
        if (GamePadsEnabled == true)
        {
            if (onlyCurrentPlayer == false)
            {
                if (null != RewiredPlayer0)
                {
                    horizontal = RewiredPlayer0.GetAxis("Horizontal");
                    vertical = RewiredPlayer0.GetAxis("Vertical");
                    VerticalScroll = RewiredPlayer0.GetAxis("VerticalScroll");
                    HorizontalScroll = RewiredPlayer0.GetAxis("HorizontalScroll");
                    if (RewiredPlayer0.GetButton("DPadLeft"))
                    {
                        horizontal -= 1.0f;
                    }
                    else if (RewiredPlayer0.GetButton("DPadRight"))
                    {
                        horizontal += 1.0f;
                    }
                    if (RewiredPlayer0.GetButton("DPadUp"))
                    {
                        vertical += 1.0f;
                    }
                    else if (RewiredPlayer0.GetButton("DPadDown"))
                    {
                        vertical -= 1.0f;
                    }
                }
                if (null != RewiredPlayer1)
                {
                    horizontal += RewiredPlayer1.GetAxis("Horizontal");
                    vertical += RewiredPlayer1.GetAxis("Vertical");
                    VerticalScroll += RewiredPlayer1.GetAxis("VerticalScroll");
                    HorizontalScroll += RewiredPlayer1.GetAxis("HorizontalScroll");
                    if (RewiredPlayer1.GetButton("DPadLeft"))
                    {
                        horizontal -= 1.0f;
                    }
                    else if (RewiredPlayer1.GetButton("DPadRight"))
                    {
                        horizontal += 1.0f;
                    }
                    if (RewiredPlayer1.GetButton("DPadUp"))
                    {
                        vertical += 1.0f;
                    }
                    else if (RewiredPlayer1.GetButton("DPadDown"))
                    {
                        vertical -= 1.0f;
                    }
                }
            }
            else
            {
                if (null != CurrentRewiredPlayer)
                {
                    horizontal = CurrentRewiredPlayer.GetAxis("Horizontal");
                    vertical = CurrentRewiredPlayer.GetAxis("Vertical");
                    VerticalScroll = CurrentRewiredPlayer.GetAxis("VerticalScroll");
                    HorizontalScroll = CurrentRewiredPlayer.GetAxis("HorizontalScroll");
                    if (CurrentRewiredPlayer.GetButton("DPadLeft"))
                    {
                        horizontal -= 1.0f;
                    }
                    else if (CurrentRewiredPlayer.GetButton("DPadRight"))
                    {
                        horizontal += 1.0f;
                    }
                    if (CurrentRewiredPlayer.GetButton("DPadUp"))
                    {
                        vertical += 1.0f;
                    }
                    else if (CurrentRewiredPlayer.GetButton("DPadDown"))
                    {
                        vertical -= 1.0f;
                    }
                }
            }
            // Clamping caps a stick and D-pad pushed the same way: -0.3 plus -1.0 gives -1.3,
            // which becomes -1.
            horizontal = Mathf.Clamp(horizontal, -1.0f, 1.0f);
            vertical = Mathf.Clamp(vertical, -1.0f, 1.0f);
            VerticalScroll = Mathf.Clamp(VerticalScroll, -1.0f, 1.0f);
            HorizontalScroll = Mathf.Clamp(HorizontalScroll, -1.0f, 1.0f);

            // The Y button flips a visible don't-show-again toggle on the active confirm box. The
            // screen shortcuts below run only when no confirm box is active.
            if (null != ConfirmBox.ActiveInstance && IsYButton() == true && null != ConfirmBox.ActiveInstance.DontShowAgainToggle && ConfirmBox.ActiveInstance.DontShowAgainToggle.gameObject.GetActive() == true)
            {
                ConfirmBox.ActiveInstance.DontShowAgainToggle.isOn = !ConfirmBox.ActiveInstance.DontShowAgainToggle.isOn;
            }
            else if (null == ConfirmBox.ActiveInstance)
            {
                // Selection-wheel screen. Shortcuts apply only while the wheel is idle: no info
                // slide, no approved choice, no movement.
                if (null != SelectionWheeler.Instance && null != SelectionFrame.Instance && null != SelectionWheeler.Instance && SelectionWheeler.Instance.IsInfoSliding() == false)
                {
                    if (null != CurrentRewiredPlayer && SelectionWheeler.Instance.IsSelectionApproved() == false && SelectionWheeler.Instance.IsDuringMovement() == false && SelectionWheeler.Instance.IsInfoSliding() == false)
                    {
                        // Submit on the wheel's selected button presses the controller's right
                        // button and leaves LateUpdate at once. That return also skips the
                        // navigation and the end-of-frame flag resets for this frame.
                        if (submit == true &&
                            (NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN_2 ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN_2 ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.SCENE))
                        {
                            if (null != SelectionWheeler.Instance.GetSelected() && null != SelectionWheeler.Instance.GetSelected().SelectionButton &&
                                SelectionWheeler.Instance.GetSelected().SelectionButton.interactable == true && null != sel &&
                                sel == SelectionWheeler.Instance.GetSelected().SelectionButton.gameObject &&
                                null != NewSelectionController.Instance.GetButtonRight() && NewSelectionController.Instance.GetButtonRight().CanOnClick == true && NewSelectionController.Instance.GetButtonRight().interactable == true)
                            {
                                NewSelectionController.Instance.GetButtonRight().onClick.Invoke();
                                return;
                            }
                        }
                        else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Info")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Info")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Info"))))
                        {
                            // Info opens the frame's info button when it is interactable. It falls
                            // back to the element's own OnClick only when the frame has no info
                            // button at all.
                            if (null != SelectionWheeler.Instance.GetSelected() && null != SelectionWheeler.Instance.GetSelected().SelectionButton && SelectionWheeler.Instance.GetSelected().SelectionButton.interactable == true)
                            {
                                if (null != SelectionFrame.Instance && null != SelectionFrame.Instance.InfoButton)
                                {
                                    if (SelectionFrame.Instance.InfoButton.interactable == true)
                                    {
                                        SelectionFrame.Instance.InfoButton.onClick.Invoke();
                                    }
                                }
                                else
                                {
                                    SelectionWheeler.Instance.GetSelected().OnClick();
                                }
                            }
                        }
                        else if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.INFO_GENTELMAN_2)
                        {
                            if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Next")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Next")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Next"))))
                            {
                                // Finds the tab whose exact runtime type is GenericButton and
                                // which is selected, then targets the next one, wrapping at the
                                // end. With 3 tabs and index 2 selected, 3 wraps to 0. If no tab
                                // qualifies, the value stays -1 and nothing is clicked.
                                int nextTab = -1;
                                for (int i = 0; i < NewSelectionController.Instance.Info.TabButtons.Count; i++)
                                {
                                    System.Type sttype = NewSelectionController.Instance.Info.TabButtons[i].GetType();
                                    if (sttype == typeof(GenericButton) && ((GenericButton)NewSelectionController.Instance.Info.TabButtons[i]).IsSelected == true)
                                    {
                                        nextTab = i + 1;
                                        if (nextTab >= NewSelectionController.Instance.Info.TabButtons.Count)
                                        {
                                            nextTab = 0;
                                        }
                                    }
                                }
                                if (nextTab != -1)
                                {
                                    NewSelectionController.Instance.Info.TabButtons[nextTab].onClick.Invoke();
                                }
                            }
                            else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Previous")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Previous")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Previous"))))
                            {
                                // Previous wraps the other way: with tab 0 selected, -1 becomes
                                // Count - 1.
                                int previousTab = -1;
                                for (int i = 0; i < NewSelectionController.Instance.Info.TabButtons.Count; i++)
                                {
                                    System.Type sttype = NewSelectionController.Instance.Info.TabButtons[i].GetType();
                                    if (sttype == typeof(GenericButton) && ((GenericButton)NewSelectionController.Instance.Info.TabButtons[i]).IsSelected == true)
                                    {
                                        previousTab = i - 1;
                                        if (previousTab < 0)
                                        {
                                            previousTab = NewSelectionController.Instance.Info.TabButtons.Count - 1;
                                        }
                                    }
                                }
                                if (previousTab != -1)
                                {
                                    NewSelectionController.Instance.Info.TabButtons[previousTab].onClick.Invoke();
                                }
                            }
                            else if (VerticalScroll != 0.0f && NewSelectionController.Instance.Info.InfoScrollRect.isActiveAndEnabled == true)
                            {
                                NewSelectionController.Instance.Info.InfoScrollRect.velocity = new Vector2(0.0f, -VerticalScroll * 400.0f);
                            }
                        }
                        else if (NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN ||
                            NewSelectionController.Instance.State == NewSelectionController.SelectionState.GENTELMAN_2)
                        {
                            // The triggers switch the source list. LeftTrigger works only while
                            // OnlyMods is true and RightTrigger only while it is false, each on
                            // its own source button when that button is usable.
                            if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("LeftTrigger")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("LeftTrigger")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("LeftTrigger"))))
                            {
                                if (SelectionWheeler.Instance.OnlyMods == true && SelectionWheeler.Instance.GentelmanSourceButtons[0].isActiveAndEnabled == true && SelectionWheeler.Instance.GentelmanSourceButtons[0].interactable == true)
                                {
                                    SelectionWheeler.Instance.GentelmanSourceButtons[0].onClick.Invoke();
                                }
                            }
                            else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("RightTrigger")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("RightTrigger")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("RightTrigger"))))
                            {
                                if (SelectionWheeler.Instance.OnlyMods == false && SelectionWheeler.Instance.GentelmanSourceButtons[1].isActiveAndEnabled == true && SelectionWheeler.Instance.GentelmanSourceButtons[1].interactable == true)
                                {
                                    SelectionWheeler.Instance.GentelmanSourceButtons[1].onClick.Invoke();
                                }
                            }
                        }
                        else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Next")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Next")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Next"))))
                        {
                            if (SelectionFrame.Instance.RightButton.interactable == true)
                            {
                                SelectionFrame.Instance.RightButton.onClick.Invoke();
                            }
                        }
                        else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Previous")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Previous")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Previous"))))
                        {
                            if (SelectionFrame.Instance.LeftButton.interactable == true)
                            {
                                SelectionFrame.Instance.LeftButton.onClick.Invoke();
                            }
                        }
                    }
                }
                else if (null != WorkshopSelectionWheeler.Instance && null != WorkshopSelectionFrame.Instance && null != WorkshopSelectionWheeler.Instance && WorkshopSelectionWheeler.Instance.IsInfoSliding() == false)
                {
                    if (null != CurrentRewiredPlayer && WorkshopSelectionWheeler.Instance.IsSelectionApproved() == false && WorkshopSelectionWheeler.Instance.IsDuringMovement() == false && WorkshopSelectionWheeler.Instance.IsInfoSliding() == false)
                    {
                        if (submit == true &&
                            (WorkshopSelectionController.Instance.State == WorkshopSelectionController.SelectionState.GENTELMAN ||
                            WorkshopSelectionController.Instance.State == WorkshopSelectionController.SelectionState.INFO_GENTELMAN))
                        {
                            if (null != WorkshopSelectionWheeler.Instance.GetSelected() && null != WorkshopSelectionWheeler.Instance.GetSelected().WorkshopSelectionButton &&
                                WorkshopSelectionWheeler.Instance.GetSelected().WorkshopSelectionButton.interactable == true && null != sel &&
                                sel == WorkshopSelectionWheeler.Instance.GetSelected().WorkshopSelectionButton.gameObject &&
                                null != WorkshopSelectionController.Instance.GetButtonRight() && WorkshopSelectionController.Instance.GetButtonRight().CanOnClick == true && WorkshopSelectionController.Instance.GetButtonRight().interactable == true)
                            {
                                WorkshopSelectionController.Instance.GetButtonRight().onClick.Invoke();
                            }
                        }
                        else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Info")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Info")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Info"))))
                        {
                            if (null != WorkshopSelectionWheeler.Instance.GetSelected() && null != WorkshopSelectionWheeler.Instance.GetSelected().WorkshopSelectionButton && WorkshopSelectionWheeler.Instance.GetSelected().WorkshopSelectionButton.interactable == true)
                            {
                                WorkshopSelectionWheeler.Instance.GetSelected().OnClick();
                            }
                        }
                    }
                }
                else if (null != SingleModeInfoController.Instance && SingleModeInfoController.Instance.IsDuringMovement() == false)
                {
                    if (IsResetCareer() == true && null != SingleModeInfoController.Instance.ButtonCenter && SingleModeInfoController.Instance.ButtonCenter.interactable == true)
                    {
                        SingleModeInfoController.Instance.ButtonCenter.onClick.Invoke();
                    }
                    else if (SingleModeInfoController.Instance.GetCurrentStageElementID() == -1 && null != SingleModeInfoController.Instance.GentelmanInfoTabsObject)
                    {
                        int add = 0;
                        if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Next")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Next")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Next"))))
                        {
                            add++;
                        }
                        else if (((onlyCurrentPlayer == false) && ((RewiredPlayer0 != null && RewiredPlayer0.GetButtonDown("Previous")) ||
                            (RewiredPlayer1 != null && RewiredPlayer1.GetButtonDown("Previous")))) ||
                            ((onlyCurrentPlayer == true) && (CurrentRewiredPlayer.GetButtonDown("Previous"))))
                        {
                            add--;
                        }
                        if (add != 0)
                        {
                            // Starts from the current info button's position among the active
                            // child buttons, or from 0 if it is not among them, and wraps. With 4
                            // buttons and the current one at 0, Previous gives -1, which wraps to
                            // 3.
                            int index = 0;
                            Button[] buts = SingleModeInfoController.Instance.GentelmanInfoTabsObject.GetComponentsInChildren<Button>();
                            if (null != buts)
                            {
                                for (int i = 0; i < buts.Length; i++)
                                {
                                    if (buts[i] == SingleModeInfoController.Instance.CurrentSelectedInfoButton)
                                    {
                                        index = i;
                                        break;
                                    }
                                }
                                index += add;
                                if (index < 0)
                                {
                                    index = buts.Length - 1;
                                }
                                else if (index >= buts.Length)
                                {
                                    index = 0;
                                }
                                buts[index].onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }

        // Held directions combine arrow keys, when keyboard navigation is on, with axes beyond
        // DeadZone. When gamepads are disabled, horizontal and vertical stay 0, so only keys
        // count.
        bool wasLeft = (KeyboardNavigationEnabled && Input.GetKey(KeyCode.LeftArrow)) || horizontal < -DeadZone;
        bool wasRight = (KeyboardNavigationEnabled && Input.GetKey(KeyCode.RightArrow)) || horizontal > DeadZone;
        bool wasUp = (KeyboardNavigationEnabled && Input.GetKey(KeyCode.UpArrow)) || vertical > DeadZone;
        bool wasDown = (KeyboardNavigationEnabled && Input.GetKey(KeyCode.DownArrow)) || vertical < -DeadZone;
        bool wasLeftDown = wasLeft && !WasLeft;
        bool wasRightDown = wasRight && !WasRight;
        bool wasUpDown = wasUp && !WasUp;
        bool wasDownDown = wasDown && !WasDown;

        // The real held state is stored before the CloudButton override below, so next frame's
        // edge detection is not affected by that override.
        WasLeft = wasLeft;
        WasRight = wasRight;
        WasUp = wasUp;
        WasDown = wasDown;

        // On a CloudButton (exact type) the held left and right flags are dropped, so only up and
        // down navigate from it. The press edges wasLeftDown and wasRightDown are kept.
        if (null != selactive && selactive.GetType() == typeof(CloudButton))
        {
            wasLeft = false;
            wasRight = false;
        }

        // A direction is stored only when it passes the dead zone. For example, horizontal -0.95
        // is kept, while 0.5 becomes 0.
        if (Mathf.Abs(horizontal) > DeadZone)
        {
            LastHorizontal = horizontal;
        }
        else
        {
            LastHorizontal = 0.0f;
        }

        if (Mathf.Abs(vertical) > DeadZone)
        {
            LastVertical = vertical;
        }
        else
        {
            LastVertical = 0.0f;
        }

        // Snapshot of the navigation state taken before this frame can change it.
        LastDigitalNavigationActive = DigitalNavigationActive;

        // Earlier branches win: a mouse click during a gamepad press records Mouse. The gamepad
        // branches count held buttons for LastInputType but set WasJustSomeInput only on a press
        // frame.
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) || Input.mouseScrollDelta!=Vector2.zero)
        {
            LastInputType = InputType.Mouse;
            WasJustSomeInput = true;
        }
        else if(Input.touchCount>0)
        {
            LastInputType = InputType.Touch;
            WasJustSomeInput = true;
        }
        else if (onlyCurrentPlayer == true && null != CurrentRewiredPlayer && CurrentRewiredPlayer.controllers.joystickCount > 0 &&
            (CurrentRewiredPlayer.GetAnyButton() == true || CurrentRewiredPlayer.GetAnyNegativeButton() == true ||
            CurrentRewiredPlayer.GetAnyButtonDown() == true || CurrentRewiredPlayer.GetAnyNegativeButtonDown() == true))
        {
            LastInputType = InputType.Gamepad;
            if(CurrentRewiredPlayer.GetAnyButtonDown() == true || CurrentRewiredPlayer.GetAnyNegativeButtonDown() == true)
            {
                WasJustSomeInput = true;
            }
        }
        else if (onlyCurrentPlayer == false && null != RewiredPlayer0 && RewiredPlayer0.controllers.joystickCount > 0 &&
            (RewiredPlayer0.GetAnyButton() == true || RewiredPlayer0.GetAnyNegativeButton() == true ||
            RewiredPlayer0.GetAnyButtonDown() == true || RewiredPlayer0.GetAnyNegativeButtonDown() == true))
        {
            LastInputType = InputType.Gamepad;
            if (RewiredPlayer0.GetAnyButtonDown() == true || RewiredPlayer0.GetAnyNegativeButtonDown() == true)
            {
                WasJustSomeInput = true;
            }
        }
        else if (onlyCurrentPlayer == false && null != RewiredPlayer1 && RewiredPlayer1.controllers.joystickCount > 0 &&
            (RewiredPlayer1.GetAnyButton() == true || RewiredPlayer1.GetAnyNegativeButton() == true ||
            RewiredPlayer1.GetAnyButtonDown() == true || RewiredPlayer1.GetAnyNegativeButtonDown() == true))
        {
            LastInputType = InputType.Gamepad;
            if (RewiredPlayer1.GetAnyButtonDown() == true || RewiredPlayer1.GetAnyNegativeButtonDown() == true)
            {
                WasJustSomeInput = true;
            }
        }
        else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow) ||
            Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.Return))
        {
            LastInputType = InputType.Keyboard;
            WasJustSomeInput = true;
        }
        else
        {
            // Plain mouse movement since the end of the previous LateUpdate marks Mouse but does
            // not count as new input for WasSomeInput.
            if (Input.mousePresent && WasSomeMouseMove() == true)
            {
                LastInputType = InputType.Mouse;
            }
        }

        // While voice audio is playing in a scene, a submit or cancel press does nothing here: no
        // click and no navigation this frame.
        if ((submit || IsCancel()) && (null != SceneController.Instance && null != VOPlayer.Instance && VOPlayer.Instance.IsAudioPlaying() == true))
        {

        }
        else if (KeyboardNavigationEnabled && Input.GetKey(KeyCode.F1) &&
            null != NewSelectionController.Instance && null != SelectionWheeler.Instance && null != SelectionWheeler.Instance.GetSelected() && null != SelectionWheeler.Instance.GetSelected().SelectionButton)
        {
            if (SelectionWheeler.Instance.GetSelected().SelectionButton.interactable == true && SelectionWheeler.Instance.IsDuringMovement()==false && SelectionWheeler.Instance.IsInfoSliding()==false)
            {
                SelectionElement selectedElement = SelectionWheeler.Instance.GetSelected();
                OnSelect(selectedElement.SelectionButton);
                selactive = selectedElement.SelectionButton;
                DigitalNavigationActive = true;
                wasDigitalMove = true;
                LastSelectedObject = sel;
                selectedElement.OnClick();
                WasOnClickBySubmit = true;
            }
        }
        else if (submit == true && null != selactive && selactive.gameObject.GetActive() == true && selactive.interactable == true)
        {
            MainMenuButton butm = selactive.GetComponent<MainMenuButton>();
            SelectionBottomButton butsel = selactive.GetComponent<SelectionBottomButton>();
            SimpleButton butsim = selactive.GetComponent<SimpleButton>();
            // Proceeds to click when each of the three special button types either is absent or
            // allows a click.
            if ((null == butm || butm.CanOnClick == true) && (null == butsel || butsel.CanOnClick == true) && (null == butsim || butsim.CanOnClick == true))
            {
                if (null != butm && butm.interactable == true)
                {
                    butm.OnClick();
                    WasOnClickBySubmit = true;
                }
                else if (null != butsel && butsel.interactable == true)
                {
                    butsel.OnClick();
                    WasOnClickBySubmit = true;
                }
                else if (null != butsim && butsim.interactable == true)
                {
                    butsim.OnClick();
                    WasOnClickBySubmit = true;
                }
                else
                {
                    Button but = selactive.GetComponent<Button>();
                    if (null != but && but.interactable == true)
                    {
                        but.onClick.Invoke();
                        WasOnClickBySubmit = true;
                    }
                }

                // When the selection is a Slider under a MainMenuSlider, focus moves after the
                // click to that slider's menu button.
                Slider sldmm = sel.GetComponent<Slider>();
                if (null != sldmm && null != sldmm.transform.parent)
                {
                    MainMenuSlider mmsl = sldmm.transform.parent.GetComponent<MainMenuSlider>();
                    if (null != mmsl && null != mmsl.Button)
                    {
                        OnSelect(mmsl.Button);
                        selactive = mmsl.Button;
                        DigitalNavigationActive = true;
                        wasDigitalMove = true;
                        LastSelectedObject = sel;
                    }
                }
            }
        }
        else if (null != ConfirmBox.ActiveInstance && submit == true && ConfirmBox.ActiveInstance.DeclineIsMainButton == true && null != ConfirmBox.ActiveInstance.DeclineButton && ConfirmBox.ActiveInstance.gameObject.GetActive() == true && ConfirmBox.ActiveInstance.DeclineButton.interactable == true && ConfirmBox.ActiveInstance.DeclineButton.interactable == true)
        {
            ConfirmBox.ActiveInstance.DeclineButton.onClick.Invoke();
        }
        else if (null != ConfirmBox.ActiveInstance && submit == true && ConfirmBox.ActiveInstance.DeclineIsMainButton == false && null != ConfirmBox.ActiveInstance.AcceptButton && ConfirmBox.ActiveInstance.gameObject.GetActive() == true && ConfirmBox.ActiveInstance.AcceptButton.interactable == true && ConfirmBox.ActiveInstance.AcceptButton.interactable == true)
        {
            ConfirmBox.ActiveInstance.AcceptButton.onClick.Invoke();
        }
        else if (null != ConfirmBox.ActiveInstance && submit == true && null != ConfirmBox.ActiveInstance.AcceptButton && ConfirmBox.ActiveInstance.gameObject.GetActive() == false && ConfirmBox.ActiveInstance.DeclineButton != null && ConfirmBox.ActiveInstance.DeclineButton.gameObject.GetActive() == true && ConfirmBox.ActiveInstance.DeclineButton.interactable == true && ConfirmBox.ActiveInstance.DeclineButton.interactable == true)
        {
            ConfirmBox.ActiveInstance.DeclineButton.onClick.Invoke();
            SetWasSubmit();
        }
        else if (null == ConfirmBox.ActiveInstance && submit == true && null != SingleModeFinishedController.Instance && null != SingleModeFinishedController.Instance.AcceptButton && SingleModeFinishedController.Instance.AcceptButton.CanOnClick == true & SingleModeFinishedController.Instance.AcceptButton.interactable == true)
        {
            if (null == SingleModeFinishedController.Instance.MyCreditsScreen || SingleModeFinishedController.Instance.MyCreditsScreen.gameObject.GetActive() == false)
            {
                SingleModeFinishedController.Instance.AcceptButton.onClick.Invoke();
            }
        }
        else if (null == ConfirmBox.ActiveInstance && IsYButton() == true && null != SingleModeFinishedController.Instance && null != SingleModeFinishedController.Instance.RetryButton && SingleModeFinishedController.Instance.RetryButton.CanOnClick == true & SingleModeFinishedController.Instance.RetryButton.interactable == true)
        {
            if (null == SingleModeFinishedController.Instance.MyCreditsScreen || SingleModeFinishedController.Instance.MyCreditsScreen.gameObject.GetActive() == false)
            {
                SingleModeFinishedController.Instance.RetryButton.onClick.Invoke();
            }
        }
        else if (null == ConfirmBox.ActiveInstance && submit == true && null != SingleModeInfoController.Instance && SingleModeInfoController.Instance.IsDuringMovement()==false && null != SingleModeInfoController.Instance.ButtonRight && SingleModeInfoController.Instance.ButtonRight.CanOnClick == true & SingleModeInfoController.Instance.ButtonRight.interactable == true)
        {
            SingleModeInfoController.Instance.ButtonRight.onClick.Invoke();
        }
        else if (null == ConfirmBox.ActiveInstance && (wasLeftDown || wasRightDown) && null != SingleModeInfoController.Instance && SingleModeInfoController.Instance.IsDuringMovement() == false)
        {
            int cur = SingleModeInfoController.Instance.GetCurrentStageElementID();
            // max ends at the last stage in the unbroken run of interactable stage buttons from
            // index 0. With 3 stages and only the first two interactable, max is 1. If none are
            // interactable, max stays -1.
            int max = -1;
            for (int i=0; i<SingleModeInfoController.Instance.StageElements.Count; i++)
            {
                if (SingleModeInfoController.Instance.StageElements[i].MyStageButton.interactable == false)
                {
                    break;
                }
                max = i;
            }
            if (wasLeftDown == true)
            {
                cur--;
            }
            else if (wasRightDown == true)
            {
                cur++;
            }
            
            // Wrapping with max 1: Left from the main stage (-1) gives -2, which becomes 1. Right
            // from 1 gives 2, which becomes -1, the main stage. With max -1, both directions land
            // back on the main stage.
            if (cur <= -2)
            {
                cur = max;
            }
            else if (cur > max)
            {
                cur = -1;
            }
            if (cur == -1)
            {
                SingleModeInfoController.Instance.MainStageButton.onClick.Invoke();
            }
            else if (cur >= 0)
            {
                SingleModeInfoController.Instance.StageElements[cur].MyStageButton.onClick.Invoke();
            }
        }
        else if (wasLeft || wasRight || wasUp || wasDown || ShouldSelectNext == true || Input.GetKeyDown(KeyCode.Tab))
        {
            bool tabEvent = false;
            if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Tab))
            {
                tabEvent = true;
                wasUp = true;
                wasDown = false;
            }
            else if (Input.GetKeyDown(KeyCode.Tab))
            {
                tabEvent = true;
                wasUp = false;
                wasDown = true;
            }
            else if (ShouldSelectNext == true)
            {
                wasDown = true;
            }
            
            // While typing, left and right are left to the text caret, and only up and down
            // navigate out. This return also skips the repeat timer and the clearing of WasEscape
            // and WasMenu.
            if (IsCurrentSelectionAnActiveInputField() == true)
            {
                if (wasUp == false && wasDown == false)
                {
                    WasSubmit = false;
                    return;
                }
            }

            // A step is taken only when the repeat timer is at zero; see the repeat fields for the
            // timing.
            if (InputRepeatTimer <= 0.0f)
            {
                Debug.Log(string.Format("Left :{0}, Right :{1}, Up :{2}, Down :{3}", wasLeft, wasRight, wasUp, wasDown));
                bool stop = false;
                bool changeBack = false;
                if (null != sel)
                {
                    // On the selection screen with no confirm box, the wheel takes part in
                    // navigation. Up from a bottom button returns focus to the wheel's selected
                    // element. Left or right alone on the index-0 element rotates the wheel by one
                    // step, if the screen is not in an info state and the wheel is idle.
                    if (null == ConfirmBox.ActiveInstance && null != NewSelectionController.Instance && null != SelectionWheeler.Instance)
                    {
                        bool changeAll = false;
                        SelectionBottomButton selbotbut = selactive.GetComponent<SelectionBottomButton>();
                        if (null != selbotbut && wasUp == true)
                        {
                            SelectionElement selel = SelectionWheeler.Instance.GetSelected();
                            if (null != selel && null != selel.SelectionButton)
                            {
                                sel = selel.SelectionButton.gameObject;
                                selel.SelectionButton.Select();
                                changeBack = true;
                                changeAll = true;
                            }
                        }
                        else if (wasRight || wasLeft)
                        {
                            if (wasUp == false && wasDown == false)
                            {
                                SelectionButton selbutton = sel.GetComponent<SelectionButton>();
                                if (null != selbutton && null != selbutton.Parent)
                                {
                                    SelectionElement selel = selbutton.Parent.GetComponent<SelectionElement>();
                                    if (null != selel && selel.Index == 0)
                                    {
                                        // changeBack is set even when the wheel is busy and does
                                        // not rotate. That skips the generic neighbour search, so
                                        // the selection stays where it is.
                                        changeBack = true;
                                        if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_GENTELMAN &&
                                        NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_GENTELMAN_2 &&
                                        NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_SCENE &&
                                        SelectionWheeler.Instance.IsInfoSliding() == false && SelectionWheeler.Instance.IsSelectionApproved() == false && SelectionWheeler.Instance.IsDuringMovement() == false)
                                        {
                                            if (wasRight)
                                            {
                                                SelectionWheeler.Instance.OnSelect(1);
                                            }
                                            else if (wasLeft)
                                            {
                                                SelectionWheeler.Instance.OnSelect(-1);
                                            }
                                            changeAll = true;
                                        }
                                    }
                                }
                            }
                        }

                        // After the wheel has moved, the new selection is read back from the
                        // EventSystem and recorded as a digital move.
                        if (changeAll == true)
                        {
                            OnDeselect(selactive);

                            if (null != EventSystem.current && null != EventSystem.current.currentSelectedGameObject)
                            {
                                sel = EventSystem.current.currentSelectedGameObject;
                            }
                            if (null != sel)
                            {
                                selactive = sel.GetComponent<Selectable>();
                            }

                            wasDigitalMove = true;
                            if (null != sel)
                            {
                                DigitalNavigationActive = true;
                                LastSelectedObject = sel;
                            }
                        }
                    }
                    if (changeBack == false)
                    {
                        Selectable s = sel.GetComponent<Selectable>();
                        if (null != s)
                        {
                            Selectable target = null;
                            // A slider is controlled either directly or, when the selected object
                            // is a MainMenuSlider's button, through that menu's slider. Only
                            // horizontal LeftToRight sliders take left and right.
                            Slider slider = sel.GetComponent<Slider>();
                            bool sliderFromMenu = false;
                            if (null == slider && null != s.transform.parent)
                            {
                                MainMenuSlider sl = s.transform.parent.GetComponent<MainMenuSlider>();
                                if (null != sl && sl.Button.gameObject == s.gameObject)
                                {
                                    slider = sl.Slider;
                                    sliderFromMenu = true;
                                }
                            }

                            if (wasUp == false && wasDown == false && null != slider && slider.direction == Slider.Direction.LeftToRight)
                            {
                                if (wasLeft && wasRight == false)
                                {
                                    if (slider.value > 0.0f || sliderFromMenu == true)
                                    {
                                        // Steps by 0.1 and rounds to tenths. For example, 0.37
                                        // minus 0.1 gives 0.27, which rounds to 0.3, and 0.37 plus
                                        // 0.1 gives 0.47, which rounds to 0.5. A plain slider at
                                        // its end passes the press on to its neighbour, while a
                                        // menu slider always consumes the press.
                                        slider.value = Mathf.Clamp((Mathf.Round((slider.value - 0.1f) * 10.0f) / 10.0f), 0.0f, 1.0f);
                                    }
                                    else
                                    {
                                        target = s.FindSelectableOnLeft();
                                    }
                                }
                                else if (wasRight && wasLeft == false)
                                {
                                    if (slider.value < 1.0f || sliderFromMenu == true)
                                    {
                                        slider.value = Mathf.Clamp((Mathf.Round((slider.value + 0.1f) * 10.0f) / 10.0f), 0.0f, 1.0f);
                                    }
                                    else
                                    {
                                        target = s.FindSelectableOnRight();
                                    }
                                }
                                // When the slider consumed the press (target still null), stop keeps
                                // the current selection. Without it, sel would be cleared and the
                                // fallback search would jump elsewhere.
                                if (null == target)
                                {
                                    stop = true;
                                }
                            }
                            else
                            {
                                // Walks along neighbours in the pressed direction, skipping ones
                                // that CanObjectBeSelected rejects. It stops after 100 steps, when
                                // there is no neighbour, or when a neighbour points back to
                                // itself. When left and right are both held, neither applies. On a
                                // diagonal the vertical lookup runs last and wins.
                                Selectable sseek = s;
                                Selectable snew = null;
                                int infCheck = 100;
                                while (infCheck-- > 0)
                                {
                                    if (wasLeft && wasRight == false)
                                    {
                                        snew = sseek.FindSelectableOnLeft();
                                    }
                                    if (wasRight && wasLeft == false)
                                    {
                                        snew = sseek.FindSelectableOnRight();
                                    }
                                    if (wasUp && wasDown == false)
                                    {
                                        snew = sseek.FindSelectableOnUp();
                                    }
                                    if (wasDown && wasUp == false)
                                    {
                                        snew = sseek.FindSelectableOnDown();
                                    }
                                    if (null != snew && CanObjectBeSelected(snew.gameObject))
                                    {
                                        target = snew;
                                        break;
                                    }
                                    if (null != snew && sseek != snew)
                                    {
                                        sseek = snew;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            // With no target, sel is cleared so the fallback search below picks an
                            // object from the whole scene.
                            if (stop == false)
                            {
                                if (null != target)
                                {
                                    OnDeselect(selactive);
                                    sel = target.gameObject;
                                    OnSelect(target);
                                    wasDigitalMove = true;
                                }
                                else
                                {
                                    sel = null;
                                }
                            }
                        }
                    }
                }
                // Fallback when nothing is selected: it scans every selectable and skips
                // non-navigable, inactive or non-interactable ones, sliders, blocked buttons and
                // objects CanObjectBeSelected rejects. Left picks the largest x, Right the
                // smallest x, Up the lowest y and Down the highest y, so selection enters from the
                // opposite edge. On the selection screen left and right are swapped first, so Left
                // picks the leftmost.
                if (stop == false && changeBack == false)
                {
                    if (null == sel && Selectable.allSelectables.Count > 0 && null != Selectable.allSelectables[0])
                    {
                        Selectable fin = null;
                        if (null != NewSelectionController.Instance)
                        {
                            bool ch = wasRight;
                            wasRight = wasLeft;
                            wasLeft = ch;
                        }

                        for (int i = 0; i < Selectable.allSelectables.Count; i++)
                        {
                            Selectable selcur = Selectable.allSelectables[i];
                            if (null != selcur)
                            {
                                if (selcur.navigation.mode != Navigation.Mode.None && selcur.isActiveAndEnabled == true && selcur.interactable == true)
                                {
                                    Slider slider = selcur.GetComponent<Slider>();
                                    if (null != slider)
                                    {
                                        continue;
                                    }
                                    MainMenuButton butm = selcur.GetComponent<MainMenuButton>();
                                    if (null != butm && butm.CanOnClick == false)
                                    {
                                        continue;
                                    }
                                    SelectionBottomButton butsel = selcur.GetComponent<SelectionBottomButton>();
                                    if (null != butsel && butsel.CanOnClick == false)
                                    {
                                        continue;
                                    }
                                    if (CanObjectBeSelected(selcur.gameObject) == false)
                                    {
                                        continue;
                                    }
                                    if (null == fin)
                                    {
                                        fin = selcur;
                                    }
                                    else if (null != fin)
                                    {
                                        if (wasLeft == true)
                                        {
                                            Vector3 cur = selcur.transform.position;
                                            if (cur.x > fin.transform.position.x)
                                            {
                                                fin = selcur;
                                            }
                                        }
                                        else if (wasRight == true)
                                        {
                                            Vector3 cur = selcur.transform.position;
                                            if (cur.x < fin.transform.position.x)
                                            {
                                                fin = selcur;
                                            }
                                        }
                                        else if (wasUp == true)
                                        {
                                            Vector3 cur = selcur.transform.position;
                                            if (cur.y < fin.transform.position.y)
                                            {
                                                fin = selcur;
                                            }
                                        }
                                        else if (wasDown == true)
                                        {
                                            Vector3 cur = selcur.transform.position;
                                            if (cur.y > fin.transform.position.y)
                                            {
                                                fin = selcur;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (null != fin)
                        {
                            OnDeselect(selactive);
                            sel = fin.gameObject;
                            OnSelect(fin);
                            wasDigitalMove = true;
                        }
                    }

                    // Any selection reached this way marks digital navigation as active.
                    // ShouldSelectNext is cleared only once a move really happened, so a request
                    // with nothing to select is retried.
                    if (null != sel)
                    {
                        DigitalNavigationActive = true;
                        LastSelectedObject = sel;
                    }
                    if (wasDigitalMove == true && ShouldSelectNext == true)
                    {
                        ShouldSelectNext = false;
                    }
                }
            }
            // Only the threshold frame resets the timer and switches to the short interval.
            InputRepeatTimer += Time.unscaledDeltaTime;
            if (InputRepeatTimer > (WasFirstInput == true ? InputRepeatInterval : InputRepeatDelay))
            {
                InputRepeatTimer = 0.0f;
                WasFirstInput = true;
            }
        }
        else
        {
            // Releasing all directions rearms an immediate move and the long first delay.
            InputRepeatTimer = 0.0f;
            WasFirstInput = false;
        }
        if (DigitalNavigationActive == true)
        {
            // Movement is measured against LastMousePosition, which changes only on a jump over 2
            // pixels. Slow drift therefore adds up until it passes that distance.
            bool wasMouseMove = (Input.mousePosition - LastMousePosition).magnitude > 2.0f;
            if (wasMouseMove == true)
            {
                LastMousePosition = Input.mousePosition;
            }
            // The mouse takes over only when the selection differs from the object navigation last
            // chose. In that case a click, scroll or move turns digital navigation off.
            if (LastSelectedObject != sel)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) || Input.mouseScrollDelta != Vector2.zero || wasMouseMove == true)
                {
                    DigitalNavigationActive = false;
                    wasDigitalMove = true;
                }
            }
            // After a navigation change, the main-menu hands are hidden unless the new selection
            // is a main-menu or bottom button.
            if (wasDigitalMove == true && null != MainMenuHands.Instance && MainMenuHands.Instance.IsShowed == true && null != MainMenuHands.Instance.CurrentTargetObject)
            {
                if (null == sel || (null == sel.GetComponent<MainMenuButton>() && null == sel.GetComponent<SelectionBottomButton>()))
                {
                    MainMenuHands.Instance.Hide();
                }
            }
        }
        // The frame's flag is true only when digital navigation is on the index-0 selection button
        // outside the info states. During an info slide it is left as it was.
        if (null != SelectionFrame.Instance && null != NewSelectionController.Instance && null != SelectionWheeler.Instance)
        {
            if (null!=sel && DigitalNavigationActive == true)
            {
                SelectionButton selbutton = sel.GetComponent<SelectionButton>();
                if (null != selbutton && selbutton.Index == 0)
                {
                    if (NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_GENTELMAN &&
                        NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_GENTELMAN_2 &&
                        NewSelectionController.Instance.State != NewSelectionController.SelectionState.INFO_SCENE)
                    {
                        if (SelectionWheeler.Instance.IsInfoSliding() == false)
                        {
                            SelectionFrame.Instance.IsSelectedByInputController = true;
                        }
                    }
                    else
                    {
                        SelectionFrame.Instance.IsSelectedByInputController = false;
                    }
                }
                else
                {
                    SelectionFrame.Instance.IsSelectedByInputController = false;
                }
            }
            else
            {
                SelectionFrame.Instance.IsSelectedByInputController = false;
            }
        }
        // These one-frame flags are cleared only when LateUpdate reaches this point.
        WasEscape = false;
        WasSubmit = false;
        WasMenu = false;

        // Stored last, so that WasSomeMouseMove and WasSomeInput compare against the pointer
        // position at the end of the previous full LateUpdate.
        RealLastMousePosition = Input.mousePosition;
    }

    private Vector3 LastMousePosition = Vector3.zero;
    private Vector3 RealLastMousePosition = Vector3.zero;
    /// <summary>
    /// Any non-zero pointer change since the last stored position counts as a move, even a single
    /// pixel.
    /// </summary>
    public bool WasSomeMouseMove()
    {
        if ((Input.mousePosition - RealLastMousePosition).magnitude != 0.0f)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// True on pointer movement, or when this frame's LateUpdate saw a click, touch, key, or
    /// gamepad press.
    /// </summary>
    public bool WasSomeInput()
    {
        if ((Input.mousePosition - RealLastMousePosition).magnitude != 0.0f || WasJustSomeInput == true)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// When digital navigation is active and a click came from submit, new buttons on screen
    /// trigger a reselect. If the current selection is still active and interactable, nothing
    /// happens. Otherwise ShouldSelectNext makes the next LateUpdate navigate down, or fall back to
    /// the scene-wide search.
    /// </summary>
    public void OnNewButtonsShow()
    {
        if (DigitalNavigationActive == true)
        {
            if (KeyboardNavigationEnabled == true || GamePadsEnabled == true)
            {
                if (WasOnClickBySubmit == true && null != EventSystem.current)
                {
                    if (null != EventSystem.current.currentSelectedGameObject && EventSystem.current.currentSelectedGameObject.active == true)
                    {
                        Selectable selactive = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
                        if (null != selactive && selactive.interactable == true)
                        {
                            return;
                        }
                    }
                    ShouldSelectNext = true;
                }
            }
        }
    }

    /// <summary>
    /// Only main-menu buttons are reported, by their Index, to the vertical button panel. Other
    /// selectables need no deselect step.
    /// </summary>
    public void OnDeselect(Selectable sel)
    {
        if (null != sel)
        {
            MainMenuButton mm = sel.GetComponent<MainMenuButton>();
            if (null != mm && null != VerticalButtonPanel.Instance)
            {
                VerticalButtonPanel.Instance.OnDeselect(mm.Index);
            }
        }
    }

    /// <summary>
    /// Main-menu buttons are selected through the vertical button panel by Index, not through
    /// Select(). Every other selectable is selected directly, which updates the EventSystem
    /// selection.
    /// </summary>
    public void OnSelect(Selectable sel)
    {
        if (null != sel)
        {
            Debug.Log("OnSelect: "+sel);
            bool changed = false;
            MainMenuButton mm = sel.GetComponent<MainMenuButton>();
            if (null != mm && null != VerticalButtonPanel.Instance)
            {
                VerticalButtonPanel.Instance.OnSelect(mm.Index, false);
                changed = true;
            }
            if (changed == false)
            {
                sel.Select();
            }
        }
    }

    /// <summary>
    /// Read-only view of whether keyboard or gamepad currently owns the selection.
    /// </summary>
    public bool IsDigitalNavigationActive
    {
        get
        {
            return DigitalNavigationActive;
        }
    }
}
