/*
 * Fills the stats scene with lifetime records and a high-score table built from parallel text
 * lists. Depending on whether the scene was entered from a game, it shows either this run's gem
 * count or a plain stats title. Start runs ShowStat first because it reads from disk and caches
 * the StatManager that SetListOfHighScores uses. ProcessCurrybar highlights the row that matches
 * the last rank. Distances are shown in metres, switching to kilometres with one decimal above
 * 99999.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StatusMenu : PressButtonReactMenu {

	public tk2dTextMesh titleName;
	public tk2dTextMesh bestDistance;
	public tk2dTextMesh totalDistance;
	public tk2dTextMesh bestAttack;
	public tk2dTextMesh totalAttack;
	public tk2dTextMesh maxCombo;
	public tk2dTextMesh collectedGold;
	
	public List<tk2dTextMesh> exp;
	public List<tk2dTextMesh> distance;
	public List<tk2dTextMesh> killed;
	public List<tk2dTextMesh> combo;
	public List<tk2dSprite> leader;
	
	private StatManager statManager;
	public List<GameObject> curryBars;
	public GameObject gemBar;
	public GameObject titleBar;
	public tk2dTextMesh gemCollectedThistime;
	public tk2dButton backButton;
	
	public BlinkForNewCharacter blink;
	
	public List<CharacterType> characterTypeList;
	public List<int> characterTypeSpriteId;
	public Color highlightColor = new Color(1,0,0,1);
	
	void Start(){
		ShowStat();
		SetListOfHighScores();
		ProcessCurrybar();
		ProcessDiamondbar();
	}
	
	void Update(){
	}
	
	public void ShowStat(){
		statManager = StatManager.Instance;
		// Refreshes the in-memory stats from disk before any text is filled.
		statManager.ReadFromDisk();
		
		// Each text mesh is optional; unassigned ones are skipped.
		if(bestDistance){
			bestDistance.text = GetKmText(statManager.bestDistance);
			bestDistance.Commit();
		}
		
		if(totalDistance){
			totalDistance.text = GetKmText(statManager.totalDistance);
			totalDistance.Commit();
		}
		
		if(bestAttack){
			bestAttack.text = statManager.bestKills.ToString();
			bestAttack.Commit();
		}
		
		if(totalAttack){
			totalAttack.text = statManager.totalKills.ToString();
			totalAttack.Commit();
		}
		
		if(maxCombo){
			maxCombo.text = statManager.bestCombo.ToString();
			maxCombo.Commit();
		}
		
		if(collectedGold){
			collectedGold.text = statManager.golds.ToString();
			collectedGold.Commit();
		}
	}
	
	public void SetListOfHighScores(){
		// The row count comes from exp, so the other row lists and StatManager's lists must be at
		// least that long.
		for(int i=0; i<exp.Count; i++){
			exp[i].text = statManager.listEXP[i];
			exp[i].Commit();
			
			// Distance entries that don't parse as integers are shown as stored.
			try{
				distance[i].text = GetKmText(int.Parse(statManager.listDistance[i]));
			} catch(Exception){
				distance[i].text = statManager.listDistance[i];
			}
			
			distance[i].Commit();
			
			killed[i].text = statManager.listKilled[i];
			killed[i].Commit();
			
			combo[i].text = statManager.listCombo[i];
			combo[i].Commit();
			
			// -1 marks a row with no character. Any other value is mapped through the parallel
			// type and sprite-id lists, and the leader sprite is made opaque.
			if(statManager.listCharacter[i] != -1){
				leader[i].spriteId = characterTypeSpriteId[characterTypeList.IndexOf((CharacterType)statManager.listCharacter[i])];
				leader[i].color = new Color(1,1,1,1);
			}
		}
	}
	
	public void StartGame(CharacterType characterType){
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
		GameManager.Instance.GameStart(characterType);
	}
	
	public void StartGameAgain(){
		if(GameManager.Instance.isThisStatSceneFromGameScene){
			// Replays only when the scene was entered from a game, using the first character type.
			StartGame(GameManager.Instance.firstCharacterType);
		}
	}
	
	public void ShowMain(){
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
		
		Application.LoadLevel("Main");
		// Marks the current new-character notice as seen.
		blink.MainPressed();
	}
	
	public void ProcessCurrybar(){
		for(int i=0; i<curryBars.Count; i++){
			// Outside a game-entered scene every bar is hidden, yet the lastRank row's texts are
			// still highlighted.
			if(!GameManager.Instance.isThisStatSceneFromGameScene){
				curryBars[i].active = false;		
			}
			
			// Only the bar at lastRank stays visible, and its row takes the highlight colour; for
			// example, lastRank 2 keeps bar 2 and colours row 2.
			if(GameManager.Instance.lastRank != i){
				curryBars[i].active = false;
			}
			else {
				exp[i].color = highlightColor;
				exp[i].Commit();
				distance[i].color = highlightColor;
				distance[i].Commit();
				killed[i].color = highlightColor;
				killed[i].Commit();
				combo[i].color = highlightColor;
				combo[i].Commit();
			}
		}
	}
	
	public void ProcessDiamondbar(){
		if(GameManager.Instance.isThisStatSceneFromGameScene){
			titleBar.SetActiveRecursively(false);
			gemCollectedThistime.text = GameManager.Instance.lastGold.ToString();
			gemCollectedThistime.Commit();
			
		}
		else {
			gemBar.SetActiveRecursively(false);
			titleName.text = "STATS";
			titleName.Commit();
			backButton.gameObject.active = false;
		}
	}
	
	private string GetKmText(int input){
		string result;
		
		// Values up to 99999 stay in metres, as in 99999m.
		if(input > 99999){
			string decimalString;
			
			// The hundreds digit becomes the single decimal, truncated: 123456 gives 123 and 4,
			// shown as 123.4km.
			decimalString = ((input % 1000) / 100).ToString();
			if(decimalString.Length > 0){
				decimalString = decimalString[0].ToString();
			} else {
				decimalString = String.Empty;
			}
			
			result = (input/1000).ToString() + "." + decimalString + "km";
		} else {
			result = input.ToString() + "m";
		}
		
		return result;
	}
}
