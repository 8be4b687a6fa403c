/*
 * Tracks the counters that quests are measured against. Each frame it copies the game's golds and
 * Combos into rubys and combos, keeping the highest value seen. Other code calls the Add methods
 * when events happen, and AddKillCount also sorts each kill by enemy type. Start zeroes every
 * counter through Reset.
 */
using UnityEngine;

public class AchievementGoalCount : MonoBehaviour
{
	public int rubys;
	public int combos;
	public int jumps;
	public int doubleJumps;
	public int kills;
	public int bossKills;
	public int goblinKills;
	public int spiderKills;
	public int iceKills;
	public int slimeKills;
	public int skeletonKills;
	public int flameKills;
	public int berserker;
	public int portal;
	
	void Start ()
	{
		Reset ();
	}
	
	//Unity function called every frame
	void Update ()
	{
		renewRubys ();
		renewCombos ();
	}
	
	public void renewRubys()
	{
		// Only raises the value, so spending golds later does not lower it: 120 followed by 80
		// keeps 120.
		if (GameManager.Instance.golds > rubys) {
				rubys = GameManager.Instance.golds;
		}	
	}
	
	public void renewCombos() {
		if (GameManager.Instance.Combos > combos) {
			combos = GameManager.Instance.Combos;
		}
	}

	//public funtions
	public void AddJumpCount() {
		jumps++;
	}
	public void AddDoubleJumpCount() {
		doubleJumps++;
	}

	public void AddBerserkerCount() {
		berserker++;
	}

	public void AddPortalCount() {
		portal++;
	}
	
	/// <summary>
	/// A boss kill counts in kills and bossKills only, and it sets the game's didBossKill flag. An
	/// enemy type outside the six cases counts in kills alone.
	/// </summary>
	public void AddKillCount(EnemyObjectBehaviour enemy, bool isBoss){
		kills++;
		
		if (isBoss) {
			bossKills++;
			GameManager.Instance.didBossKill = true;
		} else {
			switch (enemy.type) {
			case EnemyType.Flame:
				flameKills++;
				break;
			case EnemyType.Goblin:
				goblinKills++;
				break;
			case EnemyType.Skeleton:
				skeletonKills++;
				break;
			case EnemyType.Slime:
				slimeKills++;
				break;
			case EnemyType.Spider:
				spiderKills++;
				break;
			case EnemyType.Ice:
				iceKills++;
				break;
			}
		}
	}

	public void Reset() {
		rubys = 0;
		combos = 0;
		jumps = 0;
		doubleJumps = 0;
		kills = 0;
		bossKills = 0;
		goblinKills = 0;
		spiderKills = 0;
		iceKills = 0;
		slimeKills = 0;
		skeletonKills = 0;
		flameKills = 0;
		berserker = 0;
		portal = 0;
	}
}
