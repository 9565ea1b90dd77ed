/*
 * Loads character mods from the folders under the mods directory, each holding a JSON mod file and
 * a skin image. Each mod becomes a workshop fighter row plus Atom objects parented to this
 * controller. A reload first destroys the atoms and clears the rows of the last load, so the lists
 * match the folders as they are now. SaveMod writes an edited mod back as JSON, and PublishMod
 * creates or reuses the workshop item id before submitting the mod's folder.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class WorkshopController : MonoBehaviour
{
    public static WorkshopController Instance;

    /// <summary>
    /// False both when no instance has woken and when the component is disabled, so callers need no
    /// separate null check.
    /// </summary>
    public static bool InstanceAndEnabled
    {
        get { return Instance && Instance.enabled; }
    }

    public const string ModFileName = "mod.json";
    public const string SkinFileName = "skin.png";
    public string AgreementURL = "https://steamcommunity.com/sharedfiles/workshoplegalagreement";

    // Empty means persistentDataPath/mods.
    public string ModsDirectory = string.Empty;

    /// <summary>
    /// Atom components built from the atom data of every registered mod; this controller owns them
    /// and destroys them on each reload.
    /// </summary>
    public List<Atom> ModAtoms = new List<Atom>();
    /// <summary>
    /// Set before loading begins, so a load that finds no folder or only bad mods still counts as
    /// done until a forced reload.
    /// </summary>
    bool ModsLoaded = false;

    public enum EModSource
    {
        MAX_COUNT
    }

    [Serializable]
    public class WorkshopMod
    {
        public enum EVisibility
        {
            Public = 0,
            FriendsOnly = 1,
            Private = 2
        }

        [Serializable]
        public class InternalData
        {
            public string ID = string.Empty;
            public string PreviewImagePath = string.Empty;
            public string ModDirectoryPath = string.Empty;
        }

        [Serializable]
        public class AtomData
        {
            public string ID = string.Empty;
            public string OwnedPredicateID = string.Empty;
            public string Text = string.Empty;
            public string TextPlural = string.Empty;
            public string SubstanceGroup = string.Empty;
            public string FlavourGroup = string.Empty;
            public bool GiveToCloud;
            public int FinisherValue;
            public string FinisherAlternative = string.Empty;
            public int Count = 1;
            public string Type = "OBJECT";
            public string SceneRestricted = string.Empty;
            public string GentlemanRestricted = string.Empty;
        }

        [Serializable]
        public class CharacterData
        {
            public string _Name = string.Empty;
            public string _Bio = string.Empty;
            public string _BaseGentelmanID = string.Empty;
            public List<AtomData> _Atoms = new List<AtomData>();
        }

        public string _Title = string.Empty;
        public string _Description = string.Empty;
        public string _LastUpdateChanges = string.Empty;
        public ulong _PublishedFileID = 0;
        public string _NameID = string.Empty;
        public EVisibility _Visibility = EVisibility.Public;
        public bool _IsSubmitDirty = false;
        public bool _IsDirty = false;
        public string _SecretKey = string.Empty;
        public InternalData _InternalData = new InternalData();
        public CharacterData _CharacterData = new CharacterData();

        /// <summary>
        /// Any value other than FriendsOnly or Private, including one outside the enum, reads as
        /// Public.
        /// </summary>
        public static string GetVisibilityNameString(EVisibility visibility)
        {
            switch (visibility)
            {
                case EVisibility.FriendsOnly: return "Friends only";
                case EVisibility.Private: return "Private";
                default: return "Public";
            }
        }

        /// <summary>
        /// Copies every field; internal data is always a new copy, character data only when deep.
        /// </summary>
        public void CopyTo(WorkshopMod target, bool deep)
        {
            target._Title = _Title;
            target._Description = _Description;
            target._LastUpdateChanges = _LastUpdateChanges;
            target._PublishedFileID = _PublishedFileID;
            target._NameID = _NameID;
            target._Visibility = _Visibility;
            target._IsSubmitDirty = _IsSubmitDirty;
            target._IsDirty = _IsDirty;
            target._SecretKey = _SecretKey;
            // A JSON round trip gives the target its own InternalData, so changing the target's
            // folder path or id leaves the source untouched.
            target._InternalData = JsonUtility.FromJson<InternalData>(JsonUtility.ToJson(_InternalData));
            // Without deep, both mods share one CharacterData, so an atom added to either one's
            // list shows in the other.
            target._CharacterData = deep ? JsonUtility.FromJson<CharacterData>(JsonUtility.ToJson(_CharacterData)) : _CharacterData;
        }
    }

    public class TypesAndTags
    {
        public List<string> Types = new List<string>();
        public Dictionary<string, List<string>> Tags = new Dictionary<string, List<string>>();

        public void GatherFromMod(WorkshopMod mod)
        {
            // Each call appends another Character type, so gathering twice lists it twice; the tag
            // is set only when the base fighter is known, and a later call replaces it.
            Types.Add("Character");
            var baseRow = GentelmenListManager.GetGentelmanDesc(mod._CharacterData._BaseGentelmanID);
            if (baseRow != null)
            {
                Tags["Character"] = new List<string> { baseRow._Name };
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Runs the first load; later calls return at once unless force is set.
        ReloadModsIfNeeded(EModSource.MAX_COUNT);
    }

    public string GetModsDirectory()
    {
        return ModsDirectory.Length > 0 ? ModsDirectory : Path.Combine(Application.persistentDataPath, "mods");
    }

    public void ReloadModsIfNeeded(EModSource source, bool force = false)
    {
        if (ModsLoaded && !force)
        {
            return;
        }
        ModsLoaded = true;

        foreach (var atom in ModAtoms)
        {
            // Unity's null check skips atoms already destroyed elsewhere; Destroy takes effect at
            // the end of the frame.
            if (atom)
            {
                Destroy(atom.gameObject);
            }
        }
        ModAtoms.Clear();
        // Clearing here stops a removed mod folder from leaving its fighter on the wheel, which
        // lists these keys when it shows only mods.
        GentelmenListManager.WorkshopGentelmen.Clear();

        string dir = GetModsDirectory();
        if (!Directory.Exists(dir))
        {
            return;
        }
        // Folders are taken in the order Directory.GetDirectories returns them; a folder without a
        // mod file is logged and skipped.
        foreach (string modDir in Directory.GetDirectories(dir))
        {
            var mod = LoadMod(modDir);
            if (mod == null)
            {
                continue;
            }
            RegisterMod(mod);
        }
    }

    /// <summary>
    /// Reads a mod folder's mod file; null when it has none.
    /// </summary>
    public WorkshopMod LoadMod(string modDir)
    {
        string file = Path.Combine(modDir, ModFileName);
        if (!File.Exists(file))
        {
            Debug.LogError("No mod file: " + file);
            return null;
        }
        // JsonUtility throws on text that is not valid JSON, and the exception leaves
        // ReloadModsIfNeeded, so mods in later folders are not loaded.
        var mod = JsonUtility.FromJson<WorkshopMod>(File.ReadAllText(file));
        mod._InternalData.ModDirectoryPath = modDir;
        // A mod file without an ID takes its folder's name, so the folder mods/knight gives the ID
        // knight.
        if (mod._InternalData.ID.Length == 0)
        {
            mod._InternalData.ID = Path.GetFileName(modDir);
        }
        return mod;
    }

    public void SaveMod(WorkshopMod mod)
    {
        // The flag is cleared before writing, so the saved JSON records the mod as clean.
        mod._IsDirty = false;
        // CreateDirectory does nothing when the folder already exists and creates any missing
        // parents.
        Directory.CreateDirectory(mod._InternalData.ModDirectoryPath);
        File.WriteAllText(Path.Combine(mod._InternalData.ModDirectoryPath, ModFileName), JsonUtility.ToJson(mod));
    }

    void RegisterMod(WorkshopMod mod)
    {
        var baseRow = GentelmenListManager.GetGentelmanDesc(mod._CharacterData._BaseGentelmanID);
        // A mod whose base fighter is unknown is logged and left out entirely, atoms included.
        if (baseRow == null)
        {
            Debug.LogError("Mod " + mod._NameID + ": unknown base fighter " + mod._CharacterData._BaseGentelmanID);
            return;
        }
        // The character's sheet is its skin file, laid out as its base fighter's.
        GentelmenListManager.WorkshopGentelmen[mod._NameID] = new Google2u.GentelmenListRow(mod._CharacterData._Name,
            Path.Combine(mod._InternalData.ModDirectoryPath, SkinFileName), baseRow._SpritesheetOffsetX, baseRow._SpritesheetOffsetY,
            baseRow._AnimationScheme, baseRow._VO_ID);

        // When two mods share a NameID, the later one's row replaces the earlier row, while the
        // atoms of both stay, all restricted to that one id.
        foreach (var atomData in mod._CharacterData._Atoms)
        {
            var go = new GameObject(atomData.ID);
            go.transform.SetParent(transform);
            var atom = go.AddComponent<Atom>();
            atom.SetAtom(new JSONObject(JsonUtility.ToJson(atomData)));
            // Overrides whatever GentlemanRestricted value the atom data held.
            atom.GentelmanRestricted = mod._NameID;
            ModAtoms.Add(atom);
        }
    }

    public void RedirectToAgreementPage()
    {
        Application.OpenURL(AgreementURL);
    }

    /// <summary>
    /// Creates the workshop item when the mod has none, then submits the mod's folder and texts.
    /// </summary>
    public void PublishMod(SteamWorkshopSubmitPanel panel)
    {
        var mod = panel.ModData;
        var editorMod = WorkshopEditorController.Instance.ModData;
        // Kept so that a failed submit can put it back.
        ulong oldID = mod._PublishedFileID;
        // Zero or the largest ulong counts as never published: a new item is created, and the
        // editor's mod takes the id that mod holds after the panel call and is saved at once.
        if (mod._PublishedFileID == 0 || mod._PublishedFileID == ulong.MaxValue)
        {
            panel.SetNewPublishFileID(Workshop.WorkshopServer.CreateItem());
            editorMod._PublishedFileID = mod._PublishedFileID;
            SaveMod(editorMod);
        }
        if (!Workshop.WorkshopServer.SubmitItem(mod._PublishedFileID, mod._InternalData.ModDirectoryPath, mod._Title, mod._Description,
            mod._LastUpdateChanges, (int)mod._Visibility, mod._InternalData.PreviewImagePath))
        {
            // Not published: the mod keeps its old id and still waits for a submit.
            Debug.LogError("Publishing mod " + mod._NameID + " failed");
            // Restores the old id in the editor's mod and hands the panel the same value; the
            // saved submit-dirty flag keeps the pending submit recorded in the mod file.
            panel.SetNewPublishFileID(editorMod._PublishedFileID = oldID);
            editorMod._IsSubmitDirty = true;
            SaveMod(editorMod);
            return;
        }
        // Reached only when the submit succeeded.
        panel.ClearDirty(true);
    }
}
