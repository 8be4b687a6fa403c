/*
 * A barrier that is knocked away by berserker or projectile hits and passes those hits to the base
 * handler. If the protagonist touches it in any other way, it removes a character and resets the
 * combo. Pooling only sets the flag.
 */
using UnityEngine;

public class BarrierObjectBehaviour : ObjectBehaviour
{
	protected override bool CheckCollisionWithProtagonistPerk()
	{
		// Returns true only when the lead character has a perk with autoKillBarrier set. A missing
		// character or perk counts as false.
		if (characterManager.FirstCharacterBehaviour != null && characterManager.FirstCharacterBehaviour.perk != null)
		{
			if (characterManager.FirstCharacterBehaviour.perk.autoKillBarrier)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}
	
	protected override void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
	{
		if (collisionType == CollisionType.berserker || collisionType == CollisionType.projectile)
		{
			// The first knockback argument is 0 while the attacker is dashing (dashTime above
			// zero) and 3 otherwise. The second argument stays 15.
			if (attackBehaviour != null && attackBehaviour.dashTime > 0f)
			{
				StartKnockback(0f, 15f);
			}
			else
			{
				StartKnockback(3f, 15f);
			}
			
			base.ProcessCollision(collisionType, attackBehaviour);
		}
		else if (collisionType == CollisionType.projectileToProtagonist || collisionType == CollisionType.attackingProtagonist || collisionType == CollisionType.droppingProtagonist)
		{
			// Guarded so an empty party is never asked to remove a character. Any other collision
			// type is ignored here.
			if (characterManager.NumberOfCharacters > 0)
			{
				characterManager.RemoveCharacter(false);
				GameManager.Instance.Combos = 0;
			}
		}
	}
	
	protected override void Start()
	{
		// Base
		base.Start();
	}
	
	public override void ProcessToPool()
	{
		if (isInPool) return;
		
		isInPool = true;
	}
	
	public override void DieAfterShowingAnimation()
	{
		// The isDying guard keeps repeated calls from starting a second ProcessDie coroutine.
		if (!isDying)
		{
			StartCoroutine(ProcessDie(2f));
		}
	}
}
