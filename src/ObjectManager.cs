/*
 * Decides what spawns on each tile as the level scrolls, and positions it. AttachObjects runs per
 * tile: it first tries the one-time portal, grave and first diamond, then counts tiles since the
 * last non-decoration spawn. Once a randomized cooldown has passed (shorter with a doubleMonster
 * perk), or when a boss is requested, it spawns a boss, companion, barrier or enemy. Update
 * recomputes the cooldown and the companion chance from meters travelled. Placed objects sit above
 * their tile, tilted 30 degrees, and are listed in the tile's attachedObjects so RemoveObjects can
 * return them to the ObjectFactory pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    public ObjectFactory objectFactory;

    private TileManager tileManager;

    private int currentTileDuration;
	
	private int currentTilePassed;
	
	public int CurrentTileDuration
	{
    	get 
		{ 
			return currentTileDuration; 
		}
    	set 
		{ 
			currentTileDuration = value;
		}
	}
	
	public int CurrentTilePassed
	{
    	get 
		{ 
			return currentTilePassed; 
		}
    	set 
		{ 
			currentTilePassed = value;
		}
	}
	
	private int currentChasmDuration;
	
	public int CurrentChasmDuration
	{
    	get 
		{ 
			return currentChasmDuration; 
		}
    	set 
		{ 
			currentChasmDuration = value;
		}
	}
	
	
	private bool isBarrierAlreadyShown = false;
	
	public bool IsBarrierAlreadyShown
	{
    	get 
		{ 
			return isBarrierAlreadyShown; 
		}
    	set 
		{ 
			isBarrierAlreadyShown = value;
		}
	}
	
	private bool isColleagueAlreadyShown = false;
	
	public bool IsColleagueAlreadyShown
	{
    	get 
		{ 
			return isColleagueAlreadyShown; 
		}
    	set 
		{ 
			isColleagueAlreadyShown = value;
		}
	}

    private int currentBossAttacked = 0;

    public int CurrentBossAttacked
    {
        get
        {
            return currentBossAttacked;
        }
        set
        {
            currentBossAttacked = value;
        }
    }

	public bool isFirstPortalShown = false;
	
	public bool isLastPortalShown = false;
	
	public bool shouldShowPortal = false;

	public bool isGraveShown = false;

	public bool isFirstDiamondShown = false;
		
	public float coolTimeOfNonDecoObject = 10f;
	
	public float possibilityOfCompanion = 0.2f;
	
	public static int decoResourceStarts = 1;
	
	public static int decoCount = 10;
	
	/// <summary>
	/// Counts AttachObjects calls (tiles), not seconds, since the last non-decoration spawn.
	/// </summary>
	private float passedTimeOfNonDecoObject = 0;
	
	void Start () 
	{
		objectFactory = GameObject.Find("ObjectFactory").GetComponent<ObjectFactory>();
		tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
	}
	
	void Update()
	{
		// Re-finds the managers when Update runs before Start has assigned them.
		if (objectFactory == null)
		{
			objectFactory = GameObject.Find("ObjectFactory").GetComponent<ObjectFactory>();
			tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
		}
		// Cooldown = 10 - clamp(sqrt(meters) / 8, 0, 9): 400 meters gives 10 - 2.5 = 7.5, and 5184
		// meters or more gives the floor of 1.
		coolTimeOfNonDecoObject = 10 - Mathf.Clamp(Mathf.Sqrt(GameManager.Instance.meters) / 8, 0, 9);
    	// Chance = clamp(100 - 2 * sqrt(meters), 0, 100) / 1000: 0 meters gives 0.1, 400 meters
    	// gives 0.06, and 2500 meters or more gives 0.
    	possibilityOfCompanion = Mathf.Clamp(100 - 2 * Mathf.Sqrt(GameManager.Instance.meters), 0, 100) / 1000;
	}
	
	public void AttachBoss(TileBehaviour tile)
	{
		AttachObjects(tile, true);
	}

	public void AttachObjects(TileBehaviour tile)
	{
		AttachObjects(tile, false);
	}	
	
	/// <summary>
	/// The first call places a pooled portal and then overrides its position with local (-200, 100,
	/// 0). A later call, once shouldShowPortal is set, places a fresh portal shifted right and 100
	/// up, then kills every live enemy and boss.
	/// </summary>
	public void AttachPortal(TileBehaviour tile)
	{
		GameObject tmpPortalShown = null;
		
		if (!isFirstPortalShown)
		{
			tmpPortalShown = objectFactory.GenerateGameObject(ObjectType.portal);
			
			isFirstPortalShown = true;
		    if (tmpPortalShown != null)
	        {           
			    SetObjectPositionRotation(tile, tmpPortalShown, new Vector3(0, 0, 0));	
   			    tmpPortalShown.transform.localPosition = new Vector3(-200, 100, 0);
	        }
		} 
		else if (!isLastPortalShown && shouldShowPortal)
		{
			tmpPortalShown = objectFactory.GenerateGameObjectWithOutReuse(ObjectType.portal);
		
			isLastPortalShown = true;
			
			if (tmpPortalShown != null)
	        {
			    SetObjectPositionRotation(tile, tmpPortalShown, new Vector3(0, 0, 0));
				
				// Taken off the tile's list so that RemoveObjects does not pool this portal when
				// its tile leaves.
				tile.attachedObjects.Remove(tmpPortalShown);
				
   			    tmpPortalShown.transform.localPosition = new Vector3(200, tmpPortalShown.transform.localPosition.y + 100, 0);
	        }
			
			GameManager.Instance.objectManager.KillAllEnemies();
		}
	}

	public void AttachGrave(TileBehaviour tile)
	{
		GameObject tmpGrave = null;
		
		// Needs a recorded best distance. The grave appears once, on the best stage, when within
		// 35 meters of the best: for example, best 500 and meters 466 gives 501 > 500.
		if (StatManager.Instance.bestDistance == 0)
		{
			return;
		}
		
		if (!isGraveShown)
		{
			if (GameManager.Instance.meters + 35 > StatManager.Instance.bestDistance)
			{
				if (GameManager.Instance.stage == StatManager.Instance.BestStage)
				{
			    	tmpGrave = objectFactory.GenerateGameObject(ObjectType.grave);        
			
			    	isGraveShown = true;
		        	if (tmpGrave != null)
	        		{           
			    		SetObjectPositionRotation(tile, tmpGrave, new Vector3(0, 0, 0));	
	        		}
				}
			}
		}
	}

	public void AttachFirstDiamond(TileBehaviour tile)
	{
		GameObject tmpDiamondShown = null;
		if (!isFirstDiamondShown)
		{
			// The first diamond is a companion-type object, placed once and only on stages below
			// 6.
			if (GameManager.Instance.stage < 6)
			{
				tmpDiamondShown = objectFactory.GenerateGameObject(ObjectType.companion);    
				
				isFirstDiamondShown = true;
		        if (tmpDiamondShown != null)
	        	{           
			    	SetObjectPositionRotation(tile, tmpDiamondShown, new Vector3(0, 0, 0));
	        	}
			}
		}
	}
	
	public void AttachBonusGolds(EnemyObjectBehaviour enemy, bool isRanged, bool isRefrainBack, int goldAmout)
	{
		// Each bonus gold is attached to the enemy's tile, launched from the enemy without the
		// refrain-back option, nudged right by a tenth of the tile speed, and flagged as a bonus.
		for (var i = 0; i < goldAmout; i++)
		{
       	    var generated = objectFactory.GenerateGameObject(ObjectType.gold);
			var gold = generated.GetComponentInChildren<GoldObjectBehaviour>();
   	        if (generated != null && enemy.attachedTile != null)
			{
            	SetObjectPositionRotation(enemy.attachedTile, generated, new Vector3(0,0,0));
        	}
       
	        if (gold != null)
       	    {
				gold.SetByEnemyPositionAndKnockback(enemy, isRanged, false);
			
				gold.transform.localPosition += new Vector3(tileManager.tileMovementSpeed / 10, 0, 0);
			
				gold.isBonus = true;
	        }
		}
	}
	
	public void AttachGolds(EnemyObjectBehaviour enemy, bool isForRanged, bool isRefrainBack)
	{
		AttachGolds(enemy, isForRanged, isRefrainBack, enemy.valueToKill);
	}
	
	public void AttachGolds(EnemyObjectBehaviour enemy, bool isRanged, bool isRefrainBack, int goldAmout)
	{
	    // Extra gold: more than 10 combos adds 1, more than 25 adds 2, more than 100 adds 3, and a
	    // full party adds 1 more. For example, 30 combos, a full party and a base of 2 gives 5
	    // golds.
	    var add = 0;
		if (GameManager.Instance.Combos > 10)
		{
			add = 1;
		}
		if (GameManager.Instance.Combos > 25)
		{
			add = 2;
		}

        if (GameManager.Instance.Combos > 100)
        {
            add = 3;
        }

		if (GameManager.Instance.characterManager.IsFullParty)
		{
			add++;
		}
		
		for (var i = 0; i < goldAmout + add; i++)
		{
       	    var generated = objectFactory.GenerateGameObject(ObjectType.gold);
			var gold = generated.GetComponentInChildren<GoldObjectBehaviour>();
   	        if (generated != null && enemy.attachedTile != null)
			{
            	SetObjectPositionRotation(enemy.attachedTile, generated, new Vector3(0,0,0));
        	}
       
	        if (gold != null)
       	    {
				gold.SetByEnemyPositionAndKnockback(enemy, isRanged, isRefrainBack);
		
				gold.isBonus = false;
	        }
		}
	}
	
	public void AttachCompanionDiamond(EnemyObjectBehaviour enemy)
	{
        var generated = objectFactory.GenerateGameObject(ObjectType.companion);    
		ColleagueObjectBehviour companion = generated.GetComponentInChildren<ColleagueObjectBehviour>();
        if (generated != null)
        {
            // The companion is attached to the rightmost tile for bookkeeping, and then only its x
            // is moved to the enemy's x.
            SetObjectPositionRotation(tileManager.rightmostTile, generated, new Vector3(0, 0, 0));
        }
       
		companion.transform.position = new Vector3(enemy.transform.position.x, companion.transform.position.y, companion.transform.position.z);
	}

	public void AttachObjects(TileBehaviour tile, bool attachBoss)
    {
		GameObject tmp = null;
		AttachPortal(tile);
		
		AttachGrave(tile);
		
		AttachFirstDiamond(tile);
		
		passedTimeOfNonDecoObject++;
		
		// Burst rule: more than clamp(cooldown - 4, 1, 5) + 0..2 tiles; normal rule: more than
		// cooldown + 0..3 tiles. With cooldown 10, a normal spawn needs 11 to 14 tiles and a burst
		// spawn needs 6 to 8. A boss request ignores both rules.
		if ((
			ShouldBurstMonsters()  && (passedTimeOfNonDecoObject 
			> Mathf.Clamp((coolTimeOfNonDecoObject - 4) ,1, 5) + UnityEngine.Random.Range(0, 3))
			) || (passedTimeOfNonDecoObject > coolTimeOfNonDecoObject + UnityEngine.Random.Range(0, 4))
			|| attachBoss)
		{
			passedTimeOfNonDecoObject = 0;
			ObjectBehaviour objectBehaviour;
			if (attachBoss)
            {
				tmp = objectFactory.GenerateGameObject(ObjectType.boss);    
				objectBehaviour = tmp.GetComponentInChildren<ObjectBehaviour>();
				objectBehaviour.attachedTile = tile;
            }
            else
            {
				float randomPossibility = UnityEngine.Random.value;
				// Companion first, once, only after the first diamond; then one barrier, needing
				// 11 to 14 tiles past currentChasmDuration and more than 4 tiles left; otherwise
				// an enemy.
				if (randomPossibility < possibilityOfCompanion && !isColleagueAlreadyShown && isFirstDiamondShown == true)
				{
					tmp = objectFactory.GenerateGameObject(ObjectType.companion);
					isColleagueAlreadyShown = true;
				}
				else if (!isBarrierAlreadyShown &&
					tileManager.characterManager.FirstCharacterBehaviour != null &&
					currentTilePassed - currentChasmDuration > 10 + UnityEngine.Random.Range(0, 4) && 
				 	currentTileDuration - currentTilePassed > 4)
            	{
					tmp = objectFactory.GenerateGameObject(ObjectType.barrier);    
					isBarrierAlreadyShown = true;
				}
				else
				{
					tmp = objectFactory.GenerateGameObject(ObjectType.enemy);
				}
				
			    objectBehaviour = tmp.GetComponentInChildren<ObjectBehaviour>();
				objectBehaviour.attachedTile = tile;
				objectBehaviour.ShouldRefrainGoLeft = false;
				objectBehaviour.ShouldRefrainGoRight = false;
				
				// Objects spawned within 4 tiles after currentChasmDuration must not walk left,
				// and those within 4 tiles of currentTileDuration must not walk right.
				if (currentTilePassed - currentChasmDuration < 4)
				{
					objectBehaviour.ShouldRefrainGoLeft = true;
				}
				
				if (currentTileDuration - currentTilePassed < 4)
				{
					objectBehaviour.ShouldRefrainGoRight = true;
				}
            }
		}
		
		
        if (tmp != null)
        {
            SetObjectPositionRotation(tile, tmp, new Vector3(0, 0, 0));
        }
       

    }

    /// <summary>
    /// Decorations use the lower placement and take index as their sprite id; with a null tile the
    /// decoration is neither placed nor attached.
    /// </summary>
    public void AttachDeco(TileBehaviour tile, Vector3 offset, int index)
    {
        if (objectFactory == null)
        {
            objectFactory = GameObject.Find("ObjectFactory").GetComponent<ObjectFactory>();
        }
        GameObject tmp = objectFactory.GenerateGameObject(ObjectType.decoration);
        if (tile != null)
        {
            SetObjectPositionRotation(tile, tmp, offset, true);
        }               
        tmp.GetComponentInChildren<tk2dSprite>().spriteId = index;
    }

    private void SetObjectPositionRotation(TileBehaviour tile, GameObject tmp, Vector3 offset)
    {
        SetObjectPositionRotation(tile, tmp, offset, false);
    }

    /// <summary>
    /// Besides positioning, this records the object on the tile and stores the offset and tile on
    /// the object, which RemoveObjects depends on.
    /// </summary>
    private void SetObjectPositionRotation(TileBehaviour tile, GameObject tmp, Vector3 offset, bool isLower)
    {
        var attached = tmp.GetComponentInChildren<ObjectBehaviour>();
        SetObjectPositionRotationAndNotAdd(tile, tmp, offset, isLower);
        tile.attachedObjects.Add(tmp);
        attached.offset = offset;
        attached.attachedTo = tile.gameObject;
    }
    
	public void SetObjectPositionRotationAndNotAdd(TileBehaviour tile, GameObject tmp, Vector3 offset, bool isLower)
	{
		var attached = tmp.GetComponentInChildren<ObjectBehaviour>();
		attached.isLower = isLower;
		if (!isLower)
		{
        	// Normal objects float 2/3 of their dimension above the tile top. For example, tile y
        	// 0 with scale 100 and dimension 64 gives 50 + 42.67 = 92.67 plus offset.y.
        	tmp.transform.position = new Vector3(
            		tile.transform.position.x + offset.x,
        		    tile.transform.position.y + tile.transform.localScale.y / 2 + attached.dimension * 2 / 3 + offset.y,
        	    	tile.transform.position.z + offset.z
            	);
		}
		else
		{
			// Lower objects sit directly on the tile top, centre y plus half the y scale, plus
			// offset.y.
			tmp.transform.position = new Vector3(
            		tile.transform.position.x + offset.x,
        		    tile.transform.position.y + tile.transform.localScale.y / 2 + + offset.y,
        	    	tile.transform.position.z + offset.z
            	);
		}
        tmp.transform.rotation = Quaternion.Euler(new Vector3(30, 0, 0));

	}
	
	public bool ShouldKillCurrentBoss()
	{
		// Becomes true on the third recorded boss attack.
		if (currentBossAttacked > 2)
		{
			return true;
		}
		return false;
	}
	
	public bool CheckBarrierOkay()
	{	
		// Both ends need a 4-tile margin: with duration 20, passed values 5 to 15 qualify.
		if (4 < CurrentTilePassed 
		    && currentTilePassed + 4 < CurrentTileDuration)
		{
			return true;
		}
		return false;
	}
	
	public void KillAllEnemies()
	{
		// The matches are copied first because a collision that spawns objects through the factory
		// appends to objectList, which would break an enumeration still running over it.
		var mayBeKilled = new List<ObjectBehaviour>();
		var enemies = this.objectFactory.objectList.Where(n => !n.isDying && !n.isInPool && (n.objectType == ObjectType.enemy || n.objectType == ObjectType.boss));
		foreach (var enemy in enemies)
		{
			mayBeKilled.Add(enemy);	
  		}
		foreach (var enemy in mayBeKilled)
		{
			enemy.RegardCollideWithBerserker();
		}
	}
	
	/// <summary>
	/// True only when the first character exists, has a perk, and that perk has doubleMonster set.
	/// </summary>
	protected bool ShouldBurstMonsters()
	{
		var characterManager = tileManager.characterManager;
		if (characterManager.FirstCharacterBehaviour != null 
		    && characterManager.FirstCharacterBehaviour.perk != null)
		{
		    if (characterManager.FirstCharacterBehaviour.perk.doubleMonster)
			{
		    	return true;
			}
			return false;
		}
		return false;	
	}

    
	public void RemoveObjects(TileBehaviour tile)
	{
        // Each object is pooled individually, then the list is cleared so the tile holds no stale
        // references.
        foreach (GameObject tmpRemove in tile.attachedObjects)
        {
            RemoveObject(tmpRemove);
        }
        tile.attachedObjects.Clear();
	}

    public void RemoveObject(GameObject objectToRemove)
    {    
        var removed = objectToRemove.GetComponentInChildren<ObjectBehaviour>();
		removed.ProcessToPool();
		// The root is moved to y 100000, StopKnockBack returns the behaviour to originalPosition,
		// and then its local position is zeroed for the next reuse.
		objectToRemove.transform.position = new Vector3(0, 100000, 0);
		removed.attachedTo = null;
		removed.StopKnockBack();
		removed.transform.localPosition = new Vector3(0, 0, 0);
    }
	
	public void RemoveAfter(GameObject target, float time)
	{
		StartCoroutine(RemoveAfterCoroutine(target, time));
	}
	
	/// <summary>
	/// The object is pooled after time seconds, whatever its state at that moment.
	/// </summary>
	private IEnumerator RemoveAfterCoroutine(GameObject target, float time)
	{
		yield return new WaitForSeconds(time);
		RemoveObject(target);
	}
}
