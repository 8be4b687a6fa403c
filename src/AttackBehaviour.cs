/*
 * Drives one pooled attack object each frame, moving it by its speeds, applying gravity and spin,
 * and retiring it when its life runs out. Start looks up the managers by name and may show the
 * particle effect, taking life from the effect's animation time. Update does nothing while the
 * game is paused or the object is pooled. Otherwise gravity, horizontal movement and rotation run
 * in that order, and then age is checked against life. Dying parks the object far away and marks
 * it pooled instead of destroying it, and ProcessRessurection resets its per-use state when
 * AttackFactory hands it out again.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AttackBehaviour : MonoBehaviour {

	public AttackTag attackType;
	public bool isRanged;
	
	public bool shouldKnockback;
	public bool shouldPowerKnockback;
	public bool applyGravity;
	public bool isDying;
	
	public float xSpeed;
	public float ySpeed;
	/// <summary>
	/// Copy of the starting ySpeed, restored by ProcessRessurection because gravity changes ySpeed
	/// during flight.
	/// </summary>
	public float originalYSpeed;
	public float rotatingSpeed;
	private float rotatedAmount;
	
	public bool shouldAdjustLiftWithVisual;
	private float age;
	public float life=1f;
	public float dashTime;

	public bool shouldAttachedToCharacter;
	public bool shouldRotateWhileMoving;
	public bool shouldStopMovingWhenMeetVictim;
	
	private bool hasMetVictim;
	
	public Vector3 initializeOffset=new Vector3(32,0,0);
	
	public bool shouldAlwaysOnGround;
	public float invincibleTimeWhenUsed=0.1f;
	public bool shouldRemoveWhenAffectEnemy=true;
	public bool shouldHideUntilMeetVictim;
	
	public float sizeFactor=64;
	#region Caching
	private AttackManager attackManager;
	private PhysicsManager physicsManager;
	private TileManager tileManager;
	public bool isInPool;
	private ParticleManagerObject particleManager;
	private ParticleManagerObject hitParticle;
	public bool shouldDetachAfter;
	
	public bool HasMetVictim {
		get {
			return hasMetVictim;
		}
		set {
			// The effect is shown only on the first change from false to true, and only for
			// attacks that hide it until a victim is met. Setting true again shows nothing more.
			if (!hasMetVictim && value && particleManager!=null && shouldHideUntilMeetVictim ) {
				particleManager.ShowEffect(shouldDetachAfter);
			}
			hasMetVictim=value;
		}
	}
	#endregion

	// Use this for initialization
	void Start ()
	{
		physicsManager=GameObject.Find("PhysicsManager").GetComponent<PhysicsManager>();
		attackManager=GameObject.Find("AttackManager").GetComponent<AttackManager>();
		tileManager=GameObject.Find("TileManager").GetComponent<TileManager>();
		particleManager=gameObject.GetComponent<ParticleManagerObject>();
		hitParticle=gameObject.transform.FindChild("HitEffect").GetComponent<ParticleManagerObject>();
		if (particleManager!=null && !shouldHideUntilMeetVictim ) {
			var animationTime=particleManager.ShowEffect(shouldDetachAfter);
			// adjust with Visual
			if (shouldAdjustLiftWithVisual) {
				// Life follows the animation only when the effect is shown here, so
				// hidden-until-victim attacks keep the life set in the inspector.
				life=animationTime;
			}
		}
		originalYSpeed=ySpeed;
	}

	// Update is called once per frame
	void Update ()
	{
		if ((PauseManager.Instance.IsGamePaused)|| isInPool) {
			return;
		}
		ProcessGravity ();
		ProcessPropagation ();
		ProcessRotate ();

		// Age is increased after this check. With life 1, HasMetVictim is forced true once age
		// passes 0.5, and the attack dies with no delay on the first frame where age is past 1.
		if (life < age ) {
			DieAfterShowingAnimation(0);
			return;
		} else if (life/2 < age ) {
			HasMetVictim=true;
		}
		age += Time.deltaTime;
	}
	
	void ProcessPropagation() {
		if (xSpeed != 0 ) {
			if ((!(shouldStopMovingWhenMeetVictim && hasMetVictim ) )) {
				transform.position+=new Vector3(xSpeed *Time.deltaTime,0,-2);
			}
		}
		if (shouldStopMovingWhenMeetVictim && hasMetVictim) {
			// Once stopped on a victim, the attack moves down by the tile speed times its
			// multiplier each frame, using smoothDeltaTime.
			transform.position-=new Vector3(0,tileManager.tileMovementSpeed * tileManager.TileMovementSpeedTimes * Time.smoothDeltaTime,0);
		}
	}
	
	void ProcessGravity() {
		if (applyGravity) {
			// The per-second change is the physics gravity constant times 80, and its sign comes
			// from that constant.
			ySpeed+=physicsManager.GravityContant * 80 * Time.deltaTime;
		} 
		
		gameObject.transform.position=new Vector3(gameObject.transform.position.x,gameObject.transform.position.y + ySpeed * Time.deltaTime,-2);
		if (shouldRotateWhileMoving) {
			// Tilt follows vertical speed: a ySpeed of 100 gives 10 degrees. The 30-degree x tilt
			// matches the rotation set in AttackManager.AddAttack.
			transform.rotation=Quaternion.Euler(new Vector3(30,0,ySpeed*0.1f));
		}
	}
		
	public void ProcessRotate() {
		if (rotatingSpeed == 0  ) {
			return;
		}
		rotatedAmount+=rotatingSpeed*Time.deltaTime;
		// Example: 350 plus 20 gives 370, which wraps to 10.
		if (rotatedAmount >= 360) {
			rotatedAmount-=360;
		}
		// Because this runs after ProcessGravity, a nonzero rotatingSpeed replaces the tilt set by
		// shouldRotateWhileMoving.
		transform.rotation=Quaternion.Euler(new Vector3(30,0,rotatedAmount));
	}
	
	public void ShowHitAnimation() {
		if (hitParticle!=null) {
			hitParticle.ShowEffect(true);
		}
	}

	public void DieAfterShowingAnimation(float time) {
		// Allows only one death coroutine per use. ProcessRessurection clears the flag.
		if (isDying) {
			return;
		}
		StartCoroutine(ProcessDie(time));
	}
	// Cache instead Destroy
	protected IEnumerator ProcessDie(float time) {
		// Detaching first keeps an attack that was attached to a character from following it while
		// it waits.
		transform.parent=null;
		isDying=true;
		yield return new WaitForSeconds(time);
		// Takes the attack off AttackManager's active list only after the delay.
		attackManager.attackList.Remove(this);
		// With no parent, localPosition is the world position.
		transform.localPosition=new Vector3(0,10000,0);
		// Stops Update and makes the object available to AttackFactory.Reuse.
		isInPool=true;

		if (particleManager!=null) {
			particleManager.HideEffect();
		}
	}

	public void ProcessRessurection () {
		if (OptionManager.Instance.EffectSound) {
			audio.Play();
		}
		isInPool=false;
		isDying=false;
		hasMetVictim=false;
		age=0;
		ySpeed=originalYSpeed;
		if (particleManager!=null && !shouldHideUntilMeetVictim ) {
			var animationTime=particleManager.ShowEffect(shouldDetachAfter);
			// adjust with Visual
			if (shouldAdjustLiftWithVisual) {
				life=animationTime;
			}
		}
	}
}
