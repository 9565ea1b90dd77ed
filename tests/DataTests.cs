/*
 * Checks the game's data without a stage: atoms built from sheet rows, AtomDesc serialization,
 * saving and reloading progress, stage setup and comeback unlocking. Each test starts from
 * Persistent, then calls AtomManager, GameState and GameSettings directly and reads their results.
 * Progress crosses a Host.Reset only through the save file that GameState.Save writes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class DataTests
{
	// The persistent objects alone: "multijoining" has no builder, so the scene is empty.
	static void Persistent()
	{
		World.Fresh();
		Host.Load("multijoining");
	}

	static Atom A(string id) { return AtomManager.Instance.Atoms.Find(a => a.ID == id); }

	[Fact]
	public void AtomsFollowTheirSheetRows()
	{
		Persistent();
		// PrepareGame fills the atom list that A searches, so it must come first.
		AtomManager.Instance.PrepareGame();

		Atom trousers = A("obj_trousers");
		Assert.True(trousers.Plural);
		Assert.False(trousers.HasSingle);
		Assert.Equal("trousers", trousers.Text);

		Assert.Equal("so there, I say!", A("fin_sothere").FinisherAlternative);
		Assert.Equal("HA HA!", A("fin_ha").FinisherAlternative);
		Assert.Equal("indeed.", A("fin_indeed").FinisherAlternative);
		Assert.Equal("Is that all?", A("cb_weak_2").FinisherAlternative);
		// An object atom gives an empty alternative rather than null.
		Assert.Equal("", A("obj_cow").FinisherAlternative);

		Assert.Equal("You argue like", A("vp_fight").ComboDesc);
		Assert.Equal("Cattle", A("obj_cow").ComboDesc);
		Assert.Equal(Atom.AtomType.BECAUSE_CONNECTOR, A("con_because").GetAtomType());

		Google2u.AtomsListRow row = new Google2u.AtomsListRow { _Type = "INSULT", _Text = "boo" };
		Atom bad = new GameObject("bad").AddComponent<Atom>();
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Console.Out is swapped to catch what SetAtom prints. It is restored in finally, so later
		// output reaches the console even if SetAtom throws.
		Console.SetOut(log);
		try { bad.SetAtom("bad", row); }
		finally { Console.SetOut(console); }
		// The unknown type "INSULT" gives FAIL and a logged message, not an exception.
		Assert.Equal(Atom.AtomType.FAIL, bad.GetAtomType());
		Assert.Contains("Unknown Atom Type: INSULT", log.ToString());
	}

	[Fact]
	public void AtomDescKeepsIndexAndTypeThroughSerialization()
	{
		AtomDesc desc = new AtomDesc(7, Atom.AtomType.COMEBACK);
		// GetObjectData fills the info. The constructor taking (info, context) is then found with
		// NonPublic alone, so it must be non-public; this is the ISerializable round trip a
		// formatter performs.
		SerializationInfo info = new SerializationInfo(typeof(AtomDesc), new FormatterConverter());
		desc.GetObjectData(info, new StreamingContext());
		AtomDesc back = (AtomDesc)Activator.CreateInstance(typeof(AtomDesc), BindingFlags.Instance | BindingFlags.NonPublic,
			null, new object[] { info, new StreamingContext() }, null);
		Assert.Equal(7, back.Index);
		Assert.Equal(Atom.AtomType.COMEBACK, back.Type);
	}

	[Fact]
	public void ProgressSurvivesSaveAndRestart()
	{
		Persistent();
		GameState.GameData.GentelmanData butler = GameState.Instance.GetData().GetOrGreateGentelman("butler");
		// Condition 2 of stage 0 and fresh comeback 1 under the key "0" are set in memory, then
		// written by Save.
		butler.CampaignStageData[0].FinishedConditions.List.Add(2);
		butler.FreshUnlockedComebacks.Add("0", new IntList());
		butler.FreshUnlockedComebacks["0"].List.Add(1);
		GameState.Instance.Save();

		// Host.Reset drops the in-memory state, so the reload can only see what Save wrote.
		Host.Reset();
		Host.Load("multijoining");
		GameState.GameData.GentelmanData loaded = GameState.Instance.Data.Gentelmans["butler"];
		Assert.True(loaded.CampaignStageData[0].FinishedConditions.Contains(2));
		Assert.True(loaded.FreshUnlockedComebacks["0"].Contains(1));
		Assert.Equal("captain", loaded.CampaignStageData[0].OpponentGentelmanID);
		// One finished condition in stage 0 puts the butler at stage 1 after the restart.
		Assert.Equal(1, GameState.Instance.GetCurrentStage("butler"));
	}

	[Fact]
	public void StagesComeBackAfterResetAndSetupScenePreparesTheStage()
	{
		Persistent();
		GameState.GameData.GentelmanData butler = GameState.Instance.GetData().GetOrGreateGentelman("butler");
		butler.CampaignStageData.Clear();

		// With the stages cleared, SetupScene(2) rebuilds all three and fills the scene, stage
		// index, opponent and condition texts for stage 2.
		GameState.Instance.SetupScene(2);
		Assert.Equal(3, GameState.Instance.GetData().GetOrGreateGentelman("butler").CampaignStageData.Count);
		Assert.Equal("professor", butler.CampaignStageData[2].OpponentGentelmanID);
		Assert.Equal("Zombie", GameSettings.Instance.SceneId);
		Assert.Equal(2, GameSettings.Instance.CurrentCampaignStageIndex);
		Assert.Equal("professor", GameSettings.Instance.GetGentelmanTwoId(false));
		Assert.Equal(new[] { "Win the duel", "Win in under a minute", "Reach a best insult score of 3" }, GameState.Instance.ConditionsTexts);

		GameState.Instance.LoadScene();
		Host.Frames(1);
		Assert.Equal("zombie", Application.loadedLevelName);
	}

	[Fact]
	public void ParrotsUnlockComebacksOfTheFighter()
	{
		Persistent();
		// The flag is cleared before and after the reward check, so the check runs from a cleared
		// flag and leaves none behind.
		GameSettings.IsSomeFreshNewUnlock = false;
		GameSettings.Instance.SetGentelmanOneId("butler");
		GameState.GameData.GentelmanData butler = GameState.Instance.GetData().GetOrGreateGentelman("butler");
		butler.CampaignStageData[0].FinishedConditions.List.AddRange(new[] { 0, 1 });
		ComebackManager.CreateSingleton();
		AtomManager.Instance.PrepareGame();

		// Two finished conditions in stage 0 raise the comeback strength to 2 and mark comebacks 1
		// and 2 of stage "0" as fresh.
		GameState.Instance.CheckCanCollectNewReward(0);
		Assert.Equal(0, butler.UnlockedComebackStage);
		Assert.Equal(2, butler.UnlockedComebackStrength);
		Assert.Equal(new[] { 1, 2 }, butler.FreshUnlockedComebacks["0"].List);
		Assert.True(GameState.Instance.IsFreshNewContentUnlocked());
		GameSettings.IsSomeFreshNewUnlock = false;

		// Resetting player 0's comebacks holds one weak comeback and the strong one, with no
		// MEDIOCRE entry at all.
		AtomManager.Instance.ResetPlayerComebacks(0);
		var held = AtomManager.Instance.CurrentPlayerComebacks[0];
		Assert.Equal("cb_butler_weak_1", Assert.Single(held[Atom.ComebackStrengthType.WEAK].List).ID);
		Assert.False(held.ContainsKey(Atom.ComebackStrengthType.MEDIOCRE));
		Assert.Equal("cb_butler_strong", Assert.Single(held[Atom.ComebackStrengthType.STRONG].List).ID);
	}
}
