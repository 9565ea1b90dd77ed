using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Save data and campaign progress. The data is read from a JSON file under
/// Application.persistentDataPath when the object wakes and written back by Save().
/// </summary>
public class GameState : MonoBehaviour
{
	[Serializable]
	public class GameData
	{
		[Serializable]
		public class GameStatsData
		{
			public int TotalCliffhangers;
			public float TotalTimeInGame;
			public float BestInsultScore;
			public int TotalCombos;
			public int TotalComebacksUsed;
		}

		[Serializable]
		public class StageData
		{
			public IntList FinishedConditions = new IntList();
			public IntList FreshFinishedConditions = new IntList();
			public string OpponentGentelmanID;
			public GameStatsData StageStats = new GameStatsData();
		}

		[Serializable]
		public class GentelmanData
		{
			/// <summary>
			/// Comeback table level (as a string) → strength indices unlocked but not yet shown.
			/// </summary>
			public Dictionary<string, IntList> FreshUnlockedComebacks = new Dictionary<string, IntList>();
			public List<StageData> CampaignStageData = new List<StageData>();
			public int UnlockedComebackStage;
			public int UnlockedComebackStrength;

			/// <summary>
			/// Marks the campaign stages up to stageIndex as reached: each gets its StageData with
			/// the opponent of its SingleMode row.
			/// </summary>
			public void ReachStage(int stageIndex)
			{
				for (int i = CampaignStageData.Count; i <= stageIndex; i++)
				{
					StageData stage = new StageData();
					stage.OpponentGentelmanID = Google2u.SingleMode.Instance.Rows[i]._OpponentID;
					CampaignStageData.Add(stage);
				}
			}
		}

		public Dictionary<string, GentelmanData> Gentelmans = new Dictionary<string, GentelmanData>();

		/// <summary>
		/// The fighter's progress, created when missing. CampaignStageData holds the stages the
		/// fighter has reached; the first stage is always reached.
		/// </summary>
		public GentelmanData GetOrGreateGentelman(string id)
		{
			GentelmanData data;
			if (!Gentelmans.TryGetValue(id, out data))
			{
				data = new GentelmanData();
				Gentelmans.Add(id, data);
			}
			data.ReachStage(0);
			return data;
		}
	}

	public static GameState Instance;
	public static bool KillingApp;

	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

	public GameData Data;
	public GameData.GameStatsData LastGameStats = new GameData.GameStatsData();
	public List<string> ConditionsTexts = new List<string>();

	bool ApplicationQuitting;

	string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "gamestate.json"); }
	}

	void Awake()
	{
		Instance = this;
		Data = null;
		if (File.Exists(SavePath))
		{
			Data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(SavePath), JsonOptions);
		}
		if (Data == null)
		{
			Data = new GameData();
		}
	}

	void OnApplicationQuit()
	{
		ApplicationQuitting = true;
		KillingApp = true;
		Save();
	}

	public bool IsApplicationQuitting()
	{
		return ApplicationQuitting;
	}

	public GameData GetData()
	{
		return Data;
	}

	public void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonSerializer.Serialize(Data, JsonOptions));
	}

	/// <summary>
	/// Zero-based campaign stage the fighter has reached: the stages in a row with at least one
	/// finished condition, at most the last stage.
	/// </summary>
	public int GetCurrentStage(string gentelmanId)
	{
		int stage = 0;
		GameData.GentelmanData data;
		if (Data.Gentelmans.TryGetValue(gentelmanId, out data))
		{
			while (stage < data.CampaignStageData.Count && data.CampaignStageData[stage].FinishedConditions.List.Count > 0)
			{
				stage++;
			}
		}
		return Mathf.Min(stage, Google2u.SingleMode.Instance.Rows.Count - 1);
	}

	public bool IsCareerCompleted(string gentelmanId)
	{
		GameData.GentelmanData data;
		if (!Data.Gentelmans.TryGetValue(gentelmanId, out data) || data.CampaignStageData.Count < Google2u.SingleMode.Instance.Rows.Count)
		{
			return false;
		}
		foreach (GameData.StageData stage in data.CampaignStageData)
		{
			if (stage.FinishedConditions.List.Count == 0)
			{
				return false;
			}
		}
		return true;
	}

	public bool IsFreshNewContentUnlocked()
	{
		return GameSettings.IsSomeFreshNewUnlock;
	}

	/// <summary>
	/// Prepares campaign stage stageIndex: its scene, its opponent and its condition texts, and
	/// marks it reached by the first fighter.
	/// </summary>
	public void SetupScene(int stageIndex)
	{
		Data.GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId()).ReachStage(stageIndex);
		Google2u.SingleModeRow row = Google2u.SingleMode.Instance.Rows[stageIndex];
		GameSettings.Instance.SceneId = row._SceneID;
		GameSettings.Instance.CurrentCampaignStageIndex = stageIndex;
		GameSettings.Instance.SetGentelmanTwoId(row._OpponentID);
		ConditionsTexts = new List<string> { row._Condition1, row._Condition2, row._Condition3 };
	}

	/// <summary>
	/// Unlocks the comebacks whose parrot requirement the first fighter's golden parrots now meet,
	/// walking the unlock table on from the last unlocked level and strength. Each unlock is
	/// marked fresh and counted in GameSettings.FreshUnlockedComebacksInLastGame.
	/// </summary>
	public void CheckCanCollectNewReward(int stageIndex)
	{
		GameData.GentelmanData data = Data.GetOrGreateGentelman(GameSettings.Instance.GetGentelmanOneId());
		int parrots = Parrots(data);

		List<Dictionary<string, int>> required = ComebackManager.Instance.RequiredOscars2StrangthValue;
		int level = data.UnlockedComebackStage;
		int strength = data.UnlockedComebackStrength + 1;
		while (true)
		{
			if (strength >= Atom.ComebackTypesCount)
			{
				level++;
				strength = 0;
			}
			if (level >= required.Count || required[level][Atom.IntToComebackStrengthName(strength)] > parrots)
			{
				break;
			}
			data.UnlockedComebackStage = level;
			data.UnlockedComebackStrength = strength;
			string key = level.ToString();
			if (!data.FreshUnlockedComebacks.ContainsKey(key))
			{
				data.FreshUnlockedComebacks.Add(key, new IntList());
			}
			data.FreshUnlockedComebacks[key].List.Add(strength);
			GameSettings.Instance.FreshUnlockedComebacksInLastGame++;
			GameSettings.IsSomeFreshNewUnlock = true;
			strength++;
		}
	}

	/// <summary>
	/// Keeps each fighter's unlocked comeback level and strength inside the unlock table.
	/// </summary>
	public void FixComebacksInState()
	{
		int levels = ComebackManager.Instance.RequiredOscars2StrangthValue.Count;
		foreach (GameData.GentelmanData data in Data.Gentelmans.Values)
		{
			if (data.UnlockedComebackStage >= levels)
			{
				data.UnlockedComebackStage = levels - 1;
				data.UnlockedComebackStrength = Atom.ComebackTypesCount - 1;
			}
			data.UnlockedComebackStrength = Mathf.Clamp(data.UnlockedComebackStrength, 0, Atom.ComebackTypesCount - 1);
		}
	}

	/// <summary>
	/// Grants the golden parrot achievements: the first parrot, and every parrot of one fighter's
	/// campaign.
	/// </summary>
	public void CheckParrotsAchievements()
	{
		foreach (GameData.GentelmanData data in Data.Gentelmans.Values)
		{
			int parrots = Parrots(data);
			if (parrots > 0)
			{
				Achievements.AchievementService.Unlock("FIRST_GOLDEN_PARROT");
			}
			if (parrots >= Google2u.SingleMode.Instance.rowNames.Length * 3)
			{
				Achievements.AchievementService.Unlock("ALL_GOLDEN_PARROTS");
			}
		}
	}

	/// <summary>
	/// The fighter's golden parrots: the finished conditions of its stages.
	/// </summary>
	static int Parrots(GameData.GentelmanData data)
	{
		return System.Linq.Enumerable.Sum(data.CampaignStageData, stage => stage.FinishedConditions.List.Count);
	}

	public void UpdateGlobalRankingPlace()
	{
		Achievements.AchievementService.RequestGlobalRankingPlace();
	}

	/// <summary>
	/// Loads the scene of the stage SetupScene prepared.
	/// </summary>
	public void LoadScene()
	{
		GameSettings.Instance.LoadScene(Google2u.SceneList.Instance.GetRow(GameSettings.Instance.SceneId)._UnitySceneName, true);
	}

	/// <summary>
	/// The scenes this player can fight on: every scene of SceneList.
	/// </summary>
	public StringList GetAvailableScenes()
	{
		StringList scenes = new StringList();
		scenes.List.AddRange(Google2u.SceneList.Instance.rowNames);
		return scenes;
	}

	public string GetAvailableScenesAsJson()
	{
		return JsonUtility.ToJson(GetAvailableScenes());
	}

	/// <summary>
	/// Tells the opponent this player's match version.
	/// </summary>
	public void NetSentMyState(PhotonView view)
	{
		if (!view)
		{
			Debug.LogError("NetSentMyState - !view");
			return;
		}
		view.RPC("OnOpponentState", PhotonTargets.Others, GameSettings.Instance.CurrentMatchVer);
	}
}
