/*
 * Xunit tests of the workshop: mod loading, dealing mod atoms in fights, and the editor's submit
 * panel. MakeMod writes a "rosie" mod folder into a fresh data dir and sets GAME_EDIT_MOD, then
 * tests load scenes through Host and check atoms, hands and panel state. Open loads the editor and
 * clicks Publish to reach the SteamWorkshopSubmitPanel singleton. Png and Chunk build small PNG
 * files in memory for skins and previews. Data and ModDir are instance fields set by MakeMod, so
 * it must run before any step that reads them.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The workshop: mods, the editor and its submit panel.</summary>
public class WorkshopTests
{
	/// <summary>
	/// Path prefix of the submit panel's children, used by Enabled and in clicks and types.
	/// </summary>
	const string P = "Canvas/SubmitPanel/";
	/// <summary>
	/// Set by MakeMod; Data is also set directly by the test that starts without a mod.
	/// </summary>
	string Data, ModDir;

	/// <summary>A fresh world with the mod "rosie" (made on the butler) to edit.</summary>
	void MakeMod(Action<WorkshopController.WorkshopMod> edit = null, Func<int, int, byte> skinAlpha = null)
	{
		Data = World.Fresh();
		ModDir = Path.Combine(Data, "mods", "rosie");
		Directory.CreateDirectory(ModDir);
		var mod = new WorkshopController.WorkshopMod();
		mod._NameID = "rosie";
		mod._Title = "Rosie";
		mod._Description = "A maid.";
		mod._LastUpdateChanges = "First";
		mod._CharacterData._Name = "Rosie";
		mod._CharacterData._Bio = "Keeps the house.";
		mod._CharacterData._BaseGentelmanID = "butler";
		mod._CharacterData._Atoms.Add(new WorkshopController.WorkshopMod.AtomData { ID = "rosie_duster", Text = "a feather duster", Type = "OBJECT" });
		mod._CharacterData._Atoms.Add(new WorkshopController.WorkshopMod.AtomData { ID = "rosie_end", Text = "and dust to dust", Type = "FINISHER", FinisherValue = 3 });
		// The edit runs after the defaults and before serialising, so a test can override any
		// field, e.g. clear the title.
		if (edit != null) edit(mod);
		File.WriteAllText(Path.Combine(ModDir, "mod.json"), JsonUtility.ToJson(mod));
		// The skin is 256 by 256, with alpha from skinAlpha, fully opaque when none is given.
		File.WriteAllBytes(Path.Combine(ModDir, "skin.png"), Png(256, 256, skinAlpha ?? ((x, y) => 255)));
		// Names the mod the editor opens; World.Fresh clears it again for the next test.
		Environment.SetEnvironmentVariable("GAME_EDIT_MOD", "rosie");
	}

	static SteamWorkshopSubmitPanel Open()
	{
		Host.Load("workshopeditor");
		// One frame lets the editor start before Publish is clicked, and one more lets the panel
		// open.
		Host.Frames(1);
		Host.Run("click Canvas/Editor/PublishButton");
		Host.Frames(1);
		return SteamWorkshopSubmitPanel.Instance;
	}

	static bool Shown(string path) { return Host.Find(path).activeSelf; }
	static bool Enabled(string name) { return Host.Find(P + name).GetComponent<Button>().interactable; }
	static string ModFile(string dir) { return File.ReadAllText(Path.Combine(dir, "mod.json")); }

	[Fact]
	public void ModAtomsAreBuiltFromTheModFileRestrictedToItsCharacter()
	{
		MakeMod();
		Host.Load("workshopeditor");
		Host.Frames(1);
		var atoms = WorkshopController.Instance.ModAtoms;
		// The atoms come back in file order, duster first.
		Assert.Equal(new[] { "a feather duster", "and dust to dust" }, atoms.Select(a => a.Text));
		Assert.True(atoms[0].IsObject());
		Assert.True(atoms[1].IsFinisher());
		// A mod finisher's alternative text is its own Text.
		Assert.Equal("and dust to dust", atoms[1].FinisherAlternative);
		Assert.All(atoms, a => Assert.Equal("rosie", a.GentelmanRestricted));
		Assert.Equal("Rosie", GentelmenListManager.GetGentelmanDesc("rosie")._Name);
	}

	[Fact]
	public void ModFightersShowOnAFirstVisitAndTheirAtomsAreDealt()
	{
		MakeMod();
		Host.Load("menu");
		Host.Frames(70);
		Host.Run("click Canvas/Buttons/Versus");
		Host.Frames(2);
		Host.Run("click Canvas/Mods");
		Host.Frames(1);
		Assert.Equal("Rosie", Host.Find("Canvas/Wheel/Element0/Name").GetComponent<Text>().text);
		foreach (string button in new[] { "ButtonRight", "BuiltIn", "ButtonRight", "ButtonRight" })
		{
			Host.Run("click Canvas/" + button);
			Host.Frames(40);
		}
		var hand = GameBaseController.Instance.Players[0].Hand.Select(b => b.AtomHolder.Atom.ID);
		Assert.Contains("rosie_duster", hand);
		Assert.Contains("rosie_end", hand);
		// Only this machine's player fights as Rosie, so none of her atoms reach player 1's hand.
		Assert.DoesNotContain(GameBaseController.Instance.Players[1].Hand, b => b.AtomHolder.Atom.ID.StartsWith("rosie"));
	}

	[Fact]
	public void AModsCloudAtomIsDealtOnlyWhenItsFighterFights()
	{
		// The duster is marked for the cloud, but this fight is between built-in fighters on West,
		// so the cloud gets built-in atoms and not the duster.
		MakeMod(mod => mod._CharacterData._Atoms[0].GiveToCloud = true);
		Host.Load("menu");
		Host.Frames(70);
		foreach (string button in new[] { "Buttons/Versus", "ButtonRight", "ButtonRight", "ButtonRight" })
		{
			Host.Run("click Canvas/" + button);
			Host.Frames(40);
		}
		Assert.Equal("west", Application.loadedLevelName);
		Assert.NotNull(Host.Find("Canvas/Cloud/obj_farmer"));
		Assert.Null(Host.Find("Canvas/Cloud/rosie_duster"));
	}

	[Fact]
	public void SubmitWithEmptyTitleFlashesTheTitleFieldAndAsksNothing()
	{
		// Both are cleared because an empty title is filled from the character name (see the panel
		// test), which would leave the field non-empty.
		MakeMod(m => { m._Title = ""; m._CharacterData._Name = ""; });
		Open();
		Host.Run("click " + P + "SubmitButton");
		Host.Frames(1);
		Image frame = CanvasController.Instance.ElementFrameNotify;
		Assert.True(frame.gameObject.activeSelf);
		// The notify frame takes the title field's size and starts nearly opaque, then fades to
		// alpha 0 within 30 frames; no publish confirm box opens.
		Assert.Equal(Host.Find(P + "TitleInputField").GetComponent<RectTransform>().sizeDelta, frame.rectTransform.sizeDelta);
		Assert.True(frame.color.a > 0.9f);
		Host.Frames(30);
		Assert.Equal(0f, frame.color.a);
		Assert.False(Shown("Canvas/PublishConfirmBox"));
	}

	[Fact]
	public void OpeningThePanelFillsItFromTheMod()
	{
		MakeMod(m =>
		{
			// The empty title and description are shown as the character's name and bio, while the
			// update text is kept as written.
			m._Title = ""; m._Description = ""; m._LastUpdateChanges = "Fixed the hat";
			// ID 77 gives "(Publish ID: 77)" and the "Submit Update" caption; FriendsOnly shows as
			// dropdown value 1.
			m._PublishedFileID = 77; m._Visibility = WorkshopController.WorkshopMod.EVisibility.FriendsOnly;
			m._InternalData.PreviewImagePath = Path.Combine(ModDir, "preview.png");
		});
		File.WriteAllBytes(Path.Combine(ModDir, "preview.png"), Png(64, 48, (x, y) => 255));
		var panel = Open();
		Assert.Equal("rosie (Publish ID: 77)", panel.ContentIDText.text);
		Assert.Equal("Character", panel.ItemTypeText.text);
		Assert.Equal("Butler", panel.ItemTagsText.text);
		Assert.Equal(1, panel.ItemVisibilityDropDown.value);
		Assert.Equal("Rosie", panel.ItemTitleInputField.text);
		Assert.Equal("Keeps the house.", panel.ItemDescriptionEditBox.MyInputField.text);
		Assert.Equal("Fixed the hat", panel.ItemUpdateChangesEditBox.MyInputField.text);
		Assert.Equal("Submit Update", Host.Find(P + "SubmitButton/Text").GetComponent<Text>().text);
		Assert.Equal(64, panel.PreviewImage.sprite.texture.width);
		Assert.False(Shown("Canvas/PreviewImageConfirmBox"));
	}

	[Fact]
	public void TypingMarksDirtySaveWritesTheModAndSubmitNeedsAllTexts()
	{
		MakeMod();
		Open();
		// A clean panel offers Close, with Save and Submit disabled. Typing swaps Close for Cancel
		// and enables both buttons. Saving writes mod.json and disables only Save.
		Assert.True(Shown(P + "CloseButton"));
		Assert.False(Shown(P + "CancelButton"));
		Assert.False(Enabled("SaveButton"));
		Assert.False(Enabled("SubmitButton"));

		Host.Run("type " + P + "TitleInputField Rosie the Maid");
		Assert.True(Shown(P + "CancelButton"));
		Assert.False(Shown(P + "CloseButton"));
		Assert.True(Enabled("SaveButton"));
		Assert.True(Enabled("SubmitButton"));

		Host.Run("click " + P + "SaveButton");
		Assert.Contains("Rosie the Maid", ModFile(ModDir));
		Assert.True(Shown(P + "CloseButton"));
		Assert.False(Enabled("SaveButton"));
		Assert.True(Enabled("SubmitButton"));

		// A type command with no text clears the description, and an empty text disables Submit.
		Host.Run("type " + P + "DescriptionEditBox/InputField");
		Assert.False(Enabled("SubmitButton"));
	}

	[Fact]
	public void BigPreviewLoadsWithAWarningDefaultIsGeneratedRemoveRestores()
	{
		// The preview path points to an 801 by 2 image, which loads with a warning box. The skin
		// is opaque only where x < 64 and transparent elsewhere.
		MakeMod(m => m._InternalData.PreviewImagePath = Path.Combine(ModDir, "big.png"), (x, y) => (byte)(x < 64 ? 255 : 0));
		File.WriteAllBytes(Path.Combine(ModDir, "big.png"), Png(801, 2, (x, y) => 255));
		var panel = Open();
		Assert.True(Shown("Canvas/PreviewImageConfirmBox"));
		Assert.Equal(801, panel.PreviewImage.sprite.texture.width);

		Host.Run("click " + P + "DefaultPreviewImageButton");
		Texture2D preview = panel.PreviewImage.sprite.texture;
		// The expected width is (128 - 50) * 4 = 312.
		Assert.Equal((128 - 50) * 4, preview.width);
		// A pixel 20 from the right edge at mid height must be opaque with r > g > b > 0, as in
		// the (200, 80, 40) fill colour.
		Color background = preview.GetPixel(preview.width - 20, preview.height / 2);
		Assert.Equal(1f, background.a);
		Assert.True(background.r > background.g && background.g > background.b && background.b > 0);
		// A generated default clears the stored path, and Remove then brings back the panel's
		// built-in default sprite.
		Assert.Equal("", panel.ModData._InternalData.PreviewImagePath);

		Host.Run("click " + P + "RemovePreviewImageButton");
		Assert.Same(panel.DefaultPreviewSprite, panel.PreviewImage.sprite);
	}

	[Fact]
	public void MissingPreviewWarnsAndAnEmptySkinGivesThePlainDefault()
	{
		// The preview file is never written, and the skin is fully transparent. The missing file
		// shows the warning and the default sprite, and generating from the empty skin leaves that
		// same sprite.
		MakeMod(m => m._InternalData.PreviewImagePath = Path.Combine(ModDir, "gone.png"), (x, y) => 0);
		var panel = Open();
		Assert.True(Shown("Canvas/PreviewImageConfirmBox"));
		Assert.Same(panel.DefaultPreviewSprite, panel.PreviewImage.sprite);
		Host.Run("click " + P + "DefaultPreviewImageButton");
		Assert.Same(panel.DefaultPreviewSprite, panel.PreviewImage.sprite);
	}

	[Fact]
	public void SubmitCreatesTheItemAfterTheAgreementThenResubmitsAtOnce()
	{
		MakeMod();
		var panel = Open();
		Host.Run("type " + P + "UpdateChangesEditBox/InputField First release");
		Host.Run("click " + P + "SubmitButton");
		Assert.True(Shown("Canvas/PublishConfirmBox"));
		// Accepting the first submit of an unpublished mod opens the agreement box. Until it is
		// answered, the content ID has no publish ID.
		Host.Run("click Canvas/PublishConfirmBox/AcceptButton");
		Assert.False(Shown("Canvas/PublishConfirmBox"));
		Assert.True(Shown("Canvas/AgreementConfirmBox"));
		Assert.Equal("rosie", panel.ContentIDText.text);

		Host.Run("click Canvas/AgreementConfirmBox/DeclineButton");
		// Even after Decline the item exists, here with ID 1000, and Submit is disabled until the
		// text changes.
		Assert.Equal("rosie (Publish ID: 1000)", panel.ContentIDText.text);
		Assert.False(Enabled("SubmitButton"));

		Host.Run("type " + P + "UpdateChangesEditBox/InputField Second");
		Host.Run("click " + P + "SubmitButton");
		Host.Run("click Canvas/PublishConfirmBox/AcceptButton");
		// With an ID already known, the agreement box is skipped. Reopening the panel shows 1000,
		// read back from the saved mod.
		Assert.False(Shown("Canvas/AgreementConfirmBox"));
		Assert.False(Enabled("SubmitButton"));
		Assert.Equal("rosie (Publish ID: 1000)", Open().ContentIDText.text);
	}

	[Fact]
	public void TheEditorStartsANewModForAFighterWithoutOne()
	{
		Data = World.Fresh();
		// With no mod to edit, one step right picks the butler. The editor shows its sheet and the
		// panel fills from the built-in fighter; saving creates mods/butler.
		Host.Load("workshopselection");
		Host.Frames(2);
		Host.Run("click Canvas/ButtonRight");
		Host.Frames(60);
		Assert.StartsWith("butler_sheet", Host.Find("Canvas/Editor/AnimationFrame/Gentelman").GetComponent<SpriteRenderer>().sprite.name);
		var panel = Open();
		Assert.Equal("Butler", panel.ItemTitleInputField.text);
		Assert.Equal("Has served three dukes and insulted them all.", panel.ItemDescriptionEditBox.MyInputField.text);
		Host.Run("type " + P + "TitleInputField Butler II");
		Host.Run("click " + P + "SaveButton");
		Assert.Contains("Butler II", ModFile(Path.Combine(Data, "mods", "butler")));
	}

	[Fact]
	public void AFailedPublishLeavesTheModToSubmit()
	{
		// With ID 77 the accepted submit ends without success. Submit stays enabled and the file
		// keeps _IsSubmitDirty true.
		MakeMod(m => m._PublishedFileID = 77);
		Open();
		Host.Run("type " + P + "UpdateChangesEditBox/InputField Second");
		Host.Run("click " + P + "SubmitButton");
		Host.Run("click Canvas/PublishConfirmBox/AcceptButton");
		Assert.True(Enabled("SubmitButton"));
		Assert.Contains("\"_IsSubmitDirty\":true", ModFile(ModDir));
	}

	/// <summary>An RGBA PNG of the colour (200, 80, 40) with alpha(x, y), y from the top.</summary>
	static byte[] Png(int w, int h, Func<int, int, byte> alpha)
	{
		var raw = new MemoryStream();
		// leaveOpen is true, so raw stays readable after disposing z has flushed the compressed
		// rows.
		using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			for (int y = 0; y < h; y++)
			{
				// Each scanline starts with filter byte 0, followed by four bytes per pixel, so a
				// row is w * 4 + 1 bytes.
				z.WriteByte(0);
				for (int x = 0; x < w; x++) z.Write(new byte[] { 200, 80, 40, alpha(x, y) });
			}
		var png = new MemoryStream();
		png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		// Width and height are big-endian; bit depth 8 and colour type 6 (RGBA, per the PNG
		// format) match the four bytes per pixel written above.
		Chunk(png, "IHDR", Be(w).Concat(Be(h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
		Chunk(png, "IDAT", raw.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream s, string type, byte[] data)
	{
		// The checksum covers the type and the data but not the length field.
		byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
		uint c = 0xFFFFFFFF;
		// Bitwise CRC-32 with the reflected polynomial: -(int)(c & 1) is all ones when the low bit
		// is set and zero otherwise, so the polynomial is XORed in only then.
		foreach (byte b in td) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (uint)-(int)(c & 1)); }
		s.Write(Be(data.Length));
		s.Write(td);
		// The final inversion is the CRC's closing XOR with all ones.
		s.Write(Be((int)~c));
	}

	/// <summary>
	/// Big-endian bytes, most significant first: Be(801) gives 0, 0, 3, 33.
	/// </summary>
	static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
}
