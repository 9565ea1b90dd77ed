/*
 * Drives a panel that edits a private copy of a workshop mod's title, description, update notes,
 * visibility and preview image, then saves or submits it. Initialize copies the given mod into
 * ModData and fills the widgets. Listeners wired in Awake write each edit back into ModData and
 * call SetDirty, and CheckCanPublish then sets which of Cancel/Close, Save and Submit are shown or
 * usable. Save and submit both copy ModData into WorkshopEditorController.Instance.ModData and
 * call its PerformSaveMod. Submit goes through the publish confirm box and, after a successful
 * save, either opens the agreement box or calls PerformPublish. Preview textures live in
 * TextureCache objects and a generated sprite, and all of them are destroyed when the panel is
 * disabled.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Rewired;
using I2.Loc;
using System.Linq.Expressions;

/// <summary>
/// Awake stores the most recently awakened panel in the static Instance and ObjectInstance fields,
/// so only one panel is expected to exist at a time.
/// </summary>
public class SteamWorkshopSubmitPanel : MonoBehaviour
{
    public static SteamWorkshopSubmitPanel Instance;

    /// <summary>
    /// Set to true in OnEnable and false in OnDisable, so it tracks whether the panel is showing.
    /// </summary>
    [HideInInspector]
    public bool IsActive = false;

    public static GameObject ObjectInstance;

    public Text ContentIDText;
    public Text ItemTypeText;
    public Text ItemTagsText;

    public Dropdown ItemVisibilityDropDown;

    public InputField ItemTitleInputField;

    public EditBox ItemDescriptionEditBox;

    public EditBox ItemUpdateChangesEditBox;

    public SimpleButton SetPreviewImageButton;
    public SimpleButton DefaultPreviewImageButton;
    public SimpleButton RemovePreviewImageButton;
    public Image PreviewImage;
    public Sprite DefaultPreviewSprite;
    public Texture2D DefaultPreviewTexture;

    public MenuButton LegalAgreementButton;
    public MenuButton CancelButton;
    public MenuButton CloseButton;
    public MenuButton SaveButton;
    public MenuButton SubmitButton;

    /// <summary>
    /// Found in Awake and possibly null, which is why Reset and Initialize check it before changing
    /// the Submit label term.
    /// </summary>
    Localize SubmitButtonLocalize;

    /// <summary>
    /// A fresh object filled by Initialize, not the editor's own mod. It reaches the editor only
    /// through CopyTo in OnSaveClick and PrepareToSubmitAndPublish. The widget listeners
    /// dereference it without a null check.
    /// </summary>
    public WorkshopController.WorkshopMod ModData = null;

    /// <summary>
    /// Cleared in OnDisable.
    /// </summary>
    public bool PublishAfterCreateItem = false;
    /// <summary>
    /// Set to true in PrepareToSubmitAndPublish right after the agreement confirm box is shown for
    /// a mod that has no valid published ID.
    /// </summary>
    public bool PublishAfterAgreementClose = false;

    /// <summary>
    /// Holds a loaded texture, the sprite built on it and the file path it came from. Unload
    /// destroys both objects at once and clears the path, so the same cache object can be refilled.
    /// </summary>
    [Serializable]
    public class TextureCache
    {
        public Texture2D _Texture = null;
        public Sprite _Sprite = null;
        public string _Path = string.Empty;

        public void Unload()
        {
            _Path = string.Empty;
            if (_Sprite)
            {
                UnityEngine.Object.DestroyImmediate(_Sprite);
                _Sprite = null;
            }
            if (_Texture)
            {
                // The true argument lets DestroyImmediate remove the texture even if Unity treats
                // it as an asset.
                UnityEngine.Object.DestroyImmediate(_Texture, true);
                _Texture = null;
            }
        }
    }

    /// <summary>
    /// Current holds the texture shown in PreviewImage. New is a staging slot filled by
    /// SetNewPreviewImageFromPath and then moved into Current on success, which leaves New null.
    /// </summary>
    TextureCache CurrentPreviewTextureCache = null;
    TextureCache NewPreviewTextureCache = null;

    /// <summary>
    /// IsDirty means there are edits not yet saved. WasSomeChangesBeforeSubmit means there are
    /// edits not yet submitted, and it survives a save through ModData._IsSubmitDirty.
    /// </summary>
    bool IsDirty = false;
    public bool WasSomeChangesBeforeSubmit = false;
    /// <summary>
    /// Every call leaves both IsDirty and WasSomeChangesBeforeSubmit true and then refreshes the
    /// buttons.
    /// </summary>
    void SetDirty()
    {
        if (GameSettings.Instance.ShowWorkshopLogs)
        {
            UnityEngine.Debug.Log("SetDirty()");
        }
        if (!IsDirty)
        {
            if (GameSettings.Instance.ShowWorkshopLogs)
            {
                UnityEngine.Debug.Log("Submit - SetDirty");
            }

            IsDirty = true;
        }
        if(IsDirty)
        {
            WasSomeChangesBeforeSubmit = true;
        }
        CheckCanPublish();
    }

    /// <summary>
    /// By default only the unsaved flag is cleared, so a saved but unsubmitted change still allows
    /// Submit. Passing true also clears the pending-submit flag here and on the editor controller.
    /// </summary>
    public void ClearDirty(bool allDirts = false)
    {
        if (IsDirty)
        {
            if (GameSettings.Instance.ShowWorkshopLogs)
            {
                UnityEngine.Debug.Log("ClearDirty");
            }

            IsDirty = false;
        }
        if (allDirts)
        {
            WasSomeChangesBeforeSubmit = false;
            if (WorkshopEditorController.Instance)
            {
                WorkshopEditorController.Instance.WasSomeChangesBeforeSubmit = false;
            }
        }
        CheckCanPublish();
    }

    /// <summary>
    /// Generated by OnDefaultPreviewImageClick. Its runtime texture is destroyed together with it
    /// by RemoveDefaultCustomPreviewSprite.
    /// </summary>
    [HideInInspector]
    public Sprite DefaultCustomPreviewSprite = null;

    /// <summary>
    /// Dereferences WorkshopController.Instance and WorkshopEditorController.Instance, so both must
    /// already be set when this panel awakes.
    /// </summary>
    void Awake()
    {
        Instance = this;
        ObjectInstance = gameObject;

        this.ItemVisibilityDropDown.ClearOptions();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        // Options are added in enum order 0 to 2, so a dropdown index equals the int value of
        // EVisibility. Initialize and OnItemVisibilityDropDownValueChange both rely on this.
        for (int i = 0; i < 3; i++)
        {
            Dropdown.OptionData item = new Dropdown.OptionData();
            item.image = null;
            item.text = WorkshopController.WorkshopMod.GetVisibilityNameString((WorkshopController.WorkshopMod.EVisibility)i);
            list.Add(item);
        }

        // InputField raises onValueChange when text is assigned from code and the value changes,
        // so Reset and Initialize also pass through these listeners and SetDirty.
        ItemTitleInputField.onValueChange.AddListener((string value)=>
        {
            this.ModData._Title = value;
            SetDirty();
        });

        ItemDescriptionEditBox.MyInputField.onValueChange.AddListener((string value) =>
        {
            this.ModData._Description = value;
            SetDirty();
        });

        ItemUpdateChangesEditBox.MyInputField.onValueChange.AddListener((string value) =>
        {
            this.ModData._LastUpdateChanges = value;
            SetDirty();
        });

        

        this.ItemVisibilityDropDown.AddOptions(list);
        this.ItemVisibilityDropDown.onValueChanged.AddListener(new UnityAction<int>(this.OnItemVisibilityDropDownValueChange));





        SetPreviewImageButton.onClick.AddListener(new UnityAction(this.OnSetPreviewImageClick)); 
        DefaultPreviewImageButton.onClick.AddListener(()=> { this.OnDefaultPreviewImageClick(); });
        RemovePreviewImageButton.onClick.AddListener(new UnityAction(this.OnRemovePreviewImageClick));

        LegalAgreementButton.onClick.AddListener(WorkshopController.Instance.RedirectToAgreementPage);
        CancelButton.onClick.AddListener(()=> { gameObject.SetActive(false); });
        CloseButton.onClick.AddListener(() => { gameObject.SetActive(false); });
        SaveButton.onClick.AddListener(() => { OnSaveClick(); });
        // Submit uses OnPointerClickAction instead of onClick, so it goes through OnSubmitClick's
        // own interactable and confirm-box checks.
        SubmitButton.OnPointerClickAction = () => { OnSubmitClick(); };

        WorkshopEditorController.Instance.PublishConfirmBox.DeclineButton.onClick.AddListener(() => { WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(false); });
        // Accepting hides the box first, then runs the save-and-publish chain.
        WorkshopEditorController.Instance.PublishConfirmBox.AcceptButton.onClick.AddListener(() => { WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(false); PrepareToSubmitAndPublish(); });

        WorkshopEditorController.Instance.PreviewImageConfirmBox.DeclineButton.onClick.AddListener(() => { WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(false); });
        // Accepting the preview image warning box calls OnSetPreviewImageClick again.
        WorkshopEditorController.Instance.PreviewImageConfirmBox.AcceptButton.onClick.AddListener(() => { WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(false); OnSetPreviewImageClick(); });


        // The true argument lets GetComponentInChildren find the Localize component even on an
        // inactive child.
        SubmitButtonLocalize = SubmitButton.GetComponentInChildren<Localize>(true);
    }

    void Start()
    {
    }

    void OnEnable()
    {
        // Clears any current EventSystem selection when the panel opens.
        if (EventSystem.current && EventSystem.current.currentSelectedGameObject)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        IsActive = true;

        // The widgets are cleared on every enable. Initialize calls Reset again itself, so it can
        // run after the panel is enabled.
        Reset();
    }

    void OnDisable()
    {
        IsActive = false;

        UnloadTextureCache();

        // Only the texture caches and this flag are reset on disable. ModData stays until the next
        // Reset.
        PublishAfterCreateItem = false;
    }
    /// <summary>
    /// Clears the widgets and leaves the panel clean with Submit disabled: with neither flag set,
    /// CheckCanPublish turns Submit off.
    /// </summary>
    void Reset()
    {
        ContentIDText.text = string.Empty;
        ItemTypeText.text = string.Empty;
        ItemTagsText.text = string.Empty;

        ItemVisibilityDropDown.value = 0;

        ItemTitleInputField.text = string.Empty;

        ItemDescriptionEditBox.MyInputField.text = string.Empty;
        ItemUpdateChangesEditBox.MyInputField.text = string.Empty;

        PreviewImage.sprite = DefaultPreviewSprite;
        CancelButton.gameObject.SetActive(true);
        CloseButton.gameObject.SetActive(false);

        // Runs after the widgets are cleared, because clearing them fires the listeners, and those
        // write into ModData.
        ModData = null;

        if (SubmitButtonLocalize)
        {
            SubmitButtonLocalize.SetTerm("SteamWorkshop/SUBMIT_PANEL_SUBMIT");
            SubmitButtonLocalize.OnLocalize(true);
        }

        WasSomeChangesBeforeSubmit = false;

        ClearDirty();

        CheckCanPublish();
    }

    /// <summary>
    /// Both 0 and UInt64.MaxValue mean "not published", and the suffix is left off for them. For
    /// example, the ID 123 shows "&lt;name&gt; (Publish ID: 123)".
    /// </summary>
    public void SetNewPublishFileID(UInt64 newPublishFileID)
    {
        UnityEngine.Debug.Log("SetNewPublishFileID: " + newPublishFileID);
        if (ModData != null)
        {
            this.ModData._PublishedFileID = newPublishFileID;
            this.ContentIDText.text = ModData._NameID + (ModData._PublishedFileID <= 0 || ModData._PublishedFileID == UInt64.MaxValue ? string.Empty : " (Publish ID: " + ModData._PublishedFileID + ")");
        }
        else
        {
            UnityEngine.Debug.LogError("ModData == null");
        }
    }

    /// <summary>
    /// Rejects a null mod, null internal data or an empty ID by hiding the panel and logging.
    /// Otherwise it works on a copy, so edits reach the caller's mod only through save or submit.
    /// </summary>
    public void Initialize(WorkshopController.WorkshopMod fromModData)
    {
        Reset();

        if (fromModData != null && fromModData._InternalData != null && fromModData._InternalData.ID.Length > 0)
        {
            ModData = new WorkshopController.WorkshopMod();
            fromModData.CopyTo(ModData, false);

            SetNewPublishFileID(ModData._PublishedFileID);

            WorkshopController.TypesAndTags typesAndTags = new WorkshopController.TypesAndTags();
            typesAndTags.GatherFromMod(ModData);

            // Type and tag text is written only when at least one tag exists. Otherwise both stay
            // empty from Reset. Types ["A", "B"] become "A, B", and tags are flattened across
            // every key in dictionary order.
            if (typesAndTags.Tags.Count > 0)
            {
                string typeNames = string.Empty;
                foreach (string typeName in typesAndTags.Types)
                {
                    if (typeNames != string.Empty)
                    {
                        typeNames += ", ";
                    }
                    typeNames += typeName;
                }
                ItemTypeText.text = typeNames;
                {
                    string tagStr = string.Empty;
                    foreach (string tagKey in typesAndTags.Tags.Keys)
                    {
                        foreach (string tagName in typesAndTags.Tags[tagKey])
                        {
                            if (tagStr != string.Empty)
                            {
                                tagStr += ", ";
                            }
                            tagStr += tagName;
                        }
                    }

                    ItemTagsText.text = tagStr;
                }
            }            

            // The dropdown has only three options, so any larger stored value falls back to Public
            // before being shown.
            if ((int)ModData._Visibility > 2)
            {
                ModData._Visibility = WorkshopController.WorkshopMod.EVisibility.Public;
            }    
            
            // Assigning the value can fire OnItemVisibilityDropDownValueChange, which writes the
            // same value back and calls SetDirty. The ClearDirty call below undoes that.
            ItemVisibilityDropDown.value = (int)ModData._Visibility;
            
            ItemTitleInputField.text = ModData._Title;

            // An empty title falls back to the character's name, and an empty description falls
            // back to its bio below.
            if (ItemTitleInputField.text.Length <= 0)
            {
                ItemTitleInputField.text = ModData._CharacterData._Name;
            }

            // The text rect keeps its width and its height becomes 99999 before the text is
            // assigned. ForceUpdateCanvases below then applies the layout at once instead of at
            // the end of the frame.
            ItemDescriptionEditBox.MyInputField.textComponent.rectTransform.sizeDelta = 
                new Vector2(ItemDescriptionEditBox.MyInputField.textComponent.rectTransform.sizeDelta.x, 99999);
            ItemDescriptionEditBox.MyInputField.text = ModData._Description;

            if (ItemDescriptionEditBox.MyInputField.text.Length <= 0)
            {
                ItemDescriptionEditBox.MyInputField.text = ModData._CharacterData._Bio;
            }

            ItemUpdateChangesEditBox.MyInputField.textComponent.rectTransform.sizeDelta = 
                new Vector2(ItemUpdateChangesEditBox.MyInputField.textComponent.rectTransform.sizeDelta.x, 99999);
            ItemUpdateChangesEditBox.MyInputField.text = ModData._LastUpdateChanges;
            UnityEngine.Canvas.ForceUpdateCanvases();

            // Only a mod with a valid published ID gets the resubmit label. Reset has already
            // restored the submit label for the other cases.
            if (SubmitButtonLocalize && ModData._PublishedFileID > 0 && ModData._PublishedFileID < UInt64.MaxValue)
            {
                SubmitButtonLocalize.SetTerm("SteamWorkshop/SUBMIT_PANEL_RESUBMIT");
                SubmitButtonLocalize.OnLocalize(true);
            }


            // A stored path loads that file. Otherwise the generated default image is built
            // without marking the panel dirty.
            if (ModData._InternalData.PreviewImagePath.Length > 0)
            {
                SetNewPreviewImageFromPath(ModData._InternalData.PreviewImagePath);
            }
            else
            {
                OnDefaultPreviewImageClick(false);
            }

            // Runs after every field has been filled, because those assignments went through
            // SetDirty and set this flag. The saved _IsSubmitDirty value replaces that side
            // effect.
            if(ModData._IsSubmitDirty)
            {
                WasSomeChangesBeforeSubmit = true;
            }
            else
            {
                WasSomeChangesBeforeSubmit = false;
            }

            // Discards the unsaved flag raised while filling the widgets and keeps the
            // pending-submit flag restored above.
            ClearDirty();

            UnityEngine.Debug.Log("ModDirectoryPath:" + ModData._InternalData.ModDirectoryPath);
            UnityEngine.Debug.Log("PreviewImagePath:" + ModData._InternalData.PreviewImagePath);
        }
        else
        {
            gameObject.SetActive(false);
            UnityEngine.Debug.LogError("Can't Submit!");
            UnityEngine.Debug.Log("fromModData: " + fromModData);
            UnityEngine.Debug.Log("fromModData._InternalData: " + (fromModData != null ? fromModData._InternalData : null));
            UnityEngine.Debug.Log("fromModData._InternalData.ID: " + (fromModData != null && fromModData._InternalData != null ? fromModData._InternalData.ID : null));
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Submit needs a non-empty title, description and update notes, checked in that order. With
    /// notify set, only the first empty one is highlighted. For example, with a title and an empty
    /// description, only the description box is framed.
    /// </summary>
    public void CheckCanPublish(bool notify = false)
    {
        bool canSubmit = true;

        if (ItemTitleInputField.text.Length <= 0)
        {
            if (notify)
            {
                CanvasController.Instance.ShowElementFrameNotify(ItemTitleInputField.transform as RectTransform);
            }
            canSubmit = false;
        }
        else if (ItemDescriptionEditBox.MyInputField.text.Length <= 0)
        {
            if (notify)
            {
                CanvasController.Instance.ShowElementFrameNotify(ItemDescriptionEditBox.transform as RectTransform);
            }
            canSubmit = false;
        }
        else if (ItemUpdateChangesEditBox.MyInputField.text.Length <= 0)
        {
            if (notify)
            {
                CanvasController.Instance.ShowElementFrameNotify(ItemUpdateChangesEditBox.transform as RectTransform);
            }
            canSubmit = false;
        }

        bool blockButtons = false;

        // While there are unsaved edits, Submit depends only on the fields, because
        // PrepareToSubmitAndPublish saves before publishing. When clean, Submit also needs changes
        // made since the last submit, and Close replaces Cancel.
        if (IsDirty)
        {
            CancelButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }
        else
        {
            if(WasSomeChangesBeforeSubmit == false)
            {
                canSubmit = false;
            }
            CancelButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(true);
        }

        if (CloseButton.interactable != !blockButtons)
        {
            CloseButton.interactable = !blockButtons;
        }
        if (CancelButton.interactable != !blockButtons)
        {
            CancelButton.interactable = !blockButtons;
        }
        if (LegalAgreementButton.interactable != !blockButtons)
        {
            LegalAgreementButton.interactable = !blockButtons;
        }
        // Save is usable only when there are unsaved edits.
        var saveState = (IsDirty && !blockButtons);
        if (SaveButton.interactable != saveState)
        {
            SaveButton.interactable = saveState;
        }
        // The change is logged only when Submit's interactable state actually flips.
        if (SubmitButton.interactable != canSubmit)
        {
            SubmitButton.interactable = canSubmit;
            UnityEngine.Debug.Log("CheckCanPublish: " + canSubmit);
        }
    }

    void OnItemVisibilityDropDownValueChange(int value)
    {
        UnityEngine.Debug.Log("OnItemVisibilityDropDownValueChange: " + value);
        // Any index outside 0 to 2 is stored as Public.
        if (value < 0 || value > 2)
        {
            ModData._Visibility = WorkshopController.WorkshopMod.EVisibility.Public;
        }
        else
        {
            ModData._Visibility = (WorkshopController.WorkshopMod.EVisibility)value;
        }
        SetDirty();
    }

    /// <summary>
    /// Only logs, including an error naming the current platform.
    /// </summary>
    void OnSetPreviewImageClick()
    {
        UnityEngine.Debug.Log("OnSetPreviewImageClick");
        UnityEngine.Debug.LogError("UnsupportedPlatform" + Application.platform);
    }

    /// <summary>
    /// Validates and loads a PNG into the staging cache, shows it, swaps it into the current cache
    /// and records its path in ModData. A missing file or a failed read leaves the current preview
    /// untouched.
    /// </summary>
    void SetNewPreviewImageFromPath(string path2loadFrom)
    {
        path2loadFrom = path2loadFrom.Replace("\\", "/");
        UnityEngine.Debug.Log("SetNewPreviewImageFromPath: '" + path2loadFrom + "'");
        if (!File.Exists(path2loadFrom))
        {
            UnityEngine.Debug.LogError("source_skin_path not exist!: " + path2loadFrom);
            WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
            return;
        }
        // The check is a case-insensitive substring test for ".png" anywhere in the path.
        if (!path2loadFrom.ToLower().Contains(".png"))
        {
            UnityEngine.Debug.LogError("source_skin_path is not a png file!: " + path2loadFrom);
            WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
            return;
        }
        var fileInfo = new FileInfo(path2loadFrom);
        long fileSizeBytes = fileInfo.Length;
        // Files larger than 512000 bytes open the same warning box.
        if (fileSizeBytes > 512000)
        {
            UnityEngine.Debug.LogError("source_skin_path file size is too big!: " + fileSizeBytes + " " + path2loadFrom);
            WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
        }

        UnityEngine.Debug.Log("LoadPreviewTexture: " + path2loadFrom);

        // The staging cache is emptied for reuse, or created on first use.
        if (NewPreviewTextureCache != null)
        {
            if (NewPreviewTextureCache != null)
            {
                NewPreviewTextureCache.Unload();
            }
        }
        else
        {
            NewPreviewTextureCache = new TextureCache();
        }

        try
        {
            var fileData = File.ReadAllBytes(path2loadFrom);
            // The 2x2 size is a placeholder. LoadImage replaces it with the image's real
            // dimensions.
            NewPreviewTextureCache._Texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            NewPreviewTextureCache._Texture.LoadImage(fileData); //..this will auto-resize the texture dimensions.            
            NewPreviewTextureCache._Texture.name = "NewPreviewTextureCache_LoadImage_" + path2loadFrom;
        }
        catch(Exception ex)
        {
            // On a read or decode failure, the half-built texture is destroyed and the method
            // returns before any sprite or path changes.
            if (NewPreviewTextureCache._Texture)
            {
                UnityEngine.Object.DestroyImmediate(NewPreviewTextureCache._Texture, true);
            }
            UnityEngine.Debug.LogError("Load Fail: " + ex);
            return;
        }

        // Images wider or taller than 800 pixels open the warning box.
        if (NewPreviewTextureCache._Texture.width > 800 || NewPreviewTextureCache._Texture.height > 800)
        {
            UnityEngine.Debug.LogError("source_skin_path resolution is too big!: " + fileSizeBytes + " " + path2loadFrom);
            WorkshopEditorController.Instance.PreviewImageConfirmBox.gameObject.SetActive(true);
        }


        NewPreviewTextureCache._Texture.filterMode = FilterMode.Bilinear;
        NewPreviewTextureCache._Texture.wrapMode = TextureWrapMode.Clamp;
        NewPreviewTextureCache._Path = path2loadFrom;
        // The sprite covers the whole texture, with a centre pivot, 50 pixels per unit and a
        // full-rect mesh.
        NewPreviewTextureCache._Sprite = Sprite.Create(
            NewPreviewTextureCache._Texture,
            new Rect(new Vector2(0, 0), new Vector2(NewPreviewTextureCache._Texture.width, NewPreviewTextureCache._Texture.height)), 
                new Vector2(0.5f, 0.5f),
            50,
                0,
            SpriteMeshType.FullRect);

        this.PreviewImage.sprite = NewPreviewTextureCache._Sprite;

        // The old cache is unloaded only after PreviewImage points at the new sprite, so the image
        // never shows a destroyed sprite.
        if (CurrentPreviewTextureCache != null)
        {
            CurrentPreviewTextureCache.Unload();
        }
        CurrentPreviewTextureCache = NewPreviewTextureCache;
        NewPreviewTextureCache = null;

        // Storing the path means a later save keeps this image, and Initialize reloads it from
        // there.
        ModData._InternalData.PreviewImagePath = CurrentPreviewTextureCache._Path;

        SetDirty();
    }

    /// <summary>
    /// Empties both caches and the generated sprite. The cache objects themselves are kept and
    /// reused.
    /// </summary>
    public void UnloadTextureCache()
    {
        if(CurrentPreviewTextureCache != null)
        {
            CurrentPreviewTextureCache.Unload();
        }
        if (NewPreviewTextureCache != null)
        {
            NewPreviewTextureCache.Unload();
        }

        RemoveDefaultCustomPreviewSprite();
    }

    void RemoveDefaultCustomPreviewSprite()
    {
        if (DefaultCustomPreviewSprite != null)
        {
            // The texture reference is taken before the sprite is destroyed, because it cannot be
            // reached through the sprite afterwards.
            var t2d = DefaultCustomPreviewSprite.texture;
            if (DefaultCustomPreviewSprite)
            {
                UnityEngine.Object.DestroyImmediate(DefaultCustomPreviewSprite);
                DefaultCustomPreviewSprite = null;
            }
            if (t2d)
            {
                UnityEngine.Object.DestroyImmediate(t2d, true);
            }
        }
    }

    /// <summary>
    /// Builds a preview from the first frame of the character's "select" clip. It crops the frame,
    /// scales it up 4 times, adds a drop shadow and fills the transparent background with striped,
    /// vignetted colour. Any exception, or a mostly empty frame, falls back to
    /// DefaultPreviewSprite. Either way the stored preview path is cleared.
    /// </summary>
    void OnDefaultPreviewImageClick(bool makeDirty = true)
    {
        UnityEngine.Debug.Log("OnDefaultPreviewImageClick");
        PreviewImage.sprite = DefaultPreviewSprite;

        RemoveDefaultCustomPreviewSprite();

        bool success = false;

        var frame = WorkshopEditorController.Instance.MyWorkshopAnimationFrame.GentelmanAnimator.GetAnimator().Clips["select"].Frames[0];
        Color[] pixels = null;
        Rect r = Rect.zero;
        try
        {
            // The crop takes 25 pixels off each side and 50 off the top. A 100 by 120 rect becomes
            // 50 by 70. GetPixels throws on a texture that isn't readable, and the catch below
            // handles that.
            r = frame.textureRect;
            r.xMin += 25;
            r.xMax -= 25;
            r.yMax -= 50;
            pixels = frame.texture.GetPixels((int)r.position.x, (int)r.position.y, (int)r.width, (int)r.height);


            var scale = 4;
            Color[] pixelsBigBlack = new Color[pixels.Length * scale * scale];

            int bigBlackWidth = (int)r.width * scale;
            int bigBlackHeight = (int)r.height * scale;

            // Only used when the key is longer than 6 characters. Each of its first three
            // characters maps digits to 0 to 9 and lowercase letters to 0 to 25, and any other
            // character maps to 0. Each value is then divided by 35 to give one colour channel.
            Color secretKeyColor = Color.black;
            if (WorkshopEditorController.Instance.ModData._SecretKey.Length > 6)
            {
                float[] secretColorChar = new float[3];
                for (int j = 0; j < 3; j++)
                {
                    var chr = WorkshopEditorController.Instance.ModData._SecretKey[j];
                    if (chr >= '0' && chr <= '9')
                    {
                        secretColorChar[j] = chr - '0';
                    }
                    else if (chr >= 'a' && chr <= 'z')
                    {
                        secretColorChar[j] = chr - 'a';
                    }

                    secretColorChar[j] /= (float)35;
                }
                secretKeyColor.r = secretColorChar[0];
                secretKeyColor.g = secretColorChar[1];
                secretKeyColor.b = secretColorChar[2];
                secretKeyColor.a = 1;
            }

            // Only pixels with any alpha add to the average, so the background colour comes from
            // the visible character.
            float[] average = new float[3];
            int averageCount = 0;
            Color averageColor = Color.black;
            Color[] shadowPixels = new Color[pixels.Length * scale * scale];
            Vector2 shadowOffset = new Vector2(scale * 3, scale * 1);
            // The shadow layer starts fully transparent, so only cells hit by an offset visible
            // pixel get shadow colour.
            for (int i = 0; i < shadowPixels.Length; i++)
            {
                shadowPixels[i] = new Color(0, 0, 0, 0);
            }

            Color textureShadowColor = new Color(0, 0, 0, 0.25f);

            for (int x = 0; x < bigBlackWidth; x++)
            {
                for (int y = 0; y < bigBlackHeight; y++)
                {
                    // Each source pixel is repeated into a scale by scale block, so with scale = 4 a 40 by
                    // 60 crop becomes 160 by 240; integer division of x and y picks the source
                    // pixel.
                    pixelsBigBlack[x + y * bigBlackWidth] = pixels[Mathf.FloorToInt(x / scale) + Mathf.FloorToInt(y / scale) * (int)r.width];

                    if (pixelsBigBlack[x + y * bigBlackWidth].a > 0)
                    {
                        // The shadow copy is shifted right by scale * 3 and up by scale * 1 pixels (12
                        // and 4 with scale = 4), and indices outside the array are dropped.
                        int shadowIndex = x + (int)shadowOffset.x + (y + (int)shadowOffset.y) * bigBlackWidth;
                        if (shadowIndex >= 0 && shadowIndex < shadowPixels.Length)
                        {
                            shadowPixels[shadowIndex] = textureShadowColor;
                            shadowPixels[shadowIndex].a *= pixelsBigBlack[x + y * bigBlackWidth].a;
                        }


                        average[0] += pixelsBigBlack[x + y * bigBlackWidth].r;
                        average[1] += pixelsBigBlack[x + y * bigBlackWidth].g;
                        average[2] += pixelsBigBlack[x + y * bigBlackWidth].b;
                        averageCount++;
                    }
                }
            }
            // The image is built only when at least a tenth of the scaled pixels are visible. A
            // 160 by 240 result needs 3840 of its 38400 pixels. Otherwise success stays false.
            if ((float)averageCount / (float)pixelsBigBlack.Length >= 0.1f)
            {
                if (averageCount > 0)
                {
                    // The background colour is the average visible colour darkened to 80 percent.
                    averageColor.r = average[0] / averageCount * 0.8f;
                    averageColor.g = average[1] / averageCount * 0.8f;
                    averageColor.b = average[2] / averageCount * 0.8f;
                }
                else
                {
                    averageColor = secretKeyColor;
                }

                float shadingFactor;
                Vector2 offsetFromCenter;
                for (int x = 0; x < bigBlackWidth; x++)
                {
                    for (int y = 0; y < bigBlackHeight; y++)
                    {

                        // Lerping by the pixel's own alpha keeps opaque pixels and shows the
                        // shadow where the pixel is transparent.
                        pixelsBigBlack[x + y * bigBlackWidth] = Color.Lerp(shadowPixels[x + y * bigBlackWidth], pixelsBigBlack[x + y * bigBlackWidth], pixelsBigBlack[x + y * bigBlackWidth].a);

                        // Only pixels that are still partly transparent get the background, and
                        // they are then forced opaque.
                        if (pixelsBigBlack[x + y * bigBlackWidth].a < 1)
                        {
                            shadingFactor = 1.0f;
                            // The pattern index repeats every scale blocks, so one column of every scale
                            // along the diagonal gets 0.8 brightness instead of 1.0.
                            float patternIndex = (float)(x / scale + y / scale) % scale;
                            if (patternIndex <= 0.5f)
                            {
                                shadingFactor = 0.8f;
                            }

                            float externalPower = 0.3f;
                            // Each axis maps to the range -1 to 1, so sqrMagnitude reaches 2 at
                            // the corners. A corner on a darker stripe gets 0.8 - 0.3 * 2 = 0.2.
                            offsetFromCenter = new Vector2(((float)x / (float)bigBlackWidth - 0.5f) * 2.0f, ((float)y / (float)bigBlackHeight - 0.5f) * 2.0f);
                            shadingFactor = shadingFactor - externalPower * offsetFromCenter.sqrMagnitude;

                            pixelsBigBlack[x + y * bigBlackWidth] = Color.Lerp(averageColor * shadingFactor, pixelsBigBlack[x + y * bigBlackWidth], pixelsBigBlack[x + y * bigBlackWidth].a);

                            pixelsBigBlack[x + y * bigBlackWidth].a = 1.0f;
                        }
                    }                    
                }

                
                // The texture and sprite are kept in DefaultCustomPreviewSprite so
                // RemoveDefaultCustomPreviewSprite can destroy them later. This sprite uses
                // Sprite.Create's default pixels per unit.
                var t2d = new Texture2D(bigBlackWidth, bigBlackHeight, TextureFormat.RGBA32, false);
                t2d.SetPixels(pixelsBigBlack);
                t2d.filterMode = FilterMode.Bilinear;
                t2d.Apply();
                PreviewImage.sprite = DefaultCustomPreviewSprite = Sprite.Create(
                    t2d,
                    new Rect(0, 0, t2d.width, t2d.height),
                    new Vector2(0.5f, 0.5f));

                

                success = true;
            }
        }
        catch(Exception ex)
        {
            UnityEngine.Debug.LogError(ex);
            success = false;
        }


        // Both outcomes clear PreviewImagePath, so a save drops any custom file. Initialize passes
        // makeDirty false so that loading a mod does not mark it changed.
        if (success)
        {
            ModData._InternalData.PreviewImagePath = string.Empty;

            if(makeDirty)
            {
                SetDirty();
            }
        }
        else
        {
            if (!success)
            {
                PreviewImage.sprite = DefaultPreviewSprite;
            }
            ModData._InternalData.PreviewImagePath = string.Empty;

            if (makeDirty)
            {
                SetDirty();
            }
        }
    }

    /// <summary>
    /// Restores the static default sprite and destroys the generated one. A loaded file texture
    /// stays in its cache until the next load or until the panel is disabled.
    /// </summary>
    void OnRemovePreviewImageClick()
    {
        UnityEngine.Debug.Log("OnRemovePreviewImageClick");
        PreviewImage.sprite = DefaultPreviewSprite;
        RemoveDefaultCustomPreviewSprite();

        ModData._InternalData.PreviewImagePath = string.Empty;

        SetDirty();
    }

    void OnSaveClick()
    {
        // Pending-submit state is written into ModData before the copy, so reopening the saved mod
        // through Initialize restores it.
        if(WasSomeChangesBeforeSubmit)
        {
            ModData._IsSubmitDirty = true;
        }
        
        ModData.CopyTo(WorkshopEditorController.Instance.ModData, false);
        WorkshopEditorController.Instance.SetDirty();

        WorkshopEditorController.Instance.PerformSaveMod(
            false,
            (bool success) =>
            {
                if (success)
                {
                    // Only a successful save clears the unsaved flag. A failed save leaves Save
                    // enabled.
                    ClearDirty();
                }
            },
            false,
            true);

        // Refreshes the buttons right away, and on success the callback's ClearDirty refreshes
        // them again.
        CheckCanPublish();
    }

    void OnSubmitClick()
    {
        if (GameSettings.Instance.ShowWorkshopLogs)
        {
            UnityEngine.Debug.Log("OnSubmitClick");
        }
        // Passing true highlights the first empty required field. The confirm box opens only if
        // Submit is still usable and the box is not already open.
        CheckCanPublish(true);
        if (SubmitButton.gameObject.GetActive() && SubmitButton.interactable
            && !WorkshopEditorController.Instance.PublishConfirmBox.gameObject.GetActive())
        {
            WorkshopEditorController.Instance.PublishConfirmBox.gameObject.SetActive(true);
        }
    }

    public void PrepareToSubmitAndPublish()
    {
        UnityEngine.Debug.Log("PrepareToSubmitAndPublish");
        // Checked again because this runs from the confirm box's accept button, not from Submit
        // itself.
        if (SubmitButton.gameObject.GetActive() && SubmitButton.interactable)
        {
            // The submit flag is cleared before the copy, because this save is part of the submit.
            ModData._IsSubmitDirty = false;
            ModData.CopyTo(WorkshopEditorController.Instance.ModData, false);
            WorkshopEditorController.Instance.SetDirty();            
            WorkshopEditorController.Instance.ModData._IsDirty = false;

            WorkshopEditorController.Instance.PerformSaveMod(
                true,
                (bool success) =>
                {
                    if (success)
                    {
                        // A mod with no valid published ID must go through the agreement box
                        // first. A mod that is already published goes straight to publishing.
                        if (ModData._PublishedFileID <= 0 || ModData._PublishedFileID == UInt64.MaxValue)
                        {
                            WorkshopEditorController.Instance.AgreementConfirmBox.gameObject.SetActive(true);
                            PublishAfterAgreementClose = true;
                        }
                        else
                        {
                            PerformPublish();
                        }
                    }
                },
                false,
                true);
            
        }
    }

    /// <summary>
    /// Runs CheckCanPublish without highlighting and publishes only if Submit is still shown and
    /// usable. The whole panel is handed to WorkshopController.
    /// </summary>
    public void PerformPublish()
    {
        UnityEngine.Debug.Log("PerformPublish");

        CheckCanPublish();
        if (SubmitButton.gameObject.GetActive() && SubmitButton.interactable)
        {
            WorkshopController.Instance.PublishMod(this);
        }
    }
}
