/*
 * Quest definition fields: tier indexes the manager's reward and weight arrays, and saveKey names
 * the stored completion flag.
 */
using System;
using UnityEngine;

public partial class QuestItem : MonoBehaviour {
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
