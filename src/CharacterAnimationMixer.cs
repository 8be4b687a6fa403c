/*
 * Registers a character's sprite clips with an EasyMotion2D SpriteAnimation and plays them by
 * name. CharacterAnimationLinkCache holds the assigned clips, optional frame ranges and wrap
 * modes, and it receives the runtime names under which each clip is registered. Start calls
 * EnsureHavingAnimationForSpriteAnimation to do that registration once; after that, PlayClip
 * crossfades between registered names and tracks the current one. EnsurePlayForSkinChanger starts
 * a default clip, and EnsureCalculateDataForSkinChanager rebuilds frame data after clips change.
 */
using System;
using System.Collections.Generic;
using EasyMotion2D;
using UnityEngine;

/// <summary>
/// Per-character clip table set up in the inspector. Each of the nine actions has a clip, a start
/// time, an end time and a wrap mode; a null clip leaves that action unregistered.
/// </summary>
public class CharacterAnimationLinkCache : MonoBehaviour
{
	public SpriteAnimationClip attacking;
	public int attackingTimeStart;
	public WrapMode attackingWrapMode;
	
	public SpriteAnimationClip berserk;
	public int berserkTimeStart;
	public WrapMode berserkgWrapMode;
	
	public SpriteAnimationClip dieBarrier;
	public int dieBarrierTimeStart;
	public WrapMode dieBarrierWrapMode;
	
	public SpriteAnimationClip dieEnemy;
	public int dieEnemyTimeStart;
	public WrapMode dieEnemyWrapMode;
	
	public SpriteAnimationClip doubleJump;
	public int doubleJumpTimeStart;
	public WrapMode doubleJumpWrapMode;
	
	public SpriteAnimationClip idle;
	public int idleTimeStart;
	public WrapMode idleWrapMode;
	
	public SpriteAnimationClip running;
	public int runningTimeStart;
	public WrapMode runningWrapMode;
	
	public SpriteAnimationClip singleJump;
	public int singleJumpTimeStart;
	public WrapMode singleJumpWrapMode;
	
	public SpriteAnimationClip hit;
	public int hitTimeStart;
	public WrapMode hitWrapMode;
	
	/// <summary>
	/// Filled at registration as the clip's name plus an action suffix, so a clip named hero gives
	/// hero_attack. An action whose clip is null keeps String.Empty, which EnsurePlayForSkinChanger
	/// checks.
	/// </summary>
	[NonSerialized]
	public String attackingName = String.Empty;
	[NonSerialized]
	public String berserkName = String.Empty;
	[NonSerialized]
	public String dieBarrierName = String.Empty;
	[NonSerialized]
	public String dieEnemyName = String.Empty;
	[NonSerialized]
	public String doubleJumpName = String.Empty;
	[NonSerialized]
	public String idleName = String.Empty;
	[NonSerialized]
	public String runningName = String.Empty;
	[NonSerialized]
	public String singleJumpName = String.Empty;
	[NonSerialized]
	public String hitName = String.Empty;
	
	/// <summary>
	/// Paired with the TimeStart fields: when both are 0 the whole clip is registered; otherwise
	/// only that range is registered.
	/// </summary>
	public int attackingTimeEnd;
	public int berserkTimeEnd;
	public int dieBarrierTimeEnd;
	public int dieEnemyTimeEnd;
	public int doubleJumpTimeEnd;
	public int idleTimeEnd;
	public int runningTimeEnd;
	public int singleJumpTimeEnd;
	public int hitTimeEnd;
}

public class CharacterAnimationMixer : MonoBehaviour
{
	public SpriteAnimation spriteAnimation;
	public EasyMotion2D.SpriteRenderer spriteRenderer;
	public CharacterAnimationLinkCache characterLink;
	/// <summary>
	/// Lookups go through GetCachedSpriteAnimationState, which StopClip uses.
	/// </summary>
	private Dictionary<String, SpriteAnimationState> stateCache = new Dictionary<string, SpriteAnimationState>();
	
	public float speedOfAnimation = 1.0f;	
	/// <summary>
	/// The name passed to the last PlayClip call that started a clip; it stays String.Empty until
	/// then.
	/// </summary>
	private String currentlyPlayingAniamtion = String.Empty;
	
	public String CurretnlyPlayingAnimation {
		get { return currentlyPlayingAniamtion; }
	}
	
	//실행 중인 animation이 없으면 false, 실행 중인 것이 있으면 true
	public bool IsAnimationPlaying
	{
		get
		{
			if( spriteAnimation == null)
			{
				return false;
			}
			
			// True while the current clip's time has not gone past its length, which is endTime
			// minus startTime; time 1.2 against a length of 1.0 gives false.
			return spriteAnimation[currentlyPlayingAniamtion].time <= spriteAnimation[currentlyPlayingAniamtion].endTime - spriteAnimation[currentlyPlayingAniamtion].startTime;
		}
	}
	
	/// <summary>
	/// These guards make the two Ensure methods do their work only once per component.
	/// </summary>
	private bool ensuredHavingClips = false;
	private bool ensuredPlayingClips = false;
	
	/// <summary>
	/// Fills any unset references: the renderer and animation come from this object, and the link
	/// cache from the parent's children, so transform.parent must exist when the cache is not
	/// assigned.
	/// </summary>
	private void Awake()
	{
		if( spriteRenderer == null )
		{
			spriteRenderer = GetComponent<EasyMotion2D.SpriteRenderer>();
		}
		
		if( spriteAnimation == null )
		{
			spriteAnimation = GetComponent<SpriteAnimation>();
		}
		
		if( characterLink == null )
		{
			characterLink = transform.parent.GetComponentInChildren<CharacterAnimationLinkCache>();
		}
		
		spriteAnimation.rotateClosestWhenCrossFade = true;
	}
	
	private void Update()
	{	
	}
	
	private void Start()
	{
		//Asset의 Animation파일을 만들어놓으면 사용할 수 있다.
		 EnsureHavingAnimationForSpriteAnimation();
	}
	
	// Asset의 Animation파일을 만들어놓으면 사용할 수 있다.
	public void EnsureHavingAnimationForSpriteAnimation()
	{
		// Registers each assigned clip under its suffixed name and stores that name in the link
		// cache. The flag is set even when spriteAnimation is null, so a later call does nothing.
		if( ensuredHavingClips )
		{
			return;
		}
		
		if( spriteAnimation != null )
		{
			if( characterLink.attacking != null )
			{
				characterLink.attackingName = characterLink.attacking.name + "_attack";
				// Both bounds at 0 means the whole clip is registered; a start of 2 and an end of
				// 8 registers only that range.
				if(characterLink.attackingTimeStart == 0 && characterLink.attackingTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.attacking, characterLink.attackingName);
				}
				else {
					spriteAnimation.AddClip(characterLink.attacking, characterLink.attackingName, characterLink.attackingTimeStart, characterLink.attackingTimeEnd);	
				}
				
				// An unset wrap mode is replaced by Clamp and written back to the cache before it
				// is applied to the registered state.
				if( characterLink.attackingWrapMode == WrapMode.Default )
				{
					characterLink.attackingWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.attackingName].wrapMode = characterLink.attackingWrapMode;
			}
			
			if( characterLink.running != null )
			{
				characterLink.runningName = characterLink.running.name + "_running";
				if(characterLink.runningTimeStart == 0 && characterLink.runningTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.running, characterLink.runningName);
				}
				else {
					spriteAnimation.AddClip(characterLink.running, characterLink.runningName, characterLink.runningTimeStart, characterLink.runningTimeEnd);	
				}
				
				if( characterLink.runningWrapMode == WrapMode.Default )
				{
					characterLink.runningWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.runningName].wrapMode = characterLink.runningWrapMode;
			}
			
			if( characterLink.singleJump != null )
			{
				characterLink.singleJumpName = characterLink.singleJump.name + "_singJump";
				if(characterLink.singleJumpTimeStart == 0 && characterLink.singleJumpTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.singleJump, characterLink.singleJumpName);
				}
				else {
					spriteAnimation.AddClip(characterLink.singleJump, characterLink.singleJumpName, characterLink.singleJumpTimeStart, characterLink.singleJumpTimeEnd);	
				}
				
				if( characterLink.singleJumpWrapMode == WrapMode.Default )
				{
					characterLink.singleJumpWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.singleJumpName].wrapMode = characterLink.singleJumpWrapMode;
			}
			
			if( characterLink.doubleJump != null )
			{
				characterLink.doubleJumpName = characterLink.doubleJump.name + "_doubleJump";
				if(characterLink.doubleJumpTimeStart == 0 && characterLink.doubleJumpTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.doubleJump, characterLink.doubleJumpName);
				}
				else {
					spriteAnimation.AddClip(characterLink.doubleJump, characterLink.doubleJumpName, characterLink.doubleJumpTimeStart, characterLink.doubleJumpTimeEnd);	
				}
				
				if( characterLink.doubleJumpWrapMode == WrapMode.Default )
				{
					characterLink.doubleJumpWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.doubleJumpName].wrapMode = characterLink.doubleJumpWrapMode;
			}
			
			if( characterLink.dieEnemy != null )
			{
				characterLink.dieEnemyName = characterLink.dieEnemy.name + "_dieEnemy";
				if(characterLink.dieEnemyTimeStart == 0 && characterLink.dieEnemyTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.dieEnemy, characterLink.dieEnemyName);
				}
				else {
					spriteAnimation.AddClip(characterLink.dieEnemy, characterLink.dieEnemyName, characterLink.dieEnemyTimeStart, characterLink.dieEnemyTimeEnd);	
				}
				
				if( characterLink.dieEnemyWrapMode == WrapMode.Default )
				{
					characterLink.dieEnemyWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.dieEnemyName].wrapMode = characterLink.dieEnemyWrapMode;
			}
			
			if( characterLink.dieBarrier != null )
			{
				characterLink.dieBarrierName = characterLink.dieBarrier.name + "_dieBarrier";
				if(characterLink.dieBarrierTimeStart == 0 && characterLink.dieBarrierTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.dieBarrier, characterLink.dieBarrierName);
				}
				else {
					spriteAnimation.AddClip(characterLink.dieBarrier, characterLink.dieBarrierName, characterLink.dieBarrierTimeStart, characterLink.dieBarrierTimeEnd);	
				}
				
				if( characterLink.dieBarrierWrapMode == WrapMode.Default )
				{
					characterLink.dieBarrierWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.dieBarrierName].wrapMode = characterLink.dieBarrierWrapMode;
			}
				
			if( characterLink.berserk != null )
			{
				characterLink.berserkName = characterLink.berserk.name + "_berserk";
				if(characterLink.berserkTimeStart == 0 && characterLink.berserkTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.berserk, characterLink.berserkName);
				}
				else {
					spriteAnimation.AddClip(characterLink.berserk, characterLink.berserkName, characterLink.berserkTimeStart, characterLink.berserkTimeEnd);	
				}
				
				if( characterLink.berserkgWrapMode == WrapMode.Default )
				{
					characterLink.berserkgWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.berserkName].wrapMode = characterLink.berserkgWrapMode;
			}
			
			if( characterLink.idle != null )
			{
				characterLink.idleName = characterLink.idle.name + "_idle";
				if(characterLink.idleTimeStart == 0 && characterLink.idleTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.idle, characterLink.idleName);
				}
				else {
					spriteAnimation.AddClip(characterLink.idle, characterLink.idleName, characterLink.idleTimeStart, characterLink.idleTimeEnd);	
				}
				
				if( characterLink.idleWrapMode == WrapMode.Default )
				{
					characterLink.idleWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.idleName].wrapMode = characterLink.idleWrapMode;
			}
			
			if( characterLink.hit != null )
			{
				characterLink.hitName = characterLink.hit.name + "_hit";
				if(characterLink.hitTimeStart == 0 && characterLink.hitTimeEnd == 0) {
					spriteAnimation.AddClip(characterLink.hit, characterLink.hitName);
				}
				else {
					spriteAnimation.AddClip(characterLink.hit, characterLink.hitName, characterLink.hitTimeStart, characterLink.hitTimeEnd);	
				}
				
				if( characterLink.hitWrapMode == WrapMode.Default )
				{
					characterLink.hitWrapMode = WrapMode.Clamp;
				}
				spriteAnimation[characterLink.hitName].wrapMode = characterLink.hitWrapMode;
			}
		}
		ensuredHavingClips = true;
	}
	
	//spriteAnimation의 Animation clip을 초기화하고 나서
	public void EnsurePlayForSkinChanger()
	{
		// Runs once. If nothing is playing, it starts the running clip, or the attacking clip when
		// running was never registered; with neither registered, it only sets the flag.
		if( ensuredPlayingClips )
		{
			return;
		}
		
		if( !spriteAnimation.isPlaying )
		{
			if( characterLink.runningName != String.Empty )
			{
				spriteAnimation.Play(characterLink.runningName);
			}
			else if( characterLink.attackingName != String.Empty )
			{
				spriteAnimation.Play(characterLink.attackingName);
			}
		}
		ensuredPlayingClips = true;
	}
	
	//SkinChanger를 실행하고 난 뒤에는 Sprite Of Frame 리스트를 새로고침해줘야 한다.
	public void EnsureCalculateDataForSkinChanager() // spriteAnimation에 들어있는 클립을 다시 등록할 때 반드시 실행
	{
		// Rebuilds the animation's frame data; this is needed whenever clips in spriteAnimation
		// are registered again.
		spriteAnimation.CalculateData();
	}
	
	/// <summary>
	/// Returns the state for a clip name, looking it up once and reusing the stored state on later
	/// calls.
	/// </summary>
	private SpriteAnimationState GetCachedSpriteAnimationState(String clip) {
		if(stateCache.ContainsKey(clip)) {
			return stateCache[clip];
		}	
		
		var target = spriteAnimation[clip];
		stateCache.Add(clip, target);
		
		return target;
	}
	
	/// <summary>
	/// Crossfades to the named clip over 0.05 seconds and records it as current. Passing
	/// shouldStartFrom0 restarts a clip that is already playing; otherwise, repeating the current
	/// name is ignored.
	/// </summary>
	public void PlayClip(String clip, bool shouldStartFrom0)
	{
		//no play 
		if(!shouldStartFrom0 && clip == currentlyPlayingAniamtion)
		{
			// This is reached before the empty-name check, so an empty name while nothing has
			// played returns here without logging.
			return;
		}
		
		if(clip != null && clip != String.Empty)
		{
			spriteAnimation.CrossFade(clip, 0.05f);
			
			//start from 0
			if(shouldStartFrom0)
				spriteAnimation[clip].time = 0;
			
			// Frame data is recalculated after every switch.
			spriteAnimation.CalculateData();
		
			currentlyPlayingAniamtion = clip;
		}
		else
		{
			Debug.Log("Bad Animation Exe" + clip + transform.parent.name);
		}
	}
	
	/// <summary>
	/// Disables the clip's state through the cache; a null or empty name does nothing.
	/// </summary>
	public void StopClip(string clip)
	{
		if(clip != null && clip != String.Empty)
		{
			var stateOfClip = GetCachedSpriteAnimationState(clip);
			
			stateOfClip.enabled = false;
		}
	}
}
