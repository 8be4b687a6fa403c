public partial class QuestItem {
	#region Member Variable

	#endregion

	#region Functions for QuestItem
	/// <summary>
	/// The quest is done once the tracked counter reaches the goal: a jump quest with goal 30
	/// completes at 30 jumps.
	/// </summary>
	public bool CheckIsQuestCompleted(AchievementGoalCount goalCount) 
	{
		return goal <= ValueOfInterest( goalCount );
	}

	/// <summary>
	/// Maps the quest type to its AchievementGoalCount counter. A type that is not listed reads 0,
	/// so such a quest completes only with a goal of 0 or less.
	/// </summary>
	public int ValueOfInterest(AchievementGoalCount goalCount) 
	{
		switch(type) 
		{
		case QuestType.combo:	  return goalCount.combos;
		case QuestType.jump:	  return goalCount.jumps;
		case QuestType.doubleJump: return goalCount.doubleJumps;
		case QuestType.boss:	  return goalCount.bossKills;
		case QuestType.ruby:	  return goalCount.rubys;
		case QuestType.totalKills: return goalCount.kills;
		case QuestType.flame:		return goalCount.flameKills;
		case QuestType.goblin:		return goalCount.goblinKills;
		case QuestType.spider:		return goalCount.spiderKills;
		case QuestType.ice:		return goalCount.iceKills;
		case QuestType.slime:		return goalCount.slimeKills;
		case QuestType.skeleton:	return goalCount.skeletonKills;
		case QuestType.berserker:	return goalCount.berserker;
		case QuestType.portal:	return goalCount.portal;
		}
		return 0;
	}
	#endregion
}
