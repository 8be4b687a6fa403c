using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Game Center side of the social interface; quests finished offline and bought characters are
/// reported once the achievement list arrives.
/// </summary>
public class GameCenterPlatform : SocialPlatformInterface
{
	public bool isGameCenterAvail = false;
	public Dictionary<RungameLeaderboard, string> dictionaryOfLeaderboad;
	
	private List<string> listOfCompleteAchievement;
	private List<string> listOfCompleteQuest;
	
	public void Initialize()
	{
		// Runs before the availability check, so listOfCompleteQuest is never null when
		// ReportAchievement is called, even without Game Center.
		InitializeCompleteQuest();
		
		if( GameCenterBinding.isGameCenterAvailable() )
		{
			isGameCenterAvail = true;
			// automatically loads the local player's GameKit data
			GameCenterBinding.authenticateLocalPlayer();

			GameCenterBinding.showCompletionBannerForAchievements();

			// Preload the icon/title/description metadata for the achievements.
			GameCenterBinding.retrieveAchievementMetadata();
			GameCenterBinding.getAchievements();

			// Handlers are attached after the requests above, so a reply that arrives before this
			// line is not handled.
			GameCenterManager.achievementsLoaded += OnAchievementList;
			
			GameCenterManager.playerAuthenticated += OnAuthenticated;
		}
		else
		{
		}
		
		// Filled even when Game Center is unavailable, so ReportScore finds a key instead of
		// throwing on an empty table.
		SetDictionary();		
	}
	
	#region SocialPlatformInterface member function
	public void OpenLeaderboard()
	{
		GameCenterBinding.showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope.AllTime);
	}
	
	public void OpenAchievement()
	{
		GameCenterBinding.showAchievements();
	}
	
	public void ReportScore(RungameLeaderboard type, long score)
	{
		// Throws KeyNotFoundException for a leaderboard type not added in SetDictionary.
		GameCenterBinding.reportScore( score, dictionaryOfLeaderboad[type]);
	}
	
	public void ReportAchievement( string id )
	{
		//로딩 되었고 이미 완료된 업적 목록에 있다면 리포트하지 않는다
		if(listOfCompleteAchievement != null && listOfCompleteAchievement.Count > 0 && listOfCompleteAchievement.Exists(n => n == id))
		{
			return;
		}

		//로딩이 되었든지 아니든지 완료된 퀘스트 목록에 추가
		if(!listOfCompleteQuest.Exists(n => n.Equals(id)))
		{
			listOfCompleteQuest.Add(id);
		}
		
		// Actual reporting happens in OnAchievementList once the fetched list comes back.
		GameCenterBinding.getAchievements();		
	}
	
	
	public void ReportAchievement()
	{
		GameCenterBinding.getAchievements();
	}
	#endregion


	public void SetDictionary()
	{
		dictionaryOfLeaderboad = new Dictionary<RungameLeaderboard, string>();
		dictionaryOfLeaderboad.Add(RungameLeaderboard.EXP, "EXP");
        dictionaryOfLeaderboad.Add(RungameLeaderboard.Kills, "KILLS");		
		dictionaryOfLeaderboad.Add(RungameLeaderboard.TotalKills, "TOTAL_KILLS");
        dictionaryOfLeaderboad.Add(RungameLeaderboard.Distance, "DISTANCE");
		dictionaryOfLeaderboad.Add(RungameLeaderboard.TotalDistance, "TOTAL_DISTANCE");
        dictionaryOfLeaderboad.Add(RungameLeaderboard.Combo, "Combo");
	}
	
	
	/// <summary>
	/// Rebuilt from scratch on every load, so ids added locally before a reload are dropped.
	/// </summary>
	public void OnAchievementList(List<GameCenterAchievement> achievements)
	{
		listOfCompleteAchievement = new List<string>();
		
		//업적목록을 가져와서 완료된 업적목록을 만든다
		foreach (GameCenterAchievement achievement in achievements)
		{
			if(achievement.completed)
			{
				listOfCompleteAchievement.Add(achievement.identifier);
			}
		}

		//구매한 캐릭터 리스트 목록을 만든다
		foreach(CharacterType type in Enum.GetValues(typeof(CharacterType)))
		{
			if(CharacterUnlockAndPriceSystem.Instance.IsCharacterPurchased(type) && !listOfCompleteAchievement.Exists(n => n.Equals(type.ToString())))
			{
				ReportAchievementReally(type.ToString());
				// Added so a repeated purchase check in this pass does not report it twice.
				listOfCompleteAchievement.Add(type.ToString());//구매한 캐릭터 업적완료를 알린다
			}
		}
		
		//완료된 퀘스트 목록이 실제 완료된 업적 목록과 동기화가 되있는지 확인한다.
		foreach(string completedQuest in listOfCompleteQuest)
		{
			// Quests queued while offline or before loading are reported only if the server does
			// not already list them as completed.
			if(!listOfCompleteAchievement.Exists(n => n.Equals(completedQuest))) //퀘스트가 완료 되버린 채로 끊긴 상태 리포트를 해준다!
			{
				ReportAchievementReally(completedQuest);
			}
			else
			{
			}
		}
	}
	
	public void OnAuthenticated()
	{
		//로그인 됬을 때 동작할 함수
		ReportAchievement();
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
	
	private void ReportAchievementReally(string id)
	{
		GameCenterBinding.reportAchievement( id, 100.0f );
	}
}
