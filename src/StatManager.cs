/*
 * SetStat records the end of a run, while UseUpGold and PurchaseGold change the balance. Every one
 * of these ends in WriteToDisk, which stores the scalars under fixed keys and the ranking under
 * numbered keys such as Rank_0 through Rank_9. ReadFromDisk rebuilds all of it at Awake and on
 * each store change event. The ranking lives in seven parallel lists, so every read, insert and
 * write must touch all seven at the same index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that keeps gems, best and total scores and a ten-slot ranking, mirrored to
/// DaldebexPrefer storage and re-read whenever that store reports a change.
/// </summary>
public class StatManager : MonoBehaviour
{
	public int bestDistance;
	public int totalDistance;
	
	public int bestKills;
	public int totalKills;
	
	public int bestCombo;
	
	public int golds;
	/// <summary>
	/// Lifetime gold earned. Spending never reduces it, and it is stored through SetScore rather
	/// than a named key.
	/// </summary>
	public long totalGolds;

	private static StatManager instance;
	/// <summary>
	/// Entry i of each list describes the same ranked run, ordered best first by listEXPForRank.
	/// </summary>
	public List<float> listEXPForRank			= new List<float>();
	public List<int> listStage				= new List<int>();
	public List<string> listEXP				= new List<string>();
	public List<string> listDistance		= new List<string>();
	public List<string> listKilled			= new List<string>();
	public List<string> listCombo			= new List<string>();
	public List<int> listCharacter			= new List<int>();
	
	public int BestStage
	{
		get
		{
			// The stage of the top-ranked run, or 1 when the ranking is empty. After a read the
			// list always has ten entries, so an unused top slot also gives 1.
			int bestStage = 1;
			if (listStage.Count > 0)
			{
				bestStage = listStage[0];
			}
				
			return bestStage;
		}
	}
	
	/// <summary>
	/// InsertScore sets didBreakRecord when a run lands at rank 0.
	/// </summary>
	public bool didBreakRecord;
	public bool didKillBoss;
	public bool didClearMission;
	public float expForRank;
	
	public static StatManager Instance
	{
	 	get
	 	{
	     	// Created on first access. AddComponent runs Awake immediately, so the data is already
	     	// loaded when Instance returns.
	     	if (instance == null)
	         	instance = new GameObject ("StatManager").AddComponent<StatManager>();
	     	return instance;
	 	}
	}
	
	// If it didn't exist, It would be created.
	public void EnsureExistance()
	{
	}
	
	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
		
		// Data is read before subscribing, so the first load does not depend on a change event.
		ReadFromDisk();

		DaldebexPrefer.keyValueStoreDidChangeEvent += DataChangedEvent;
	}
	
	public void OnApplicationQuit()
	{
		// Clearing the static reference keeps a later access from returning this instance after
		// shutdown.
		instance = null;
	}

	public void UseUpGold(int price)
	{
		// Saved immediately. The on-screen Gem Count label, if present, is updated after the save.
		golds -= price;
		
		WriteToDisk();
		
		GameObject goldText = GameObject.Find("Gem Count");
		if (goldText != null)
		{
			goldText.GetComponent<tk2dTextMesh>().text = golds.ToString();
			goldText.GetComponent<tk2dTextMesh>().Commit();
		}
	}

	public void PurchaseGold(int amount)
	{
		golds += amount;
		// Purchases raise both the balance and the lifetime total, whereas spending touches only
		// the balance.
		totalGolds += amount;
		
		WriteToDisk();
		
		GameObject goldText = GameObject.Find("Gem Count");
		if (goldText != null)
		{
			goldText.GetComponent<tk2dTextMesh>().text = golds.ToString();
			goldText.GetComponent<tk2dTextMesh>().Commit();
		}
		
		FlurryLogManager.Instance.LogSucceedGoldPurchase(amount);
	}

	public void SetStat(int golds, int distance, int kills, int combo, int stage, float exp)
	{
		// The parameter golds shadows the field, hence this.golds. The logging call at the end
		// receives the run's amount, not the balance.
		this.golds += golds;
		totalGolds += golds;
		
		// The best scores.
		bestDistance = Mathf.Max(bestDistance, distance);
		// Bests only rise: with bestKills 40 and a run of 25, bestKills stays 40.
		bestKills = Mathf.Max(bestKills, kills);
		bestCombo = Mathf.Max(bestCombo, combo);
		
		// The Total scores.
		totalKills += kills;
		// Totals accumulate every run. Below, exp is truncated to int for both the ranking and the
		// leaderboard, so 123.9 counts as 123.
		totalDistance += distance;
	
		// Ranking
		InsertScore
		(
			(int)exp,
			((int)exp).ToString(),
			distance.ToString(),
			kills.ToString(),
			combo.ToString(),
			stage
		);
		
		// Leader board.
		ReportScore((int)exp, bestDistance, totalDistance, bestKills, totalKills, bestCombo);
		
		// Quest
		ReportQuest();
		// Completed quests are saved before WriteToDisk persists the stats and ranking.
		AchievementManager.Instance.SaveWhatQuestsCompleted();
		
		WriteToDisk();
		
		// We log the previous stored logs when we are idle.
		FlurryLogManager.Instance.ProcessQueuedLogs();
		
		// Log the end.
		FlurryLogManager.Instance.LogGameEnded(golds, distance, kills, combo, stage, exp);
	}
	
	#region Ixrazo stuff
	void DataChangedEvent (ArrayList keys)
	{
		// Any change in the store reloads every field and the ranking, replacing the in-memory
		// values.
		ReadFromDisk();
	}
	#endregion
	
	#region Disk
	public void ReadFromDisk()
	{
		// Each missing key resets its field to 0 rather than keeping the current value.
		if (IsKeyExist("golds"))
		{
			golds = DaldebexPrefer.GetInt("golds");
		}
		else
		{
			golds = 0;
		}
		
		if (IsKeyExist("bestDistance"))
		{
			bestDistance = DaldebexPrefer.GetInt("bestDistance");
		}
		else
		{
			bestDistance = 0;
		}
		
		if (IsKeyExist("bestKills"))
		{
			bestKills = DaldebexPrefer.GetInt("bestKills");
		}
		else
		{
			bestKills = 0;
		}
		
		if (IsKeyExist("bestCombo"))
		{
			bestCombo = DaldebexPrefer.GetInt("bestCombo");
		}
		else
		{
			bestCombo = 0;
		}
		
		if (IsKeyExist("score"))
		{
			// totalGolds is read via GetScore, guarded by the score key, and truncated to int
			// before widening back to long.
			totalGolds = (int)(DaldebexPrefer.GetScore());
		}
		else
		{
			totalGolds = 0;
		}
		
		if (IsKeyExist("totalDistance"))
		{
			totalDistance = DaldebexPrefer.GetInt("totalDistance");
		}
		else
		{
			totalDistance = 0;
		}
		
		if (IsKeyExist("totalKills"))
		{
			totalKills = DaldebexPrefer.GetInt("totalKills");
		}
		else
		{
			totalKills = 0;
		}
		
		ReadFromDiskToListofStages();
	}
	
	public void WriteToDisk()
	{
		DaldebexPrefer.SetInt("golds", golds);
		
		// Score will be incremented.
		DaldebexPrefer.SetScore(totalGolds);
		
		DaldebexPrefer.SetInt("bestDistance", bestDistance);
		DaldebexPrefer.SetInt("bestKills", bestKills);
		DaldebexPrefer.SetInt("bestCombo", bestCombo);
		DaldebexPrefer.SetInt("totalDistance", totalDistance);
		DaldebexPrefer.SetInt("totalKills", totalKills);
		
		WriteToDiskFromListofStages();
	}
	#endregion
	
	#region ListofStages
	void ReadFromDiskToListofStages()
	{
		// Fresh lists are built on every read, so ranking entries beyond the ten stored slots are
		// dropped.
		listEXPForRank			= new List<float>();
		listStage				= new List<int>();
		listEXP					= new List<string>();
		listDistance			= new List<string>();
		listKilled				= new List<string>();
		listCombo				= new List<string>();
		listCharacter			= new List<int>();
		
		for (int i = 0; i < 10; ++i)
		{
			// A slot counts as stored only if its Rank key exists. The other six keys are then
			// read without their own checks.
			if (IsKeyExist(i))
			{
				// At step i each list holds exactly i items, so Insert at i appends.
				listEXPForRank.Insert			(i, DaldebexPrefer.GetFloat		(MakeNumberString("Rank",		i)));
				listStage.Insert				(i, DaldebexPrefer.GetInt			(MakeNumberString("Stage",		i)));
				listEXP.Insert					(i, DaldebexPrefer.GetString		(MakeNumberString("Exp",		i)));
				listDistance.Insert				(i, DaldebexPrefer.GetString		(MakeNumberString("Distance",	i)));
				listKilled.Insert				(i, DaldebexPrefer.GetString		(MakeNumberString("Killed",		i)));
				listCombo.Insert				(i, DaldebexPrefer.GetString		(MakeNumberString("Combo",		i)));
				listCharacter.Insert			(i, DaldebexPrefer.GetInt			(MakeNumberString("Leader",		i)));
			}
			else
			{
				// Empty slots get placeholders (rank 0, stage 1, "--" text and character -1), so
				// every list ends with ten entries.
				listEXPForRank.Add				(0f);
				listStage.Add					(1);
				listEXP.Add						("--");
				listDistance.Add				("--");
				listKilled.Add					("--");
				listCombo.Add					("--");
				listCharacter.Add				(-1);
			}
		}
	}
	
	void WriteToDiskFromListofStages()
	{
		// Writes slots 0 to 9 only, which needs at least ten entries per list. Entries past index
		// nine, added by InsertScore, are not stored and vanish on the next read.
		for (int i = 0; i < 10; ++i)
		{
			DaldebexPrefer.SetFloat				(MakeNumberString("Rank",		i), listEXPForRank[i]);
			DaldebexPrefer.SetInt					(MakeNumberString("Stage",		i), listStage[i]);
			DaldebexPrefer.SetString				(MakeNumberString("Exp",		i), listEXP[i]);
			DaldebexPrefer.SetString				(MakeNumberString("Distance",	i), listDistance[i]);
			DaldebexPrefer.SetString				(MakeNumberString("Killed",		i), listKilled[i]);
			DaldebexPrefer.SetString				(MakeNumberString("Combo",		i), listCombo[i]);
			DaldebexPrefer.SetInt					(MakeNumberString("Leader",		i), listCharacter[i]);
		}		
	}
	
	void InsertScore
	(
		float expForRank,
		string exp,
		string distance,
		string kills,
		string combo,
		int stage
	)
	{
		int index = 0;
		// The new run goes before the first strictly lower entry, so ties rank below older runs.
		// With ranks 500, 300, 300, 0 and exp 300, the index is 3.
		index = listEXPForRank.FindIndex(n => n < expForRank);
		// -1 means no entry is lower, so the run goes to the end.
		if (index == -1) index = listEXPForRank.Count;
		// Positions past 5 are pulled to 5, so such a run still enters the stored ten at the sixth
		// slot.
		if (index > 5) index = 5;

		// lastRank is zero-based, so 0 means a new best.
		GameManager.Instance.lastRank = index;
		
		if (index == 0) didBreakRecord = true;
		else			didBreakRecord = false;
		
		// All seven lists take the insert at the same index to stay aligned. Each grows by one and
		// is not trimmed here.
		listEXPForRank.Insert	(index,	expForRank);
		listStage.Insert		(index,	stage);
		listEXP.Insert			(index,	exp);
		listDistance.Insert		(index,	distance);
		listKilled.Insert		(index,	kills);
		listCombo.Insert		(index,	combo);
		// The leader's character type is stored as its integer value, and placeholders use -1.
		listCharacter.Insert	(index,	(int)GameManager.Instance.firstCharacterType);
	}
	#endregion
	
	#region GameCenter
	void ReportScore(int expForRank, int distance, int totalDistance, int kill, int totalKills, int combo)
	{
		// Six leaderboards: per-run exp, best and total distance, best and total kills, and best
		// combo.
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.EXP, expForRank);
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.Distance, distance);
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.TotalDistance, totalDistance);
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.Kills, kill);
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.TotalKills, totalKills);
		SocialPlatformManager.Instance.ReportScore(RungameLeaderboard.Combo, combo);
	}
	
	void ReportQuest()
	{
		// Reports the current quest's achievement key only when that quest is complete. Otherwise
		// nothing is sent.
		if (AchievementManager.Instance.IsCurrentQuestComplete())
		{
			SocialPlatformManager.Instance.ReportAchieve(AchievementManager.Instance.CurrentQuest.achievementKey);
		}
		else
		{
		}
	}
	#endregion
	
	#region Auxilaries
	string MakeNumberString(string header, int number)
	{
		// MakeNumberString("Rank", 3) gives Rank_3.
		return header + "_" + number.ToString();
	}
	
	bool IsKeyExist(int number)
	{
		// A slot's presence is decided by its Rank key alone.
		return DaldebexPrefer.HasKey(MakeNumberString("Rank", number));
	}
	
	bool IsKeyExist(string name)
	{
		return DaldebexPrefer.HasKey(name);
	}
	#endregion
}
