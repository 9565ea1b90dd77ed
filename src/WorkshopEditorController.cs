using System;
using UnityEngine;

public class WorkshopEditorController : MonoBehaviour
{
    public static WorkshopEditorController Instance;

    // The mod folder being edited.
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
        ModData = WorkshopController.Instance.LoadMod(ModDirectory);
        if (ModData != null)
        {
            MyWorkshopAnimationFrame.Setup(ModData);
        }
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
        bool success = true;
        try
        {
            WorkshopController.Instance.SaveMod(ModData);
        }
        catch (Exception ex)
        {
            Debug.LogError("Save failed: " + ex);
            success = false;
        }
        onDone(success);
    }
}
