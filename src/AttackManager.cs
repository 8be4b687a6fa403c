/*
 * Spawns attacks for characters and tracks the active ones. AddAttack takes an instance from
 * AttackFactory and may start a dash on TileManager. It then places the attack relative to the
 * character, grants invincibility, sets its speeds and adds it to attackList, from which
 * AttackBehaviour removes it when it dies. AddMultipleAttack fires a series of such attacks,
 * optionally spaced in time, and AddAttackForCaching pre-fills the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackManager : MonoBehaviour {
	private CharacterManager characterManager;
	private AttackFactory attackFactory;
	
	public List<AttackBehaviour> attackList=new List<AttackBehaviour>();

	private TileManager tileManager;

	public void Awake() {
		characterManager=GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
		attackFactory=GameObject.Find("AttackFactory").GetComponent<AttackFactory>();
		tileManager=GameObject.Find("TileManager").GetComponent<TileManager>();
	}

	public void AddAttackForCaching(AttackBehaviour attack, int amount) {
		for (int i =0;i < amount; i ++) {
			// These instances stay pooled and are not added to attackList.
			attackFactory.GenerateGameObjectWithOutReuse(attack);
		}
	}

	public void AddMultipleAttack(CharacterBehaviour characterBehaviour, AttackBehaviour attackBehaviour,float[] xSpeed, float[] ySpeed, float originalXSpeed, float originalYSpeed, float timeDiff) {
		StartCoroutine(AddMultipleAttackCoroutine(characterBehaviour,attackBehaviour,xSpeed,ySpeed,originalXSpeed,originalYSpeed,timeDiff));
	}

	IEnumerator AddMultipleAttackCoroutine(CharacterBehaviour characterBehaviour, AttackBehaviour attackBehaviour,float[] xSpeed, float[] ySpeed, float originalXSpeed, float originalYSpeed, float timeDiff) {
		// ySpeed needs at least as many entries as xSpeed. With xSpeed {0,50}, ySpeed {0,20},
		// originalXSpeed 300 and timeDiff 0.1, attacks fire at (300,0) and then, 0.1 s later, at
		// (350,20). A timeDiff of 0 fires all of them in the same frame.
		for (int i =0; i < xSpeed.Length; i ++) {
			AddAttack (characterBehaviour, attackBehaviour, originalXSpeed + xSpeed [i], originalYSpeed + ySpeed [i]);
			if (timeDiff != 0 ) {
				yield return new WaitForSeconds(timeDiff);
			}
		}
	}

	public void AddAttack(CharacterBehaviour characterBehaviour, AttackBehaviour attackBehaviour,float originalX, float originalY) {
		GameObject ob = attackFactory.GenerateGameObject (attackBehaviour);
		AttackBehaviour ab = ob.GetComponent<AttackBehaviour> ();
		if (ab.dashTime > 0) {
			// The dash runs only when a first character exists and is not a berserker.
			if (GameManager.Instance.characterManager.FirstCharacterBehaviour != null && !GameManager.Instance.characterManager.FirstCharacterBehaviour.IsBerserker) {
				tileManager.ProcessDash(ab.dashTime);
			}
		}
		
		if (ab.shouldAttachedToCharacter) {
			
			ab.transform.position = characterBehaviour.transform.position + ab.initializeOffset;
			// Parenting makes the attack follow the character until ProcessDie detaches it.
			ab.transform.parent =characterBehaviour.transform;
		} else if (ab.shouldAlwaysOnGround ) {
			// Places the attack 32 units ahead at the character's right-hand platform height,
			// keeping the character's z.
			ab.transform.position=new Vector3(characterBehaviour.transform.position.x + 32 , characterBehaviour.platformHeightForRight,characterBehaviour.transform.position.z);
			
		} else {
			ab.transform.position=characterBehaviour.transform.position +  new Vector3(10,0,0);
		}
		// The rotation is set on every spawn, because reused instances keep whatever rotation they
		// had last.
		ab.transform.rotation=Quaternion.Euler(new Vector3(30,0,0));
		
		// Invincibility is always given to the first character, whoever fired the attack, when there
		// is one.
		if (characterManager.FirstCharacterBehaviour != null)
			StartCoroutine(characterManager.FirstCharacterBehaviour.AttackInvincible(ab.invincibleTimeWhenUsed));
		// The speeds are set after GenerateGameObject has run ProcessRessurection, so its reset of
		// ySpeed does not override them.
		ab.xSpeed = originalX;
		ab.ySpeed = originalY;
			
		attackList.Add(ab);
	}

}
