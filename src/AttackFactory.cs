/*
 * Keeps a pool of attack objects and hands them out by attack type. New instances are parked far
 * away, flagged as pooled and added to attackList. GenerateGameObject takes a random pooled
 * instance of the same attackType and creates a new one only when none is free, then resurrects
 * it. Awake pre-creates one doll attack for each listed sprite id.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttackFactory : MonoBehaviour {
	public AttackBehaviour dollAttackBehaviour;
	[SerializeField]
	private List<int> usedSpriteListForSummoner=new List<int>();
	public List<AttackBehaviour> attackList;

	// Use this for initialization
	void Awake () {
		foreach (var a in usedSpriteListForSummoner) {
			GameObject gmo=GenerateGameObjectWithOutReuse(dollAttackBehaviour);
			gmo.GetComponentInChildren<tk2dSprite>().spriteId=a;
		}
	}

	#region Caching
	void StartToPool(GameObject tmp) {
		var ab= tmp.GetComponent<AttackBehaviour>();
		ab.isInPool=true;
		// Parks the object out of view until it is reused.
		ab.transform.position=new Vector3(10000,10000,0);
		AddToStack(ab);
	}

	public GameObject GenerateGameObjectWithOutReuse(AttackBehaviour attackBehaviour) {
		var tmp = ((Transform)GameObject.Instantiate(attackBehaviour.transform)).gameObject;
		StartToPool(tmp);
		return tmp;
	}
	#endregion

	public GameObject GenerateGameObject(AttackBehaviour attackBehaviour) {
		var tmp = Reuse(attackBehaviour);

		if (tmp == null ) {
			tmp= GenerateGameObjectWithOutReuse(attackBehaviour);
		} 
		var ab=tmp.GetComponent<AttackBehaviour>();
		ab.ProcessRessurection();
		return tmp;
	}

	public GameObject Reuse(AttackBehaviour attackBehaviour) {
		if (attackList.Count > 0) {
			// Only pooled instances of the same type match. ProcessRessurection later clears
			// isInPool, so the chosen one is not picked again while it is in use.
			var c=attackList.FindAll(n =>n.attackType==attackBehaviour.attackType && n.isInPool==true);
			if (c.Count == 0) {
				return null;
			}
			// The integer Random.Range excludes its upper bound, so the index runs from 0 to
			// Count-1.
			var i=UnityEngine.Random.Range(0,c.Count);
			var foundAttack=c[i];
			return foundAttack.transform.gameObject;
		}
		return null;
	}


	public void AddToStack(AttackBehaviour target) {
		// Entries are only ever added here, and the isInPool flag marks which ones are free.
		attackList.Add(target);
	}
}
