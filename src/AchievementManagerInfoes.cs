/*
 * Data shapes that the quest JSON is deserialized into; QuestItem.Create copies each
 * QuestItemDummy's fields onto a QuestItem.
 */
using System;

public class AchievementManangerInfo {
	#region Member Variable
	public QuestItemDummy[] normal_quest;
	public QuestItemDummy[] random_quest;
	public int[] rewards;
	public int[] ratioOfAppear;
	
	#endregion
}

public class QuestItemDummy {
	#region Member Variable

	public int tier;
	public int goal;
	public FaceOfQuest face;
	public QuestType type;
	public String questName;
	
	public String missionInfoKey;
	public String achievementKey;
	public String saveKey;

	#endregion
}
