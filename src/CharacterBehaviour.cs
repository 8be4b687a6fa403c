/*
 * Drives one runner in a chain of characters linked through previousCharacter and nextCharacter.
 * Each frame it scrolls or halts the character against the tile platforms, applies gravity and
 * landing, runs the invincible and berserker colour timers, and picks the running clip once a
 * one-shot clip's time runs out. A jump on one character schedules the same jump on nextCharacter
 * after the time the tiles need to carry it to the same spot, so the chain jumps at one point in
 * turn. Start looks up the managers by object name. Update does nothing until they exist or while
 * the game is paused, and a pooled character is only parked far off screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EasyMotion2D;
using ObjectNamespace;

public class CharacterBehaviour : MonoBehaviour 
{
	public CharacterType characterType;
	public AudioSource jumpSound;
	public AudioClip takeOffSound;
	public AudioClip landSound;
	public int rubyBonus;
	
	/// <summary>
	/// When true the character is a follower: Update checks for a wall only when the character
	/// ahead is stuck, and ProcessJump() goes ahead even if CheckDoubleJump refuses.
	/// </summary>
	public bool shouldFollow = false;
	
	public bool isDying = false;
	/// <summary>
	/// Set once the feet fall below the right platform top. While set, gravity works against the
	/// left platform only, landing snaps are skipped and no jump starts. Within this class only
	/// ProcessResurrection clears it.
	/// </summary>
	public bool isStuckingInTheMiddleOfTiles = false;
	
	/// <summary>
	/// Gravity, landing and jumping all do nothing until this is set.
	/// </summary>
	public bool applyGravity = false;
	
	/// <summary>
	/// Vertical speed in units per second; zero means supported, which is when IsGoingUp and
	/// IsGoingDown both read false.
	/// </summary>
	public float ySpeed = 0.0f;
	public bool isLastJumpDoubleJump = false;
	
	/// <summary>
	/// Half the sprite height taken from localScale.y; the feet height is position.y minus this. It
	/// stays zero until ProcessResurrection or ProcessToPool sets it.
	/// </summary>
	private float characterHalfHeight;
	
	/// <summary>
	/// Upward jump speed before it is divided by the square root of the dash-independent speed
	/// multiplier.
	/// </summary>
	float jumpSpeed = 900;
	/// <summary>
	/// Seconds the invincible tint lasts; the countdown subtracts Time.deltaTime.
	/// </summary>
	float invincibleBlinkTimes = 1;
	/// <summary>
	/// Seconds the berserker tint and gauge last.
	/// </summary>
	float berserkerBlinkTimes = 4;
	
	public float speedOfAnimation = 1;
	
	/// <summary>
	/// True while the next jump counts as a first jump; CheckDoubleJump spends it on an air jump
	/// and re-arms it on the ground.
	/// </summary>
	public bool isDoubleJumpingAvail = true;
	/// <summary>
	/// Generation counter for pending jump coroutines: each one captures it before waiting and acts
	/// only if it is unchanged.
	/// </summary>
	int jumpingStops = 0;
	
	private PhysicsManager physicsManager;
	private TileManager tileManager;
	private CharacterManager characterManager;
	private AttackManager attackManager;
	private CharacterAnimationMixer characterAnimation;
	public CharacterPerk perk;
	
	public CharacterBehaviour previousCharacter;
	public CharacterBehaviour nextCharacter;
	
	bool isInvincible;
	float invincibleBlinkLeft;
	
	bool isBerserker;
	float berserkerBlinkLeft;
	
	public bool isInPool = false;
	
	/// <summary>
	/// Seconds during which a refused jump stays pending for ProcessResponseJump to retry.
	/// </summary>
	private float reservationDutation = 0.5f;
	/// <summary>
	/// Start sets this equal to the duration so no jump is pending; CheckDoubleJump sets it to zero
	/// to open the window.
	/// </summary>
	private float reservationPassed;
	
	public bool invincibleDueToAttack = false;
	public bool didDoubleJumpAtLeastOnce = false;
	
	bool isRecentJumpGeneratedDust = false;
	
	/// <summary>
	/// Platform tops compared against the feet: dropping below the right one means running into a
	/// step, and landing snaps to the higher of right and left.
	/// </summary>
	public float platformHeightForRight;
	public float platformYForRight;
	public float platformHeightForLeft;
	
	public int attackBehviourToGenerateForInit = 1;
	public AttackBehaviour attackBehaviour;
	public float attackCoolTime = 0.5f;
	public float timeDifferenceBetweenMultipleAttacks = 0.0f;
	public float[] multipleAttackXOffset;
	public float[] multipleAttackYOffset;
	
	bool gotOriginalSpeed = false;
	float originalXSpeed;
	float originalYSpeed;
	
	public ParticleManagerObject dieParticle;
	public ParticleManagerObject walkParticle;
	public ParticleManagerObject appearingParticles;
	
	bool dieByBarrier = false;
	bool dieByMonster = false;
	
	public bool DieByBarrier
	{
		get{return dieByBarrier;}
		set{dieByBarrier = value;}
	}
	
	public bool DieByMonster
	{
		get{return dieByMonster;}
		set{dieByMonster = value;}
	}
	
	/// <summary>
	/// Setting true restarts the full countdown and tints the sprite at once instead of on the next
	/// Update; setting false only stops further tint updates, leaving the current colour.
	/// </summary>
	public bool IsInvincible
	{
		get{return isInvincible;}
		set
		{
			isInvincible = value;
			
			if(isInvincible)
			{
				invincibleBlinkLeft = invincibleBlinkTimes;
				ProcessInvincible();
			}
		}
	}
	
	/// <summary>
	/// Setting true passes one less than the blink time (3) to the TileManager, restarts the
	/// four-second countdown, tints at once and queues the berserk running clip for the next check.
	/// </summary>
	public bool IsBerserker
	{
		get{return isBerserker;}
		set
		{
			isBerserker = value;
			
			if(isBerserker)
			{
				tileManager.ProcessBerserk(berserkerBlinkTimes-1);
				berserkerBlinkLeft = berserkerBlinkTimes;
				ProcessBerserker();
				ShowRunningAnimationAfter(0);
			}
		}
	}
	
	/// <summary>
	/// Edges treat localScale.x as the character's width: at x 100 with a scale of 40, LeftSideX is
	/// 80 and RightSideX 120.
	/// </summary>
	public float LeftSideX
	{
		get{return this.transform.position.x - this.transform.localScale.x / 2.0f;}
	}
	
	public float RightSideX
	{
		get{return this.transform.position.x + this.transform.localScale.x / 2.0f;}
	}
	
	public bool IsGoingDown
	{
		get
		{
			if(ySpeed < 0)
				return true;
			return false;
		}
	}
	
	public bool IsGoingUp
	{
		get
		{
			if(ySpeed > 0)
				return true;
			return false;
		}
	}
	
	/// <summary>
	/// Alias for gameObject.transform.position.
	/// </summary>
	public Vector3 Position
	{
		get {return this.transform.position;}
		set {this.transform.position = value;}
	}
	
	/// <summary>
	/// Each manager must exist under that exact object name when Start runs. Start also hides both
	/// particles and hands attackBehaviour and its count to the AttackManager cache.
	/// </summary>
	void Start()
	{
		this.reservationPassed = this.reservationDutation;
		
		GameObject physicsManagerObject = GameObject.Find("PhysicsManager");
		physicsManager = physicsManagerObject.GetComponent<PhysicsManager>();
		
		GameObject tileManagerObject = GameObject.Find("TileManager");
		tileManager = tileManagerObject.GetComponent<TileManager>();
		
		GameObject characterManagerObject = GameObject.Find("CharacterManager");
		characterManager = characterManagerObject.GetComponent<CharacterManager>();
		
		
		GameObject attackManagerObject = GameObject.Find("AttackManager");
		attackManager = attackManagerObject.GetComponent<AttackManager>();
		
		perk = GetComponent<CharacterPerk>();
		
		if(dieParticle!=null)
			dieParticle.HideEffect();
		
		if(walkParticle!=null)
			walkParticle.HideEffect();
		
		InitAnimation();
		
		attackManager.AddAttackForCaching(attackBehaviour, attackBehviourToGenerateForInit);
	}
	
	/// <summary>
	/// Finds the mixer only on the first call and caches it; later calls just repeat the two setup
	/// steps.
	/// </summary>
	public void InitAnimation()
	{
		if(characterAnimation == null)
			characterAnimation = GetComponentInChildren<CharacterAnimationMixer>();
		characterAnimation.EnsureHavingAnimationForSpriteAnimation();
		characterAnimation.EnsurePlayForSkinChanger();
	}
	
	void Update() 
	{
		// Start sets these, so Update does nothing on frames before it has run.
		if (physicsManager == null || tileManager == null || characterManager == null)
		{
			return;
		}
		
		if (PauseManager.Instance.IsGamePaused) 
		{
			return;
		}
		
		// A pooled character is pinned far off screen each frame and skips physics, timers and
		// animation.
		if(this.isInPool)
		{
			this.gameObject.transform.position = new Vector3(10000f, 0f, -10f);
			
			return;
		}
		
		// A dying character skips the wall check and is carried left at the tile scroll speed,
		// keeping pace with the tiles.
		if(isDying)
		{
			this.gameObject.transform.position -= new Vector3(tileManager.tileMovementSpeed * tileManager.TileMovementSpeedTimes * Time.deltaTime, 0f, 0f);
		}
		else if(!shouldFollow || previousCharacter.isStuckingInTheMiddleOfTiles)
		{
			ProcessStuckInTheMiddleOfTiles();
		}
		
		// Gravity runs first so the colour timers, the pending-jump retry and the clip choice read
		// this frame's landed or moving state.
		ProcessGravity();
		ProcessInvincible();
		ProcessBerserker();
		ProcessResponseJump();
		ProcessShowJustRunning();
		ProcessShadowRemoveForDiving();
	}
	
	/// <summary>
	/// Feet below the right platform top mean the character cannot move onto that step.
	/// </summary>
	void ProcessStuckInTheMiddleOfTiles()
	{
		float currentYPos = this.gameObject.transform.position.y - characterHalfHeight;
		
		///stucking in the middle of tiles!
		if(currentYPos < platformHeightForRight)
		{
			// A berserker is lifted onto the step, 10 units above its top, and keeps running.
			if(isBerserker)
			{
				this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, platformHeightForRight + characterHalfHeight + 10f, this.gameObject.transform.position.z);
			}
			else
			{
				// Otherwise it moves left exactly as fast as the tiles scroll, holding its place
				// against the step relative to them.
				this.gameObject.transform.position -= MoveBackAmount(Time.deltaTime);
				
				// Vibration and hiding the dust happen only on the leader's first stuck frame,
				// because the flag is set right after.
				if(isStuckingInTheMiddleOfTiles == false && this == characterManager.FirstCharacterBehaviour)
				{	
					if(OptionManager.Instance.Vibration)
						Handheld.Vibrate();
					
					if(walkParticle!=null)
						walkParticle.HideEffect();
				}
				
				isStuckingInTheMiddleOfTiles = true;
			}
			
			///make player not jump when player is stucking the middle of the tiles.
			if(ySpeed > 0)
				ySpeed = 0f;
		}
	}
	
	/// <summary>
	/// Horizontal distance the tiles scroll in the given time, e.g. speed 200 × multiplier 1.5 ×
	/// 0.02 s = 6 units.
	/// </summary>
	Vector3 MoveBackAmount(float time)
	{
		return new Vector3(tileManager.tileMovementSpeed * tileManager.TileMovementSpeedTimes * time, 0, 0);;
	}
	
	void ProcessGravity()
	{
		float currentYPos = this.gameObject.transform.position.y - characterHalfHeight;
		
		if(applyGravity)
		{
			///not on tiles
			if( (platformHeightForRight < currentYPos && platformHeightForLeft < currentYPos )
			   || (platformHeightForLeft < currentYPos && isStuckingInTheMiddleOfTiles ))
			{
				// Speed integrates gravity scaled by 140 and position integrates speed, both with
				// smoothDeltaTime; z is forced to -10 on every move.
				ySpeed += physicsManager.GravityContant * 140f * Time.smoothDeltaTime;
				
				this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y + ySpeed * Time.smoothDeltaTime, -10.0f);
			}
			else
			{
				ySpeed = 0f;
			}
			
			// Read again after the move so the landing test sees the new height.
			currentYPos = this.gameObject.transform.position.y - characterHalfHeight;
			
			// Landing: when not stuck and the feet reach either top, they snap onto the higher
			// one, e.g. left 100, right 120 and half height 30 put y at 150.
			if(!isStuckingInTheMiddleOfTiles && (platformHeightForRight >= currentYPos || platformHeightForLeft >= currentYPos))
			{
				if(platformHeightForLeft < platformHeightForRight)
				{
					this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, platformHeightForRight + characterHalfHeight, -10.0f);
				}
				else
				{
					this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, platformHeightForLeft + characterHalfHeight, -10.0f);
				}
				
				// Landing effects fire when the character was still moving or no dust has shown
				// since the last jump, so they do not repeat while standing.
				if(ySpeed != 0f || !isRecentJumpGeneratedDust)
				{
					if(walkParticle!=null)
						walkParticle.ShowEffect();
					
					if(OptionManager.Instance.EffectSound)
					{
						// Without a leader the method ends here, before the running clip, the dust
						// flag and the speed reset below.
						if(characterManager.FirstCharacterBehaviour == null)
							return;
						
						// Land sound volume falls with place in the chain: 1, 0.5, 0.3 and 0.2 for
						// the first four; later characters stay silent.
						if(this.characterManager.characterList[0] == this)
							AudioSource.PlayClipAtPoint(landSound, Vector3.zero, 1);
						
						if(characterManager.characterList.Count > 1 && this.characterManager.characterList[1] == this)
							AudioSource.PlayClipAtPoint(landSound, Vector3.zero, 0.5f);
						
						if(characterManager.characterList.Count > 2 && this.characterManager.characterList[2] == this)
							AudioSource.PlayClipAtPoint(landSound, Vector3.zero, 0.3f);
					
						if(characterManager.characterList.Count > 3 && this.characterManager.characterList[3] == this)
							AudioSource.PlayClipAtPoint(landSound, Vector3.zero, 0.2f);
					}
					
					ShowRunningAnimationAfter(0);
						
					isRecentJumpGeneratedDust = true;
					
					ySpeed = 0.0f;
				}
			}
		}
	}
	
	void ProcessShadowRemoveForDiving()
	{
		// The dust is hidden while the right platform top is below the abyss height.
		if(platformHeightForRight < tileManager.abyssHeight)
		{	
			if(walkParticle!=null)
				walkParticle.HideEffect();
		}
	}
	
	/// <summary>
	/// Holds invincibleDueToAttack for the given seconds; this is separate from IsInvincible and
	/// its tint.
	/// </summary>
	public IEnumerator AttackInvincible(float time)
	{
		invincibleDueToAttack = true;
		yield return new WaitForSeconds(time);
		invincibleDueToAttack = false;
	}
	
	/// <summary>
	/// Jump for the leader or a follower: CheckDoubleJump decides first or second jump, and for the
	/// leader a refused jump only opens the reservation window.
	/// </summary>
	public void ProcessJump()
	{
		///you can jump only when applygravity and not stucking in the middle of tiles
		if(applyGravity && !isStuckingInTheMiddleOfTiles)
		{
			if(!CheckDoubleJump() && !shouldFollow)
				return;
			
			// Looks the managers up here if the jump comes before Start has done so.
			if(tileManager == null)
			{
				tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
				characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
			}
			
			
			if(!isDying)
			{
				// CheckDoubleJump leaves the flag true for a jump from the ground and false for an
				// air jump, so true picks the single-jump clip.
				if(isDoubleJumpingAvail)
				{
					ShowJumpAnimation();
				} else
				{
					ShowDoubleJumpAnimation();
				}
			}
			
			// Jump speed shrinks with the square root of the multiplier: at 4 it is 900 / 2 = 450,
			// at 1 the full 900.
			ySpeed = (1/Mathf.Sqrt(tileManager.DashIndependentTileMovementSpeedTimes)) * 1f * jumpSpeed;
			
			if(walkParticle!=null)
				walkParticle.HideEffect();
			
			isRecentJumpGeneratedDust = false;
			
			if(isDoubleJumpingAvail)
			{
				if(tileManager.isTutorial == false)
				{
					AchievementManager.Instance.goalCount.AddJumpCount();
				}
				
				isLastJumpDoubleJump = false;
				if(OptionManager.Instance.EffectSound)
					AudioSource.PlayClipAtPoint(takeOffSound, Vector3.zero);
			}
			else 
			{	
				if(tileManager.isTutorial == false)
				{
					AchievementManager.Instance.goalCount.AddDoubleJumpCount();
				}
				
				didDoubleJumpAtLeastOnce = true;
				isLastJumpDoubleJump = true;
				
				if(OptionManager.Instance.EffectSound)
					jumpSound.Play();
			}
			
			// The 1-unit lift puts the feet above the platform top; otherwise ProcessGravity would
			// see the character supported and zero the new speed.
			this.gameObject.transform.position += new Vector3(0,1f,0);
			
			// The next character jumps once the tiles have carried it the chain interval to this
			// spot, e.g. interval 100 at speed 200 × 1 waits 0.5 s. The flag says whether this was
			// a first jump.
			if(nextCharacter != null)
				StartCoroutine(nextCharacter.ProcessReservationJump(characterManager.interval/(tileManager.tileMovementSpeed * tileManager.DashIndependentTileMovementSpeedTimes), isDoubleJumpingAvail));
		}
	}
	
	/// <summary>
	/// Relayed jump reached through ProcessReservationJump: it skips CheckDoubleJump, sounds and
	/// counters, and passes the same kind of jump on down the chain.
	/// </summary>
	public void ProcessJump(bool isSingleJump)
	{	
		if(this == characterManager.FirstCharacterBehaviour)
			return;		
		
		///you can jump only when applygravity and not stucking in the middle of tiles
		if(applyGravity && !isStuckingInTheMiddleOfTiles)
		{
			if(previousCharacter == null)
				return;
			
			if(!isDying)
			{
				// The clip and isLastJumpDoubleJump change only when the character ahead is higher
				// than this one; the jump itself happens either way.
				if(previousCharacter.transform.position.y > this.transform.position.y)
				{
					if(isSingleJump)
					{
						ShowJumpAnimation();
						isLastJumpDoubleJump = false;
					} else
					{
						ShowDoubleJumpAnimation();
						isLastJumpDoubleJump = true;
					}
				}
			}
			
			ySpeed = (1/Mathf.Sqrt(tileManager.DashIndependentTileMovementSpeedTimes)) * 1 * jumpSpeed;
			
			if(walkParticle!=null)
				walkParticle.HideEffect();
			
			isRecentJumpGeneratedDust = false;
			
			this.gameObject.transform.position += new Vector3(0,1f,0);
			
			if(nextCharacter != null)
				StartCoroutine(nextCharacter.ProcessReservationJump(characterManager.interval/(tileManager.tileMovementSpeed * tileManager.DashIndependentTileMovementSpeedTimes), isSingleJump));
		}
	}
	
	/// <summary>
	/// On the ground it re-arms the double jump, schedules re-arming again after 0.2 s, and returns
	/// true. In the air it spends an armed double jump. Otherwise it opens the 0.5 s reservation
	/// window and returns false.
	/// </summary>
	public bool CheckDoubleJump()
	{
		if(!IsGoingUp && !IsGoingDown)
		{
			isDoubleJumpingAvail = true;
			
			StartCoroutine(DoubleJumpAvailAfter(0.2f));
			
			return true;
		}
		
		if(isDoubleJumpingAvail)
		{
			isDoubleJumpingAvail = false;
			
			return true;
		}
		
		reservationPassed = 0.0f;
		
		return false;
	}
	
	/// <summary>
	/// While the window is open, each frame with no vertical speed asks the CharacterManager to
	/// jump the characters, so a press just before landing takes effect on landing.
	/// </summary>
	void ProcessResponseJump()
	{
		if(reservationPassed < reservationDutation)
		{
			reservationPassed += Time.deltaTime;
			
			if(!IsGoingUp && !IsGoingDown)
				characterManager.ProcessJumpCharacters();
		}
	}
	
	public IEnumerator DoubleJumpAvailAfter(float time)
	{
		int stops = jumpingStops;
		yield return new WaitForSeconds(time);
		
		if(stops == jumpingStops)
			isDoubleJumpingAvail = true;
	}
	
	public IEnumerator ProcessReservationJump(float time, bool isSingleJump)
	{
		int stops = jumpingStops;
		yield return new WaitForSeconds(time);
		
		if(stops == jumpingStops)
			ProcessJump(isSingleJump);
	}
	
	/// <summary>
	/// The jump coroutines are started from enumerators, a reservation on the hero ahead, so no stop
	/// by name reaches them: a waiting one that sees jumpingStops changed does nothing.
	/// </summary>
	public void StopJumpingRelatedThings()
	{
		jumpingStops++;
		StopCoroutine("DoubleJumpAvailAfter");
		StopCoroutine("ProcessReservationJump");
		
		// Also queues the running clip for this frame's clip check.
		ShowRunningAnimationAfter (0);
	}
	
	public void ProcessAttack()
	{
		if(!isDying)
		{
			ShowAttackAnimation();
		}
		
		// With no X offsets a single attack fires at the behaviour's own speed; otherwise the
		// offset arrays and the delay go to AddMultipleAttack.
		if(multipleAttackXOffset.Length==0)
		{	
			attackManager.AddAttack(this, attackBehaviour, attackBehaviour.xSpeed, attackBehaviour.ySpeed);
		}
		else
		{
			attackManager.AddMultipleAttack(this, attackBehaviour, multipleAttackXOffset, multipleAttackYOffset, attackBehaviour.xSpeed, attackBehaviour.ySpeed, timeDifferenceBetweenMultipleAttacks);
		}
	}
	
	/// <summary>
	/// Red stays 1 while green and blue rise with the elapsed share, clamped to 0.5–0.8 and 0.5–1.
	/// At the start both are 0.5; with 0.1 s left of 1 s, green is 0.8 and blue 0.9. At zero it
	/// restores white and clears the flag.
	/// </summary>
	void ProcessInvincible()
	{
		if(!isInvincible)
			return;
		
		if(invincibleBlinkLeft > 0)
		{
			characterAnimation.spriteRenderer.color = new Color(1f, Mathf.Clamp(1f - invincibleBlinkLeft/invincibleBlinkTimes, 0.5f, 0.8f), Mathf.Clamp(1f - invincibleBlinkLeft/invincibleBlinkTimes, 0.5f, 1f), 1f);
			characterAnimation.spriteRenderer.Apply();
			
			invincibleBlinkLeft -= Time.deltaTime;
		}
		else
		{
			characterAnimation.spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
			characterAnimation.spriteRenderer.Apply();
			
			isInvincible = false;
		}
	}
	
	/// <summary>
	/// True only when the leader exists, has a perk, and that perk has longerBerserk set.
	/// </summary>
	public bool shouldDoubleBerserkTime()
	{
		if(characterManager.FirstCharacterBehaviour != null && characterManager.FirstCharacterBehaviour.perk != null)
		{
			if(characterManager.FirstCharacterBehaviour.perk.longerBerserk)
			    return true;
			else
				return false;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same countdown as the invincible tint but with red at 0. It also publishes the remaining
	/// share as a percentage: 2 s left of 4 gives BerserkerCollected 50.
	/// </summary>
	void ProcessBerserker()
	{
		if(!isBerserker)
			return;
		
		if(berserkerBlinkLeft > 0)
		{
			characterAnimation.spriteRenderer.color = new Color(0f, Mathf.Clamp(1f - berserkerBlinkLeft/berserkerBlinkTimes, 0.5f, 0.8f), Mathf.Clamp(1f - berserkerBlinkLeft/berserkerBlinkTimes, 0.5f, 1f), 1f);
			characterAnimation.spriteRenderer.Apply();
			
			berserkerBlinkLeft -= Time.deltaTime;
			
			GameManager.Instance.BerserkerCollected = (((berserkerBlinkLeft)/berserkerBlinkTimes)*100);
		}
		else
		{
			characterAnimation.spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
			characterAnimation.spriteRenderer.Apply();
			
				// StopBerserker clears isBerserker before its first wait, so this branch runs
				// once. The two resets below make ProcessShowJustRunning pick the normal running
				// clip later in this Update.
				StartCoroutine(StopBerserker(0.2f));
			isJustRunning = false;
			LeftTimeForRunning = 0;
		}
	}
	
	/// <summary>
	/// Ends berserk with no delay and so without the white card, stop sound and enemy kill, which
	/// StopBerserker does only for a non-zero delay on the leader.
	/// </summary>
	public void StopBerserkerRightNow()
	{
		StartCoroutine(StopBerserker(0f));
	}
	
	/// <summary>
	/// Does nothing if berserk is already off. Otherwise it turns berserk off at once and resets
	/// the gauge and the GUI berserk mode only after the delay.
	/// </summary>
	IEnumerator StopBerserker(float time)
	{
		if(isBerserker)
		{
			if(time != 0 && this == characterManager.FirstCharacterBehaviour)
			{
				GameManager.Instance.ShowWhiteCard();
				GameManager.Instance.PlayBerserkStopSound();
				GameManager.Instance.objectManager.KillAllEnemies();
			}
			isBerserker = false;
			
			yield return new WaitForSeconds(time);
			
			GameManager.Instance.BerserkerCollected = 0;
			characterManager.guiManager.OnBerserkMode(false);
		}
	}
	
	/// <summary>
	/// isDying, set before ProcessDie's first wait, blocks a second death clip or coroutine.
	/// </summary>
	public void DieAfterShowingAnimation()
	{
		if(!isDying)
		{	
			ShowDieAnimation();

			StartCoroutine(ProcessDie(1f));
		}
	}
	
	/// <summary>
	/// Marks the character dying at once. After the delay it resets the clip to running, stops the
	/// death sound and parks the character in the pool.
	/// </summary>
	protected IEnumerator ProcessDie(float time)
	{
		if(OptionManager.Instance.EffectSound)
			GetComponent<AudioSource>().Play();
		
		isDying = true;
		if(dieParticle != null)
		{	
			dieParticle.ShowEffect();
		}
		

		if(walkParticle!=null)
			walkParticle.HideEffect();
		
		yield return new WaitForSeconds(time);
		
		characterAnimation.PlayClip(characterAnimation.characterLink.runningName, true);
		
		gameObject.GetComponent<AudioSource>().Stop();
		ProcessToPool();
	}
	
	/// <summary>
	/// Shrinks characterHalfHeight linearly from half the sprite height toward zero, one step per
	/// frame, so landing snaps it lower into the platform: with scale 100 and time 1, halfway gives
	/// 25.
	/// </summary>
	IEnumerator DieGoDown(float time)
	{
		float passed = 0f;
		while(passed < time)
		{
			characterHalfHeight = this.gameObject.transform.localScale.y/2.0f * (time - passed)/time;
			
			passed += Time.deltaTime;
			yield return 1;
		}
	}
	
	/// <summary>
	/// Repeat calls do nothing. It hides the sprite and restores the half height that DieGoDown may
	/// have shrunk; Update then parks the object off screen.
	/// </summary>
	public void ProcessToPool()
	{
		if(isInPool)
			return;
		
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = false;
		
		isInPool = true;
		
		characterHalfHeight = this.gameObject.transform.localScale.y/2.0f;
	}
	
	/// <summary>
	/// Clears the pool, stuck, dying and death-cause flags and swaps the death effect for dust.
	/// Berserk, invincibility and jump state are left as they were.
	/// </summary>
	public void ProcessResurrection()
	{
		///recover everything!
		GetComponentInChildren<EasyMotion2D.SpriteRenderer>().visible = true;
		isInPool = false;
		isStuckingInTheMiddleOfTiles = false;
		isDying = false;
		
		dieByMonster = false;
		dieByBarrier = false;
		
		characterHalfHeight = this.gameObject.transform.localScale.y/2.0f;
		
		if(dieParticle != null)
			dieParticle.HideEffect();
		
		if(walkParticle != null)
			walkParticle.ShowEffect();
	}
	
	public void ShowAppearingParticleAnimation()
	{	
		if(appearingParticles)
			appearingParticles.ShowEffect();
	}
	
	void ShowDieAnimation()
	{
		// Any death not marked as by a monster plays the barrier clip.
		if(dieByMonster)
		{
			characterAnimation.PlayClip(characterAnimation.characterLink.dieEnemyName, true);
		}
		
		else
		{
			characterAnimation.PlayClip(characterAnimation.characterLink.dieBarrierName, true);
		}
	}
	
	void ShowJumpAnimation()
	{
		if(isDying || characterAnimation == null)
			return;
		
		characterAnimation.PlayClip(characterAnimation.characterLink.singleJumpName, true);
		// Running resumes after the clip span divided by 60: a span of 30 gives 0.5 s.
		ShowRunningAnimationAfter((characterAnimation.characterLink.singleJumpTimeEnd - characterAnimation.characterLink.singleJumpTimeStart)/60.0f);
	}
	
	void ShowDoubleJumpAnimation()
	{
		if(isDying || characterAnimation == null)
			return;

		characterAnimation.PlayClip(characterAnimation.characterLink.doubleJumpName, true);		
		ShowRunningAnimationAfter((characterAnimation.characterLink.doubleJumpTimeEnd - characterAnimation.characterLink.doubleJumpTimeStart)/60.0f);
	}
	
	void ShowAttackAnimation()
	{
		if(isDying)
			return;
		
		characterAnimation.PlayClip(characterAnimation.characterLink.attackingName, true);
		ShowRunningAnimationAfter((characterAnimation.characterLink.attackingTimeEnd - characterAnimation.characterLink.attackingTimeStart)/60.0f);
	}
	
	/// <summary>
	/// Queues the running clip: ProcessShowJustRunning counts this delay down, then tries
	/// ShowRunningAnimation.
	/// </summary>
	void ShowRunningAnimationAfter(float after)
	{
		isJustRunning = false;
		LeftTimeForRunning = after;
	}
	
	void ShowRunningAnimation()
	{
		// Declines only while a clip is playing and the character is dying or the clip is the
		// attack clip; isJustRunning then stays false and the next frame tries again.
		if((!isDying && characterAnimation.CurretnlyPlayingAnimation != characterAnimation.characterLink.attackingName) || !characterAnimation.IsAnimationPlaying)
		{
			if(isBerserker)
				characterAnimation.PlayClip(characterAnimation.characterLink.berserkName, true);
			else
				characterAnimation.PlayClip(characterAnimation.characterLink.runningName, true);
			
			isJustRunning = true;
		}
	}
	
	/// <summary>
	/// Seconds until the running clip is tried; counted down only while isJustRunning is false.
	/// </summary>
	public float LeftTimeForRunning = 0;
	public bool isJustRunning = false;
	void ProcessShowJustRunning()
	{
		if(!isJustRunning )
		{
			if(LeftTimeForRunning <= 0)
			{
				ShowRunningAnimation();
			}
			else
			{
				LeftTimeForRunning -= Time.deltaTime;
			}
		}
	}
}
