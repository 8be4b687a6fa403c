using UnityEngine;
using System.Collections;

public class BossObjectBehaviour : EnemyObjectBehaviour
{
	protected override bool CheckCollisionWithProtagonistPerk()
	{
		return false;
	}
	
	protected override void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
	{
		// Once a boss is marked as pooled, later hits are ignored, which blocks repeat rewards
		// during its delayed exit.
		if (isInPool) return;
		
		if (collisionType == CollisionType.projectileToProtagonist)
		{
			if (characterManager.NumberOfCharacters > 0 && characterManager.FirstCharacterBehaviour != null && !characterManager.FirstCharacterBehaviour.invincibleDueToAttack)
			{
				characterManager.RemoveCharacter(true);
			}
			
			// Combo!
			GameManager.Instance.Combos = 0;
		}
		
		if (collisionType == CollisionType.jumpingProtagonist) return;
		
		if (collisionType == CollisionType.berserker || collisionType == CollisionType.attackingProtagonist || collisionType == CollisionType.droppingProtagonist || collisionType == CollisionType.projectile)
		{
			ComboShow();
			
			// Dash.
			AddBerserk();
			
			objectManager.CurrentBossAttacked ++;
			// Every hit pays gems; the boss either leaves or is killed, depending on the
			// objectManager hit count.
			if (!objectManager.ShouldKillCurrentBoss())
			{
				if (characterManager.FirstCharacterBehaviour != null)
					GameManager.Instance.golds += characterManager.FirstCharacterBehaviour.rubyBonus;
				
				// A conditional gold soul attach.
				if (attackBehaviour != null && attackBehaviour.isRanged)
				{
					objectManager.AttachGolds(this, true, ShouldRefrainGoRight);
				}
				else
				{
					objectManager.AttachGolds(this, false, ShouldRefrainGoRight);
				}
				
				// Represent the boss is attacked.
				monsterAnimation.PlayClip(monsterAnimation.characterLink.hitName, true);
				
				// Late in the level the boss is pooled at once; earlier it is flagged as pooled
				// now and hidden 0.2 seconds later, so it can fly back toward the wall first.
				if (GameManager.Instance.ProgressForThisLevel >= 90)
				{
					// Knock back to a back.
					StartKnockback(5f, 5f);
					
					StartCoroutine(ShowIdleAfter( 0.5f ));
					
					ProcessToPool();
				}
				else
				{
					// Knock back to a wall side.
					StartKnockback(20f, 15f);
					
					StartCoroutine(ShowIdleAfter( 1f ));
					StartCoroutine(ProcessToPoolAfter( 0.2f ));
					// Flagged now so later hits are ignored; ProcessToPoolAfter hides the sprite.
					isInPool = true;
				}
				
				ProcessEffecSound();
			}
			else
			{
				// We will kill this;
				if (characterManager.FirstCharacterBehaviour != null)
					GameManager.Instance.golds += characterManager.FirstCharacterBehaviour.rubyBonus;
				
				// A conditional gold soul attach.
				if (attackBehaviour != null && attackBehaviour.isRanged)
				{
					objectManager.AttachGolds(this, true, ShouldRefrainGoRight);
				}
				else
				{
					objectManager.AttachGolds(this, false, ShouldRefrainGoRight);
				}
				
				// Also we want to escape the boss with big popup.
				objectManager.AttachCompanionDiamond(this);
				
				base.ProcessCollision(collisionType, attackBehaviour);
				
				GameManager.Instance.Kills ++;
				
				AchievementManager.Instance.goalCount.AddKillCount(this, true);
				
				if (collisionType == CollisionType.berserker)
				{
					StartKnockback(3f, 15f);
				}
				
				characterManager.guiManager.ShowBossKill();
				AddBerserk();
			}
		}
	}
	
	protected override void ShowMovementAnimation()
	{
		// Bosses only move left at a constant speed; the turning overrides are empty, so the
		// setters in the base class cannot flip them.
		gameObject.transform.position -= new Vector3(movementSpeed * Time.deltaTime, 0f, 0f);
	}
	
	protected override void TurnRight()
	{
	}
	
	protected override void TurnLeft()
	{		
	}
	
	IEnumerator ProcessToPoolAfter(float time)
	{
		yield return new WaitForSeconds(time);
		
		// The flag is set at the hit, so ProcessToPool would return at once: only the sprite is left.
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = false;
	}
	
	public override void ProcessToPool()
	{
		if (isInPool) return;
		
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = false;
		isInPool = true;
	}
	
	IEnumerator ShowIdleAfter(float time)
	{
		yield return new WaitForSeconds(time);
		
		monsterAnimation.PlayClip(monsterAnimation.characterLink.runningName, true);
	}
}
