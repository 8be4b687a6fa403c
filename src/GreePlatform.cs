/*
 * Ties the game's leaderboards and achievements to GREE, gated by a stored yes/no choice from the
 * player. Initialize reads that choice or asks for it in an Android alert, and a "use" answer
 * calls Initialize again to build the ID tables, collect pending quests and log in. Achievements
 * can only be unlocked from a loaded list: ReportAchievement fetches the list, and
 * OnAchievementList caches the unfinished ones, then reports purchased characters and pending
 * quests. The public calls do nothing while userWantGree is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GreeLeaderboardItem
{
    /// <summary>
    /// Key into leaderboardIDTable; the spelling is used as it stands.
    /// </summary>
    public RungameLeaderboard leaderbard;
	public string id;
}

[Serializable]
public class GreeAchievementItem
{
	public string localID;
	public string greeID;
}

public class GreePlatform : MonoBehaviour , SocialPlatformInterface
{
	/// <summary>
	/// Serialized mappings; InitializeIDTables copies them into the lookup dictionaries, so later
	/// duplicates overwrite earlier ones.
	/// </summary>
	public GreeLeaderboardItem[] leaderboardIDs;
	public GreeAchievementItem[] achievementIDs;
	private List<string> listOfCompleteAchievement;
	private List<string> listOfCompleteQuest;
	
	private Dictionary<RungameLeaderboard, string> leaderboardIDTable = new Dictionary<RungameLeaderboard, string>();
	private Dictionary<string, string> localToGreeAchieveIDTable = new Dictionary<string, string>();
	private Dictionary<string, string> greeToLocalAchieveIDTable = new Dictionary<string, string>();
	/// <summary>
	/// Unfinished achievements from the last loaded list, keyed by local ID; only IDs found here
	/// can be unlocked.
	/// </summary>
	private Dictionary<string, Gree.Achievement> achievementTable = new Dictionary<string, Gree.Achievement>();
	private bool userWantGree = false;
	/// <summary>
	/// Keeps repeated Initialize calls from initializing GREE and logging in twice.
	/// </summary>
	private bool isInited = false;
	
	/// <summary>
	/// Raised only after a button choice in the alert, not on cancel.
	/// </summary>
	public System.Action PopUpDisclosed;
	
	public bool UserWantGree
	{
		get { return userWantGree;}
	}
	
	public void Initialize()
	{
		if(ShouldUseGree())
		{
			if(isInited == false)//여러 곳에서 초기화를 호출할 수 있으므로
			{
				isInited = true;
				InitializeIDTables();
				InitializeCompleteQuest();
				Gree.Platform.Initialize();
				Gree.Authorizer.Login((user)=>{});
				
			}
		}
	}
	
	
	#region GreeUseCheck
	/// <summary>
	/// With no stored "Use_Gree" key it shows the alert and returns false, so GREE starts only
	/// later, from OnUserWantGree.
	/// </summary>
	private bool ShouldUseGree()
	{
		//그리창에 띄울지 말지 결정하는 부분

		if(DaldebexPrefer.HasKey("Use_Gree"))
		{
			int useGree = DaldebexPrefer.GetInt("Use_Gree");
			if(useGree != 0)
			{
				userWantGree = true;
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			ShowUseGreePopup();
			return false;
		}
	}
	
	public void ShowUseGreePopup()
	{
		TextLocalizationManager tlm = GameObject.Find("LocalizationManager").GetComponent<TextLocalizationManager>();
		EtceteraAndroidManager.alertButtonClickedEvent += OnUserWantGree;
		EtceteraAndroidManager.alertCancelledEvent += OnCancel;

		// The button texts matter: OnUserWantGree decides by comparing the clicked label with
		// GreeUseText.
		EtceteraAndroid.showAlert("GREE", tlm.GreeUseAsk(), tlm.GreeUseText(), tlm.GreeDontUseText());	
	}
	
	private void OnUserWantGree(string button)
	{
		TextLocalizationManager tlm = GameObject.Find("LocalizationManager").GetComponent<TextLocalizationManager>();
		if(button == tlm.GreeUseText())
		{
			DaldebexPrefer.SetInt("Use_Gree", 1);
			userWantGree = true;
			// The key is now stored as 1, so this Initialize passes ShouldUseGree and starts GREE.
			Initialize();
		}
		else
		{
			DaldebexPrefer.SetInt("Use_Gree", 0);
			userWantGree = false;
		}
		UnregisterAlertEvent();
		if(PopUpDisclosed != null)
		{
			PopUpDisclosed.Invoke();
		}
	}

	/// <summary>
	/// Stores nothing, so the next Initialize asks again.
	/// </summary>
	private void OnCancel()
	{
		UnregisterAlertEvent();
	}
	
	private void UnregisterAlertEvent()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= OnUserWantGree;
		EtceteraAndroidManager.alertCancelledEvent -= OnCancel;
	}
	#endregion
	

		
	#region SocialPlatformInterface member function
	public void OpenLeaderboard()
	{
		if(!userWantGree) return;
		
		Hashtable args = new Hashtable();
		args.Add("KeyMode", "2");
		Gree.Dashboard.Launch(args);
	}
	
	public void OpenAchievement()
	{
		if(!userWantGree) return;
		
		Hashtable args = new Hashtable();
		args.Add("KeyMode", "4");
		Gree.Dashboard.Launch(args);
	}
	
	public void ReportScore(RungameLeaderboard type, long score)
	{
		if(!userWantGree) return;
		
		// Throws KeyNotFoundException when the type has no entry in leaderboardIDs.
		Gree.Leaderboard.ReportScore(score, leaderboardIDTable[type], (boolean)=>{Debug.Log("Report Succeed");}, (str)=>{Debug.Log("Report Failed:" + str);});
	}
	
	public void ReportAchievement( string id )
	{

		if(!userWantGree) return;
		
		// A non-empty table means a list is already loaded, so the ID is unlocked directly. If the
		// ID is finished or unknown, ReportAchievementReally does nothing.
		if(achievementTable.Count !=0) //그리 사용할 떼는 이것으로 판별해야한다
		{
			ReportAchievementReally(id);
			return;
		}
		
		//로딩 되었고 이미 완료된 업적 목록에 있다면 리포트하지 않는다
		if(listOfCompleteAchievement != null && listOfCompleteAchievement.Count > 0 && listOfCompleteAchievement.Exists(n => n == id))
		{
			return;
		}

		//로딩이 되었든지 아니든지 완료된 퀘스트 목록에 추가
		if(!listOfCompleteQuest.Exists(n => n.Equals(id)))
		{
			// Kept as pending so OnAchievementList reports it once the list arrives.
			listOfCompleteQuest.Add(id);
		}
		
		Gree.Achievement.LoadAchievements(OnAchievementList);		
	}
	#endregion
	
	#region member function

	private void InitializeIDTables()
	{
		foreach(GreeLeaderboardItem leaderboard in leaderboardIDs)
		{
			leaderboardIDTable[leaderboard.leaderbard] = leaderboard.id;
		}
		
		foreach(GreeAchievementItem achievement in achievementIDs)
		{
			localToGreeAchieveIDTable[achievement.localID] = achievement.greeID;
			greeToLocalAchieveIDTable[achievement.greeID] = achievement.localID;
		}
	}
	
	//GREE는 업적 목록을 가져올 때만 업적 달성이 가능하다!
	private void OnAchievementList(UnityEngine.SocialPlatforms.IAchievement[] achievements)
	{
		achievementTable.Clear();
		listOfCompleteAchievement = new List<string>();
		
		//업적목록을 가져와서 완료된 업적목록을 만든다
		foreach (UnityEngine.SocialPlatforms.IAchievement achievement in achievements)
		{
			if(achievement.completed)
			{
				// Every GREE ID in the list must appear in achievementIDs, or this indexer throws.
				listOfCompleteAchievement.Add(greeToLocalAchieveIDTable[achievement.id]);
			}
			else
			{
				achievementTable[greeToLocalAchieveIDTable[achievement.id]] = (Gree.Achievement)achievement;
			}
		}
		
		
		//구매한 캐릭터 리스트 목록을 만든다
		foreach(CharacterType type in Enum.GetValues(typeof(CharacterType)))
		{
			// The character type name serves as the local achievement ID, e.g. a purchased type is
			// reported under its own name.
			if(CharacterUnlockAndPriceSystem.Instance.IsCharacterPurchased(type) && !listOfCompleteAchievement.Exists(n => n.Equals(type.ToString())))
			{
				ReportAchievementReally(type.ToString());
				listOfCompleteAchievement.Add(type.ToString());//구매한 캐릭터 업적완료를 알린다
			}
		}

		//완료된 퀘스트 목록이 실제 완료된 업적 목록과 동기화가 되있는지 확인한다.
		foreach(string completedQuest in listOfCompleteQuest)
		{
			// Catches quests completed earlier whose report was never delivered.
			if(!listOfCompleteAchievement.Exists(n => n.Equals(completedQuest))) //퀘스트가 완료 되버린 채로 끊긴 상태 리포트를 해준다!
			{
				ReportAchievementReally(completedQuest);
			}
			else
			{
			}
		}
	}
	
	private void InitializeCompleteQuest()
	{
		listOfCompleteQuest = new List<string>();
	
		//조건이 만족되여 완료는 되었으나 아직 리포트를 하지 않은 퀘스트를 완료된 상황으로 가정한다
		foreach(QuestItem quest in AchievementManager.Instance.completedQuests)
		{
			listOfCompleteQuest.Add(quest.achievementKey);
		}
	}

	private void ReportAchievementReally(string achieveId)
	{
		Gree.Achievement achievement;
		// A missing ID leaves achievement null, so completed or unloaded achievements are silently
		// skipped.
		achievementTable.TryGetValue(achieveId, out achievement);

		if(achievement != null)
		{
			achievement.percentCompleted = 100;
			achievement.ReportProgress((succeed)=>{});
			EtceteraAndroid.showToast("\"" + achievement.achievementDescription.title + "\" is unlocked!", true);			
		}
	}
	#endregion
}
