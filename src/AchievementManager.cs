/*
 * Keeps one persistent quest manager that loads quest definitions from a JSON resource, restores
 * which normal quests are done from DaldebexPrefer keys, and chooses the active quest. SetNewQuest
 * picks the lowest-tier unfinished normal quest; once none remain, it picks a weighted random
 * quest. CheckAndCompleteQuest asks the current QuestItem to compare its counter in the shared
 * AchievementGoalCount against its goal and, on success, pays the tier's reward into the game's
 * golds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using JsonFx.Json;

public class AchievementManager : MonoBehaviour
{
	//singleton
	private static AchievementManager instance;
	/// <summary>
	/// Resolves the instance lazily: it reuses the component on a scene object named
	/// AchievementManager, adds the component to that object, or creates the object.
	/// </summary>
	public static AchievementManager Instance {
		get {
			if (instance == null) {
				GameObject achievementManager = GameObject.Find ("AchievementManager");
				if (achievementManager != null) {
					AchievementManager manager = achievementManager.GetComponent<AchievementManager> ();
					if (manager != null)
						instance = manager;
					else {
						instance = achievementManager.AddComponent<AchievementManager> ();
					}
				} else {
					instance = new GameObject ("AchievementManager").AddComponent<AchievementManager> ();
				}
			}
			return instance;
		}
	}

	//~singleton
	
	//achievement info
	public AchievementGoalCount goalCount;
	public List<QuestItem> completedQuests = new List<QuestItem>();
	/// <summary>
	/// Both arrays are indexed by quest tier: rewardsOfTier gives the gold paid on completion, and
	/// ratioOfTierForRandomQuest gives each tier's weight in random picks.
	/// </summary>
	public int[] rewardsOfTier;
	public int[] ratioOfTierForRandomQuest;
	public QuestItem[] normalQuests;
	public QuestItem[] randomQuests;
	public bool shouldResetOnLoad;
	public QuestItem forcedNextQuest;
	public QuestItem currentQuest;
	public QuestItem CurrentQuest { get { return currentQuest; } }
	public int ValueOfVariableToTrack { get { return currentQuest.ValueOfInterest (goalCount); } }
	
	/// <summary>
	/// Cleared after each fresh random pick; while it is false, a random current quest is handed
	/// back again instead of being replaced.
	/// </summary>
	public bool isRandomQuestResetEnabled;
	public bool IsRandomQuestResetEnabled {
		set { isRandomQuestResetEnabled = value; }
		get { return isRandomQuestResetEnabled;}
	}
	
	//unity functions
	public void Awake() {
		// DontDestroyOnLoad keeps the manager across scene loads. The quest objects must exist
		// before completion flags are read. With shouldResetOnLoad, the saved flags are zeroed
		// only after a quest has already been chosen.
		DontDestroyOnLoad (gameObject);
		
		LoadQuestData ();
		LoadWhatQuestsCompleted ();
	
		SetNewQuest ();
		
		DaldebexPrefer.keyValueStoreDidChangeEvent += DataChangedEvent;
		
		if (shouldResetOnLoad) {
			ClearWhatQuestsCompleted();
		}
	}

	//public functions
	public void LoadQuestData() {
		TextAsset textAsset = Resources.Load("QuestInfo/QuestInfo") as TextAsset;
		var text = textAsset.text;

		var reader = new JsonFx.Json.JsonReader(text);
		AchievementManangerInfo questInfo = reader.Deserialize<AchievementManangerInfo> ();
		rewardsOfTier = questInfo.rewards;
		ratioOfTierForRandomQuest = questInfo.ratioOfAppear;
		normalQuests = new QuestItem[questInfo.normal_quest.Length];
		randomQuests = new QuestItem[questInfo.random_quest.Length];

		GameObject container = new GameObject("Quests");
		container.transform.parent = this.transform;
		for ( int i = 0; i < questInfo.normal_quest.Length; i++ ) {
			normalQuests[i] = QuestItem.Create(questInfo.normal_quest[i]);
			normalQuests[i].transform.parent = container.transform;
		}
		
		for ( int i = 0; i < questInfo.random_quest.Length; i++ ) {
			randomQuests[i] = QuestItem.Create(questInfo.random_quest[i]);
			randomQuests[i].transform.parent = container.transform;
		}
	}
	
	/// <summary>
	/// Rebuilds the completed list from stored flags, which also drops completed random quests, and
	/// then reselects the quest. It also runs on every DaldebexPrefer change event.
	/// </summary>
	public void LoadWhatQuestsCompleted() {
		if (normalQuests == null || normalQuests.Count() < 1) {
			// already reset
			return;
		}
		
		completedQuests.Clear(); //가끔씩 다시 불러야되기때문에 다시 리스트 비워준다
		
		foreach (var q in normalQuests) {			
			var key = q.saveKey;
			if (DaldebexPrefer.HasKey(key) && DaldebexPrefer.GetInt(key) == 1) {
				completedQuests.Add(q);
			}
		}
		
		SetNewQuest ();
	}
	
	/// <summary>
	/// Writes 1 or 0 under every normal quest's saveKey; random quests are never stored.
	/// </summary>
	public void SaveWhatQuestsCompleted() {
		foreach (var q in normalQuests) {
			if (CheckIsQuestCompleted (q)) {
				DaldebexPrefer.SetInt (q.saveKey, 1);
			} else {
				DaldebexPrefer.SetInt (q.saveKey, 0);
			}
		}
	}
	
	public void ClearWhatQuestsCompleted() {
		completedQuests.Clear ();
		SaveWhatQuestsCompleted ();
	}

	/// <summary>
	/// forcedNextQuest wins outright. Otherwise, random quests are removed from the completed list
	/// so they can be won again, and the first unfinished normal quest of the lowest tier becomes
	/// current.
	/// </summary>
	public void SetNewQuest() {
		if (forcedNextQuest != null) {
			currentQuest = forcedNextQuest;
			return;
		}
		
		var previousQuest = currentQuest;
		
		//금별미션에 빠진 돌별 퀘스트 다시 살리기
		foreach( var q in randomQuests) {
			if (completedQuests.Contains(q)) {
				completedQuests.Remove(q);
			}
		}
		
		//새로운 일반 퀘스트 찾기
		var tier = int.MaxValue;		
		QuestItem newNormalQuest = null;
		// The strict comparison keeps the first match on ties: unfinished tiers 2, 0, 0 select the
		// first tier-0 quest.
		foreach (var q in normalQuests) {
			if (!CheckIsQuestCompleted (q)) {
				//가장 낮은 Tier의 미션 찾기
				if(tier > q.tier) {
					tier = q.tier;
					newNormalQuest = q;
				}
			}
		}
		
		currentQuest = newNormalQuest;
		
		//일반 퀘스트가 다 끝났다는 말임. 더이상 일반 퀘스트는 없다는 말.
		if (currentQuest == null) {
			//이전 미션이 랜덤 퀘스트가 아니거나, 다시 산출해도 된다 했으면 다시 산출하지
			if (isRandomQuestResetEnabled || !randomQuests.Contains(previousQuest)) {
				//이전 퀘하고 다른 거 찾을 때까지 확률대로 산줄
				do{
					// The redraw repeats until the pick differs from the previous quest in both
					// goal and type.
					currentQuest = GetRandomQuestByRatio();
					//이전 퀘 자체가 null이면 다른 거 찾을 필요가 없다.
					if (previousQuest == null) {
						break;
					}
				}while(previousQuest.goal == currentQuest.goal || previousQuest.type == currentQuest.type);
				
				isRandomQuestResetEnabled = false;
			} else {//아니면 이전 미션 다시 던져준다.
				currentQuest = previousQuest;
			}
		}
	}

	public void CheckAndCompleteQuest() {
		if (CheckIsQuestCompleted (currentQuest)) {
			return; //if already completed, return
		}

		if (currentQuest.CheckIsQuestCompleted (goalCount)) {
			CompleteQuest(currentQuest);
		}
	}
	
	/// <summary>
	/// Adding the quest to completedQuests is what marks it done. The reward is looked up by tier,
	/// so tier must index rewardsOfTier, and a GUIManager object must exist in the scene.
	/// </summary>
	public void CompleteQuest(QuestItem quest) {
		if (OptionManager.Instance.EffectSound)
			audio.Play();
		
		completedQuests.Add (quest);

		var reward = rewardsOfTier[quest.tier];
		GameManager.Instance.golds += reward;
		
		GameObject.Find("GUIManager").GetComponent<GUIManager>().ShowMissionClear(reward);
	}
	
	public bool IsCurrentQuestComplete() {
		return CheckIsQuestCompleted (currentQuest);
	}
	
	//private functions
	private bool CheckIsQuestCompleted(QuestItem item) {
		return completedQuests.Contains(item);
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}
	
	//고금별 맞춰보기 위해 테스트 중에 다른 유저의 데이터 변화를 체크
	private void DataChangedEvent(ArrayList keys) {
		LoadWhatQuestsCompleted(); //기본 미션 최신화
	}
	
	/// <summary>
	/// Picks a tier by weight, then a random quest within that tier. With weights 5, 3, 2 the sum
	/// is 10 and randNum lies in 0..9; randNum 6 passes the running total 5 and stops at 8, which
	/// selects tier 1. A tier with no random quests causes a fresh draw.
	/// </summary>
	private QuestItem GetRandomQuestByRatio() {
		//배열 전체 값
		var wholeCount = ratioOfTierForRandomQuest.Sum();
		//다 더한 만큼의 Random Int 선정
		var randNum = UnityEngine.Random.Range (0, wholeCount);

		var currCount = 0;
		var selectedTier = 0;
		
		//random 비율
		foreach (var ratioTier in ratioOfTierForRandomQuest.Select((v, i) => new { Ratio = v, Tier = i }) ) {
			currCount += ratioTier.Ratio;
			if(randNum < currCount ) {
				selectedTier = ratioTier.Tier;
				break;
			}
		}
		//해당 티어의 미션들만 모아준다.
		var questsOfTier = randomQuests.Where(q => q.tier == selectedTier);
		if( questsOfTier.Count() == 0 ) {
			return GetRandomQuestByRatio();
		}
		var index = UnityEngine.Random.Range(0, questsOfTier.Count());
		
		//포함된 미션 중 랜덤으로 던져준다.
		return questsOfTier.ElementAt(index);
	}
}
