/*
 * A walking enemy that paces left and right and dies to berserker, attacking, dropping or
 * projectile contact. A projectileToProtagonist hit costs the lead a character instead.
 * ShowMovementAnimation flips direction on a timer, and the refrain setters restart that timer and
 * turn the enemy away from the blocked side. A kill adds to the kill counts, attaches bonus and
 * regular gold through objectManager, shows the combo, picks a knockback from the attack and
 * defers to the base handler. Pooling hides the sprite and resurrection shows it again.
 */
using UnityEngine;

public class EnemyObjectBehaviour : ObjectBehaviour
{
	/// <summary>
	/// True while facing and walking toward -x. Only TurnLeft sets it and only TurnRight clears it.
	/// </summary>
	bool isLeft = false;
	
	public EnemyType type;
	
	public CharacterAnimationMixer monsterAnimation;
	
	// Monster ai part.
	float movementPassed	= 0.5f;
	/// <summary>
	/// movementPassed counts seconds in the current leg and movementDuration is the leg length.
	/// Both start at 0.5, so the first frame moves and the enemy turns on the next one.
	/// </summary>
	float movementDuration	= 0.5f;
	/// <summary>
	/// Units per second along x, scaled by Time.deltaTime in ShowMovementAnimation.
	/// </summary>
	public float movementSpeed = 100f;

	public override bool ShouldRefrainGoLeft
	{
		get
		{
			return shouldRefrainGoLeft;	
		}
		
		// Blocking the left side restarts the leg timer and turns right, so the enemy walks a full
		// leg away from the block.
		set
		{
			shouldRefrainGoLeft = value;
			movementPassed = 0f;
			
			TurnRight();
		}
	}
	
	public override bool ShouldRefrainGoRight
	{
		get
		{
			return shouldRefrainGoRight;	
		}
		
		// Mirror of ShouldRefrainGoLeft: it restarts the leg timer and turns left.
		set
		{
			shouldRefrainGoRight = value;
			movementPassed = 0f;
			
			TurnLeft();
		}
	}
	
	protected override void Start()
	{
		// monsterAnimation must be resolved before the two Ensure calls, which dereference it. A
		// child CharacterAnimationMixer is the fallback.
		if (monsterAnimation == null)
			monsterAnimation = GetComponentInChildren<CharacterAnimationMixer>();
	
		monsterAnimation.EnsureHavingAnimationForSpriteAnimation();
		monsterAnimation.EnsurePlayForSkinChanger();
		
		// Base
		base.Start();
	}
	
	protected override bool CheckCollisionWithProtagonistPerk()
	{
		// True only when the lead character's perk has autoKillMonster set.
		if (characterManager.FirstCharacterBehaviour != null && characterManager.FirstCharacterBehaviour.perk != null)
		{
			if (characterManager.FirstCharacterBehaviour.perk.autoKillMonster)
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
		if (isDying) return;
		
		if (collisionType == CollisionType.projectileToProtagonist)
		{
			// The lead loses a character only when it is not invincibleDueToAttack, and combos
			// reset only in that case.
			if (characterManager.NumberOfCharacters > 0 && characterManager.FirstCharacterBehaviour != null && !characterManager.FirstCharacterBehaviour.invincibleDueToAttack)
			{
				characterManager.RemoveCharacter(true);
				
				// Combo!
				GameManager.Instance.Combos = 0;
			}
		}
		
		// This check comes after the projectile check, so a jumping protagonist neither kills the
		// enemy nor is hurt by it.
		if (collisionType == CollisionType.jumpingProtagonist) return;
		
		if (collisionType == CollisionType.berserker || collisionType == CollisionType.attackingProtagonist || collisionType == CollisionType.droppingProtagonist || collisionType == CollisionType.projectile)
		{
			// Kill.
			GameManager.Instance.Kills ++;
			// false marks a regular kill. BossObjectBehaviour passes true for its kill.
			AchievementManager.Instance.goalCount.AddKillCount(this, false);
			
			// Gold from the enemies.
			if (characterManager.FirstCharacterBehaviour != null)
				objectManager.AttachBonusGolds
				(
					this,
					true,
					ShouldRefrainGoRight,
					characterManager.FirstCharacterBehaviour.rubyBonus
				);
			
			// Gold from the character.
			if (attackBehaviour != null && attackBehaviour.isRanged)
			{
				objectManager.AttachGolds(this, true, ShouldRefrainGoRight);
			}
			else
			{
				objectManager.AttachGolds(this, false, ShouldRefrainGoRight);
			}
			
			// Combo shows.
			ComboShow();
			
			// Power knockback gives (1, 15). A plain knockback gives (1, 5) when the right side is
			// blocked, else (7, 5). A berserker hit without attack knockback gives (1, 5) or (3,
			// 15), and other kills get no knockback. Every kill path still calls the base handler.
			if (attackBehaviour != null && (attackBehaviour.shouldKnockback || attackBehaviour.shouldPowerKnockback))
			{
				// Knockback.
				if (attackBehaviour.shouldPowerKnockback)
				{
					StartKnockback(1f, 15f);
				}
				else if (shouldRefrainGoRight)
				{
					StartKnockback(1f, 5f);
				}
				else
				{
					StartKnockback(7f, 5f);
				}
				base.ProcessCollision(collisionType, attackBehaviour);
			}
			else if (collisionType == CollisionType.berserker)
			{
				if (shouldRefrainGoRight)
				{
					StartKnockback(1f, 5f);
				}
				else
				{
					StartKnockback(3f, 15f);
				}
				base.ProcessCollision(collisionType, attackBehaviour);
			}
			else
			{
				base.ProcessCollision(collisionType, attackBehaviour);
			}
			
			// Each kill shifts the enemy 5 units toward -z in local space.
			transform.localPosition += new Vector3(0f, 0f, -5f);
			
			// Dash.
			AddBerserk();
		}
	}
	
	/// <summary>
	/// Shared with BossObjectBehaviour, and skipped when no comboShow is assigned.
	/// </summary>
	protected void ComboShow()
	{
		if (comboShow != null)
		{
			comboShow.ShowCombo(GameManager.Instance.Combos);
		}
	}
	
	protected override void ShowMovementAnimation()
	{
		if (isDying) return;
		
		// A leg ends on the first frame where movementPassed exceeds movementDuration. The turning
		// frame itself does not move the enemy.
		if (movementDuration < movementPassed)
		{
			if (isLeft)
			{
				TurnRight();
			}
			else
			{
				TurnLeft();
			}
			
			movementPassed = 0f;
			// Legs last 2 seconds when neither side is blocked and 1 second when either side is.
			if (!shouldRefrainGoLeft && !ShouldRefrainGoRight)
			{
				movementDuration = 2f;
			}
			else
			{
				movementDuration = 1f;
			}
		}
		else
		{
			movementPassed += Time.deltaTime;
			var moveThisFrame = movementSpeed * Time.deltaTime;
			if (isLeft)
			{
				gameObject.transform.position -= new Vector3(moveThisFrame, 0f, 0f);
			}
			else
			{
				gameObject.transform.position += new Vector3(moveThisFrame, 0f, 0f);
			}
		}
	}
	
	protected virtual void TurnRight()
	{
		// Facing is set by mirroring the x scale. Both turns use the same 180-degree z rotation.
		transform.localScale = new Vector3(-1, 1f, 1f);
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180f));
		isLeft = false;
	}
	
	protected virtual void TurnLeft()
	{
		transform.localScale = new Vector3(1, 1f, 1f);
		transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180f));
		isLeft = true;
	}
	
	public override void ProcessRessurection()
	{
		base.ProcessRessurection();
		
		// Visual recover.
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = true;
		
		// movementDuration keeps its last value, so the first leg after resurrection is 0.5
		// seconds shorter than usual.
		movementPassed = 0.5f;
	}
	
	public override void DieAfterShowingAnimation()
	{
		// Guarded so only one ProcessDie coroutine runs per death.
		if (!isDying)
		{
			StartCoroutine(ProcessDie(2f));
		}
	}

	public override void ProcessToPool()
	{
		if (isInPool) return;
		
		// The isInPool guard stops repeated pooling. The sprite is hidden here, and
		// ProcessRessurection makes it visible again.
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = false;
		isInPool = true;
	}
	
	protected override void ShowDieAnimation()
	{
		monsterAnimation.PlayClip(monsterAnimation.characterLink.dieEnemyName, true);
	}
	
	protected override void ShowNonDieAnimation()
	{
		monsterAnimation.PlayClip(monsterAnimation.characterLink.runningName, true);
	}
}
