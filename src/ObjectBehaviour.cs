/*
 * Base behaviour for pooled scene objects that hop, get knocked back, and die when they touch the
 * lead character or an attack. Each frame, Update runs the hopping and knockback motion first.
 * Then, unless the game is over or the object is dying or pooled, it tests overlap with the first
 * character and with every attack in the attack manager's list. Any hit is passed to the virtual
 * ProcessCollision, which by default starts the die sequence. Start looks up the managers by name,
 * and subclasses fill in the empty animation and billboard hooks. ProcessToPool and
 * ProcessRessurection move the object in and out of the ObjectFactory pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectBehaviour : MonoBehaviour
{
    /// <summary>
    /// Collision kinds passed to ProcessCollision: the protagonist test picks berserker,
    /// droppingProtagonist, jumpingProtagonist or projectileToProtagonist, and the attack test
    /// passes projectile.
    /// </summary>
    protected enum CollisionType
    {
        walkingProtagonist,
        droppingProtagonist,
        jumpingProtagonist,
        attackingProtagonist,
        projectile,
		berserker,
		projectileToProtagonist,
    }
	
	/// <summary>
	/// When true, ProcessHopping keeps the object bouncing on originalPosition.y, but only while no
	/// knockback runs and shouldHop is set.
	/// </summary>
	public bool isHopingAlways = false;
	
	/// <summary>
	/// Vertical factor applied on each floor contact during knockback; it is negative so a falling
	/// speed turns upward, e.g. ySpeed -5 becomes 3.
	/// </summary>
	private float yBounce = -0.6f;
	
	/// <summary>
	/// Horizontal damping applied on each knockback floor contact, e.g. xSpeed 10 becomes 4.
	/// </summary>
	protected float xBounce = 0.4f;
	
	/// <summary>
	/// Set by StartKnockback and cleared when the bounce dies out or by StopKnockBack; while it is
	/// set, hopping is suspended.
	/// </summary>
	private bool shouldKnockback = false;

    /// <summary>
    /// True from Start or resurrection until ProcessToPool, so pooled objects stop hopping.
    /// </summary>
    private bool shouldHop = false;
	
	/// <summary>
	/// Shared by hopping and knockback; both move the object by speed * 50 * deltaTime per frame.
	/// </summary>
	protected float ySpeed = 0;
	
	protected float xSpeed = 0;
	
	/// <summary>
	/// Floor reference for hopping and knockback, in local space; StartKnockback sets it and
	/// resurrection resets it to the local origin.
	/// </summary>
	public Vector3 originalPosition = new Vector3(0,0);
	
	protected CharacterManager characterManager;
	
	protected ObjectManager objectManager;
	
	protected AttackManager attackManager;
	
	protected EffectSoundManager effectManager;
	
	public tk2dAnimatedSprite visual;
	
	public float dimension = 64;
	
	/// <summary>
	/// Set by the first hit so that Update stops running collision tests until ProcessRessurection
	/// clears it.
	/// </summary>
	protected bool isCollided = false;
	
	public bool isDying = false;

    public bool isInPool = false;

    public int valueToKill;

	
	protected bool shouldRefrainGoLeft = false;
	
	protected bool shouldRefrainGoRight = false;
	
	public virtual bool ShouldRefrainGoLeft
	{
    	get 
		{ 
			return shouldRefrainGoLeft; 
		}
    	set 
		{ 
			shouldRefrainGoLeft = value;
		}
	}
	
	public virtual bool ShouldRefrainGoRight
	{
    	get 
		{ 
			return shouldRefrainGoRight; 
		}
    	set 
		{ 
			shouldRefrainGoRight = value;
		}
	}
	
	public ComboShow comboShow;
	
	public ObjectType objectType;
	
	public bool playDieSound;
	
	public SoundEffectType dieSoundIndex;
	
	private ParticleManagerObject particleManager;
	
	public GameObject attachedTo;
	
	public Vector3 offset;
	
	public bool isLower;
	
	public TileBehaviour attachedTile;
	
	/// <summary>
	/// Falls back to the first tk2dAnimatedSprite among the children when none was assigned.
	/// </summary>
	void Awake()
	{
		if (visual == null)
		{
        	visual = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		}
	}
	
	/// <summary>
	/// Each manager is found by exact object name; if any is missing, the GetComponent call on the
	/// null result throws a NullReferenceException.
	/// </summary>
	protected virtual void Start ()
	{
		characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
		attackManager = GameObject.Find("AttackManager").GetComponent<AttackManager>();
		objectManager = GameObject.Find("ObjectManager").GetComponent<ObjectManager>();
        effectManager = GameObject.Find("EffectSoundManager").GetComponent<EffectSoundManager>();
		particleManager = this.gameObject.GetComponent<ParticleManagerObject>();
		if (particleManager != null)
		{
			particleManager.HideEffect();
		}
		
		ShowNonDieAnimation();
        shouldHop = true;
	}
	
	protected virtual void Update () 
	{
		// Motion runs before the game-over and dying checks, so knocked-back or hopping objects
		// keep settling after the game ends or while they die.
		ProcessHopping();
		ProcessKnockback();
 
		if (GameManager.Instance.isGameOver)
		{
			return;
		}
		
		if (isDying || isInPool)
		{
			return;
		}
		
		// Because isCollided is set on a hit, each life of the object registers at most one
		// protagonist or attack collision.
		if ((!isCollided) && (!isInPool))
		{
			CheckCollisionWithProtagonist();
			CheckCollisionWithAttack();
		}

		ShowMovementAnimation();

		SetAsBillboard();
	}
	
	/// <summary>
	/// Gravity of 30 per second pulls ySpeed down while the object is above the floor. On contact,
	/// a falling object bounces with ySpeed * -0.6 and xSpeed * 0.4, and knockback ends once
	/// |ySpeed| drops below 2. For example, landing at -5 gives 3, which continues, and a later
	/// landing near -3 gives 1.8, which stops.
	/// </summary>
	protected void ProcessKnockback()
	{
		if (shouldKnockback)
		{
			if (transform.localPosition.y > originalPosition.y)
			{
				ySpeed -= 30 * Time.deltaTime;
			}
			else
			{
				if (ySpeed < 0)
				{
					ySpeed = yBounce * ySpeed;
					xSpeed = xBounce * xSpeed;
					
					if (Mathf.Abs(ySpeed) < 2)
					{
						shouldKnockback = false;
					}
				}
				// Snapping to one unit above the floor makes the next frame take the gravity
				// branch again, instead of repeating the bounce.
				transform.localPosition = new Vector3(transform.localPosition.x, originalPosition.y + 1, transform.localPosition.z);
			}
		
			transform.localPosition += new Vector3(xSpeed * 50 * Time.deltaTime, ySpeed * 50 * Time.deltaTime, 0);
		}
	}

	/// <summary>
	/// Gravity of 10 per second with a mirrored landing speed, so each hop keeps roughly the same
	/// height; the position is snapped one unit above the floor as in knockback.
	/// </summary>
	protected void ProcessHopping()
	{
	    if (isHopingAlways && !shouldKnockback && shouldHop)
		{
			if (transform.localPosition.y > originalPosition.y)
			{
			    ySpeed -= 10 * Time.deltaTime;
			} 
			else
			{
			    if (ySpeed < 0)
				{
					ySpeed = -1 * ySpeed;
				}
			    transform.localPosition = new Vector3(transform.localPosition.x, originalPosition.y + 1, transform.localPosition.z);
			}
		    transform.localPosition += new Vector3(0, ySpeed * 50 * Time.deltaTime, 0);
		}		
	}
	
	/// <summary>
	/// The overlap box is half the character's x scale wide on each side and its full y scale tall
	/// on each side. The perk check wins first; otherwise the priority is berserker, then going
	/// down, then going up, then anything else.
	/// </summary>
	protected virtual void CheckCollisionWithProtagonist()
	{
		if (characterManager.FirstCharacterBehaviour == null)
		{
			return;
		}
		
		Vector3 dist = transform.position - characterManager.FirstCharacterBehaviour.transform.position;
		
		if (Mathf.Abs(dist.x) < characterManager.FirstCharacterBehaviour.transform.localScale.x / 2)
		{
            if (Mathf.Abs(dist.y) < characterManager.FirstCharacterBehaviour.transform.localScale.y)
			{
			    // This branch leaves isCollided unset, so contact is tested again next frame
			    // unless ProcessCollision changes the state.
			    if (CheckCollisionWithProtagonistPerk())
				{
					ProcessCollision(CollisionType.berserker, null);
				}
	            else
				{
					if (characterManager.FirstCharacterBehaviour.IsBerserker)
					{
					    ProcessCollision(CollisionType.berserker, null);
					} 
					else if (characterManager.FirstCharacterBehaviour.IsGoingDown)
					{
						ProcessCollision(CollisionType.droppingProtagonist, null);
					}
					else if (characterManager.FirstCharacterBehaviour.IsGoingUp)
					{
						ProcessCollision(CollisionType.jumpingProtagonist, null);
					}
					else
					{
						ProcessCollision(CollisionType.projectileToProtagonist, null);
					}
					isCollided = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Subclass hook; returning true makes contact count as a berserker hit.
	/// </summary>
	protected virtual bool CheckCollisionWithProtagonistPerk()
	{
		return false;
	}
	
	protected virtual void CheckCollisionWithAttack()
	{
		// Every attack in range plays its hit animation, even one already dying; only the first live
		// attack registers a hit.
		foreach (AttackBehaviour attackBehaviour in attackManager.attackList)
		{
			// World-space sphere test: the object is hit when it lies within the attack's
			// sizeFactor distance.
			if ((transform.position - attackBehaviour.transform.position).magnitude < attackBehaviour.sizeFactor)
			{
				attackBehaviour.ShowHitAnimation();
				
				if (!attackBehaviour.isDying && !isCollided)
				{
	    		    isCollided = true;
				    ProcessCollision(CollisionType.projectile, attackBehaviour);
					

					if (attackBehaviour.shouldRemoveWhenAffectEnemy)
					{
					    attackBehaviour.DieAfterShowingAnimation(0);
					}
					
					// Marks the attack as having struck something, whether or not it is removed.
					attackBehaviour.HasMetVictim = true;
				}
			}
		}
	}
	
	/// <summary>
	/// External entry for a berserker hit, used by KillAllEnemies; it skips the isCollided check,
	/// so it works even after an earlier hit.
	/// </summary>
	public void RegardCollideWithBerserker()
	{
		if (!isDying && !isInPool)
		{
    	    ProcessCollision(CollisionType.berserker, null);
		}
	}

	/// <summary>
	/// The isDying guard keeps repeated calls from starting a second die coroutine.
	/// </summary>
	public virtual void DieAfterShowingAnimation()
	{
		if (!isDying)
		{
		    StartCoroutine(ProcessDie(0));		
		}
	}
	
	public virtual IEnumerator ProcessDie(float time)
	{
		// isDying is set before anything else so that Update stops collision tests from the next
		// frame; the wait at the end delays nothing that follows it.
		isDying = true;
        ProcessEffecSound();

		ShowDieAnimation();
		if (particleManager != null)
		{
			particleManager.ShowEffect();
		}
		yield return new WaitForSeconds(time);
	}
    public void ProcessEffecSound()
    {
        // The sound plays only when the effect-sound option is on and this object is flagged to
        // play one.
        if (OptionManager.Instance.EffectSound && playDieSound)
        {
            effectManager.Play(dieSoundIndex);
        }
    }
    /// <summary>
    /// Only flags the object as pooled and stops hopping; ObjectManager.RemoveObject handles moving
    /// it away.
    /// </summary>
    public virtual void ProcessToPool()
    {
        if (isInPool)
        {
            return;
        }
        isInPool = true;
        shouldHop = false;
    }

    /// <summary>
    /// Clears every life-cycle flag and returns the object to its local origin, which becomes the
    /// new floor. An always-hopping object starts with ySpeed 2, giving it an initial upward hop.
    /// </summary>
    public virtual void ProcessRessurection()
    {
        shouldHop = true;
        isDying = false;
        isCollided = false;
        isInPool = false;
        transform.localPosition = new Vector3(0,0, 0);
        originalPosition = transform.localPosition; 

        if (isHopingAlways)
        {
         	ySpeed = 2f;   
        }

        ShowNonDieAnimation();

		if (particleManager != null)
		{
			particleManager.HideEffect();
		}

    }
	
	protected virtual void ShowMovementAnimation()
	{
	}
	
	protected virtual void ShowNonDieAnimation()
	{
	}

	protected virtual void ShowDieAnimation()
	{
	}
	
	/// <summary>
	/// The given position becomes the floor that ProcessKnockback bounces on; z is forced to 0.
	/// </summary>
	protected void StartKnockback(float xInitial, float yInitial, float xPosition, float yPosition)
	{
		originalPosition = new Vector3(xPosition, yPosition, 0);
	    shouldKnockback = true;
	    ySpeed = yInitial;
	    xSpeed = xInitial;
	}

    /// <summary>
    /// Uses the current local position as the floor, so the object bounces back to where it stands.
    /// </summary>
    protected void StartKnockback(float xInitial, float yInitial)
    {
        StartKnockback(xInitial, yInitial, transform.localPosition.x, transform.localPosition.y);
    }

	public void StopKnockBack()
	{
		shouldKnockback = false;
		// Snaps back to the knockback floor, cancelling any bounce in progress.
		transform.localPosition = originalPosition;
	}
	
	protected virtual void SetAsBillboard()
	{
	}

    /// <summary>
    /// The default ignores both arguments and simply dies; subclasses branch on the collision type.
    /// </summary>
    protected virtual void ProcessCollision(CollisionType collisionType, AttackBehaviour attackBehaviour)
    {
        DieAfterShowingAnimation();
    }

    /// <summary>
    /// Bonus is clamp(10 - stage, 1, 10): stage 3 gives 7, or 10.5 when shouldDoubleBerserkTime is
    /// true (a factor of 1.5), and stage 12 gives 1.
    /// </summary>
    protected void AddBerserk()
    {
        float tmpBonus = Mathf.Clamp(10 - GameManager.Instance.stage, 1.0f, 10.0f);
        if (characterManager.FirstCharacterBehaviour != null)
        {
            if (characterManager.FirstCharacterBehaviour.shouldDoubleBerserkTime())
            {
                GameManager.Instance.BerserkerCollected += tmpBonus * 3.0f / 2.0f;
            }
            else
            {
                GameManager.Instance.BerserkerCollected += tmpBonus;
            }
        }
        else
        {
            GameManager.Instance.BerserkerCollected += tmpBonus;
        }
    }
}
