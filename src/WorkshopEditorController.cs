using System;
using System.IO;
using UnityEngine;

public class WorkshopEditorController : MonoBehaviour
{
    public static WorkshopEditorController Instance;

    // The mod folder being edited: a path or a folder name under the mods folder; empty means the
    // folder named after the fighter chosen on the workshop selection screen.
    public string ModDirectory = string.Empty;
    public WorkshopController.WorkshopMod ModData = null;
    public bool WasSomeChangesBeforeSubmit = false;

    public ConfirmBox PublishConfirmBox;
    public ConfirmBox PreviewImageConfirmBox;
    public ConfirmBox AgreementConfirmBox;
    public WorkshopAnimationFrame MyWorkshopAnimationFrame;
    public SteamWorkshopSubmitPanel SubmitPanel;

    void Awake()
    {
        Instance = this;
        AgreementConfirmBox.AcceptButton.onClick.AddListener(OnAgreementClose);
        AgreementConfirmBox.DeclineButton.onClick.AddListener(OnAgreementClose);
    }

    void Start()
    {
        string id = GameSettings.Instance.GetGentelmanOneId();
        ModDirectory = Path.Combine(WorkshopController.Instance.GetModsDirectory(), ModDirectory.Length > 0 ? ModDirectory : id);
        ModData = File.Exists(Path.Combine(ModDirectory, WorkshopController.ModFileName)) ? WorkshopController.Instance.LoadMod(ModDirectory) : NewMod(id);
        MyWorkshopAnimationFrame.Setup(ModData);
    }

    /// <summary>
    /// Escape or pad Cancel, while the submit panel is closed, goes back to the workshop selection.
    /// </summary>
    void Update()
    {
        if (!SubmitPanel.gameObject.activeSelf && OSInputController.Instance.IsCancel())
        {
            OSInputController.Instance.UpdateEscape();
            GameSettings.Instance.LoadScene("workshopselection");
        }
    }

    /// <summary>
    /// A new mod for the fighter, written to the mod folder on save.
    /// </summary>
    WorkshopController.WorkshopMod NewMod(string id)
    {
        var row = GentelmenListManager.GetGentelmanDesc(id);
        var mod = new WorkshopController.WorkshopMod();
        mod._NameID = mod._InternalData.ID = mod._CharacterData._BaseGentelmanID = id;
        mod._InternalData.ModDirectoryPath = ModDirectory;
        mod._CharacterData._Name = row._Name;
        mod._CharacterData._Bio = row._Bio;
        return mod;
    }

    /// <summary>
    /// The editor's Publish button: opens the submit panel on the mod.
    /// </summary>
    public void OpenSubmitPanel()
    {
        SubmitPanel.gameObject.SetActive(true);
        SubmitPanel.Initialize(ModData);
    }

    void OnAgreementClose()
    {
        AgreementConfirmBox.gameObject.SetActive(false);
        if (SubmitPanel.PublishAfterAgreementClose)
        {
            SubmitPanel.PublishAfterAgreementClose = false;
            SubmitPanel.PerformPublish();
        }
    }

    public void SetDirty()
    {
        ModData._IsDirty = true;
        WasSomeChangesBeforeSubmit = true;
    }

    public void PerformSaveMod(bool beforeSubmit, Action<bool> onDone, bool showLoading, bool silent)
    {
        WorkshopController.Instance.SaveMod(ModData);
        onDone(true);
    }
}
