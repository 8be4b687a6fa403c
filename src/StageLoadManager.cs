/*
 * Plain C# singleton that picks a random stage scene and loads it additively, avoiding repeats
 * through a blacklist.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageLoadManager {

	

	static StageLoadManager instance;
	public int totalNumber = 2;
	public Dictionary<string, bool> blackList = new Dictionary<string, bool>(); 
	public List<string> listOfStage = new List<string>();

	public StageLoadManager () {
		// Only the first instance fills the list and becomes Instance; the Instance getter relies
		// on this assignment.
		if (instance != null) return;
		listOfStage = new List<string>();
		listOfStage.Add("IceStage");
		listOfStage.Add("SummerStage");
		listOfStage.Add("SpringStage");
		listOfStage.Add("FallStage");
		listOfStage.Add("MagmaStage");
		totalNumber = listOfStage.Count;
		ResetBlackList();
		instance = this;
	}
	
	public static StageLoadManager Instance {
		get {
			if (instance == null) {
				new StageLoadManager ();
			}
			return instance;
		}
	}

	public void LoadStage() {
		List<string> tmp = null;
		tmp = listOfStage.FindAll (delegate(string n) { return !blackList.ContainsKey(n);});
		
		string s = tmp[Random.Range(0,tmp.Count)];
		// With five stages, the fifth pick takes the last free one. The list then clears and keeps
		// only that stage, so it cannot come up on the next pick.
		if (blackList.Count >=  totalNumber - 1) {
			ResetBlackList();
		}
		blackList[s] = true;
		LoadStage(s);
	}
	
	public void LoadStage(string stageName) {
		Application.LoadLevelAdditive(stageName);
	}
	
	void ResetBlackList() {
		blackList = new Dictionary<string, bool>();
	}
}
