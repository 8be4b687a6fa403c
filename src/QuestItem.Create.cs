/*
 * Builds a QuestItem on a new GameObject named after the quest and copies every field from the
 * deserialized definition.
 */
using UnityEngine;

public partial class QuestItem : MonoBehaviour {
	public static QuestItem Create(QuestItemDummy dummy) {
		var q = new GameObject(dummy.questName).AddComponent<QuestItem> ();
		
		q.tier = dummy.tier;
		q.goal = dummy.goal;
		q.face = dummy.face;
		q.type = dummy.type;
		q.questName = dummy.questName;	
		q.missionInfoKey = dummy.missionInfoKey;
		q.achievementKey = dummy.achievementKey;
		q.saveKey = dummy.saveKey;
		
		return q;
	}
}
