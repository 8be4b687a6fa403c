/*
 * A gold pickup launched from an enemy that adds valueToKill to GameManager.Instance.golds when it
 * touches the protagonist. SetByEnemyPositionAndKnockback places and launches it, then one fixed
 * step later enables pickup and reads the magnet perk. Magnet and bonus coins steer their
 * horizontal speed toward the lead character every frame.
 */
using UnityEngine;
using System.Collections;

public class GoldObjectBehaviour : ObjectBehaviour
{
	bool shouldInteractWithProtagonist = false;
	
	private Vector3 acceleration;
	public bool isMagnet = false;
	public bool isBonus  = false;
	
	protected override void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
	{
		// Collisions before SetInteract has run are ignored, so a freshly launched coin cannot be
		// collected.
		if (!shouldInteractWithProtagonist) return;
		
		GameManager.Instance.golds += valueToKill;
		
		base.ProcessCollision(collisionType, attackBehaviour);
	}
	
	protected override void CheckCollisionWithAttack()
	{
	}
	
	protected override void Update()
	{
		base.Update();
		
		// DoMagnet runs after base.Update each frame for magnet coins and for every bonus coin.
		if (isMagnet || isBonus) DoMagnet();
	}
	
	protected override void Start()
	{
		// Base
		base.Start();
	}
	
	public override void ProcessRessurection()
	{
		base.ProcessRessurection();
		
		if (visual != null)
		{
			visual.color = new Color(1f, 1f, 1f, 1f);
		}
		
		// Stops a pending SetInteract from an earlier life, which would otherwise re-enable pickup
		// right after this reset.
		StopAllCoroutines();
		shouldInteractWithProtagonist = false;
	}
	
	void ProcessMagnet()
	{
		if (characterManager.FirstCharacterBehaviour != null && characterManager.FirstCharacterBehaviour.perk != null)
		{
			if (characterManager.FirstCharacterBehaviour.perk.rubyMagnet)
			{
				isMagnet = true;
			}
			else
			{
				isMagnet = false;
			}
		}
		else
		{
			isMagnet = false;
		}
	}
	
	public void SetByEnemyPositionAndKnockback(EnemyObjectBehaviour enemyObject, bool isForRanged, bool isRefrainback)
	{
		// Only x is taken from the enemy. y and z stay the coin's own before the 32-unit offset
		// below.
		transform.position = new Vector3(enemyObject.transform.position.x, transform.position.y, transform.position.z);
		
		float knockBackForce;
		// Refrained coins get a first knockback argument in [-1, 0], others in [1, 1.5]. Ranged
		// launches get an upward force in [13, 16], melee launches [13, 14].
		if (isRefrainback)
		{
			knockBackForce = UnityEngine.Random.Range(-1f, 0f);
		}
		else
		{
			knockBackForce = UnityEngine.Random.Range(1f, 1.5f);
		}
		float upForce;
		if (isForRanged)
		{
			upForce = UnityEngine.Random.Range(13f, 16f);
		}
		else
		{
			upForce = UnityEngine.Random.Range(13f, 14f);
		}
		StartKnockback(knockBackForce, upForce);
		
		transform.localPosition += new Vector3(32f, 32f, 0f);
		
		StartCoroutine(SetInteract());
	}

	IEnumerator SetInteract()
	{
		// Waits one physics step before enabling pickup and sampling the magnet perk.
		yield return new WaitForFixedUpdate();
		shouldInteractWithProtagonist = true;
		
		ProcessMagnet();
	}
	
	void DoMagnet()
	{
		// With no target, or while dying or pooled, the coin is stopped on both axes.
		if (isDying || isInPool || characterManager.FirstCharacterBehaviour == null)
		{
			xSpeed = 0f;
			ySpeed = 0f;
			
			return;
		}
		
		Vector3 direction = characterManager.FirstCharacterBehaviour.transform.position - transform.position;
		
		// If the lead is more than 100 units to the left, horizontal speed is zeroed before the
		// pull is added.
		if (characterManager.FirstCharacterBehaviour.transform.position.x - transform.position.x < -100f)
		{
			xSpeed = 0f;
		}
		
		direction.Normalize();
		
		// Only x is steered. With the lead straight ahead the normalized x is 1, so xSpeed grows
		// by 100 per second, about 1.67 per frame at 60 fps.
		xSpeed += (direction * 100f).x * Time.deltaTime;
	}
	
	protected override void ShowDieAnimation()
	{
		if (visual != null)
		{
			visual.color = new Color(1f, 1f, 1f, 0f);
		}
	}
	
	public override void DieAfterShowingAnimation()
	{
		if (!isDying)
		{
			StartCoroutine(ProcessDie(2f));
		}
	}
}
