/*
 * Builds and pools prefab instances for each ObjectType. Awake instantiates 12 decorations, 12
 * golds, 6 enemies, one boss, two barriers, one companion, one portal and one grave, and parks
 * each far away marked as pooled. GenerateGameObject picks a random pooled instance of the
 * requested type and resurrects it. If none is free, it instantiates a new one, which also joins
 * objectList and is then resurrected. The code treats each ObjectBehaviour's parent transform as
 * the instance root, and objects leave the pool list only in the sense of clearing isInPool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectFactory : MonoBehaviour 
{
    public Transform ColleagueObject;
    public Transform EnemyObject;
    public Transform SecondaryEnemyObject;
    public Transform BossObject;
    public Transform BarrierObject;
    public Transform DecorationObject;
    public Transform PortalObject;
    public Transform GoldObject;
    public Transform GraveObject;

	public BossObjectBehaviour bossObjectInstance;

    public List<ObjectBehaviour> objectList = new List<ObjectBehaviour>();
    /// <summary>
    /// Counts enemies built in Awake; at generation time the counts are 0 to 5, so counts 2 and 5
    /// use the secondary prefab. Enemies created later see 6 or more and use the secondary prefab
    /// only when the count mod 3 is 2, which no longer changes.
    /// </summary>
    private int nonSecondaryCount = 0;

    void Awake() 
    {
        for (int i = 0; i < 12; i++)
        {
            GenerateGameObjectWithOutReuse(ObjectType.decoration);
            GenerateGameObjectWithOutReuse(ObjectType.gold);
        }

        for (int i = 0; i < 6; i++)
        {
            GenerateGameObjectWithOutReuse(ObjectType.enemy);
            nonSecondaryCount++;
        }

        GenerateGameObjectWithOutReuse(ObjectType.boss);
        GenerateGameObjectWithOutReuse(ObjectType.barrier);
        GenerateGameObjectWithOutReuse(ObjectType.barrier);
        GenerateGameObjectWithOutReuse(ObjectType.companion);
        GenerateGameObjectWithOutReuse(ObjectType.portal);
        GenerateGameObjectWithOutReuse(ObjectType.grave);
    }
    
    /// <summary>
    /// Marks the new instance pooled, moves its root to (10000, 10000), and registers it so Reuse
    /// can find it.
    /// </summary>
    private void StartToPool(GameObject tmp)
    {
        ObjectBehaviour objectBehaviour = tmp.GetComponentInChildren<ObjectBehaviour>();
        objectBehaviour.isInPool = true;
        objectBehaviour.transform.parent.position = new Vector3(10000, 10000, 0);
        AddToStack(objectBehaviour);
    }

    /// <summary>
    /// Always instantiates, never reuses, and the result starts pooled, so callers that need a live
    /// object must resurrect it. Unlisted types fall back to the colleague prefab.
    /// </summary>
    public GameObject GenerateGameObjectWithOutReuse(ObjectType type)
    {
        Transform target;
        if (type == ObjectType.companion)
        {
            target = ColleagueObject;
        }
        else if (type == ObjectType.enemy)
        {
            if (nonSecondaryCount % 3 == 2)
            {
                target = SecondaryEnemyObject;
            }
            else
            {
                target = EnemyObject;
            }
        }
        else if (type == ObjectType.boss)
        {
            target = BossObject;
        }
        else if (type == ObjectType.barrier)
        {
            target = BarrierObject;
        }
        else if (type == ObjectType.decoration)
        {
            target = DecorationObject;
        }
        else if (type == ObjectType.portal)
        {
            target = PortalObject;
        }
        else if (type == ObjectType.gold)
        {
            target = GoldObject;
        }
        else if (type == ObjectType.grave)
        {
            target = GraveObject;
        }
        else
        {
            target = ColleagueObject;
        }
		GameObject newTmp = ((Transform)UnityEngine.Object.Instantiate(target)).gameObject;
	   
		if (type == ObjectType.boss)
        {
			// Overwritten whenever another boss is instantiated, so it tracks the newest boss
			// instance.
			bossObjectInstance  = newTmp.GetComponentInChildren<BossObjectBehaviour>();
        }
        StartToPool(newTmp);
        return newTmp;
    }

    /// <summary>
    /// Tries the pool first; a fresh instance is resurrected here because
    /// GenerateGameObjectWithOutReuse leaves it pooled.
    /// </summary>
    public GameObject GenerateGameObject(ObjectType type)
    {	
    	GameObject reused = Reuse(type);
		if (reused != null)
		{
   			return reused;
		}
		
		GameObject newTmp = GenerateGameObjectWithOutReuse(type);
        ObjectBehaviour objectBehaviour = newTmp.GetComponentInChildren<ObjectBehaviour>();
        if (objectBehaviour != null)
        {
        	objectBehaviour.ProcessRessurection();	
        }
	    return newTmp;
    }
    
    public GameObject Reuse(ObjectType objectType)
    {
    	if (objectList == null)
		{
			return null;
		}
        if (objectList.Count > 0)
        {
            // Builds a new filtered list on each call, so the cost grows with the total number of
            // pooled objects.
            List<ObjectBehaviour> reusables = objectList.FindAll(n =>  (n.isInPool && n.objectType == objectType));
            if (reusables.Count == 0)
            {
                return null;
            }
            ObjectBehaviour chosen = reusables[UnityEngine.Random.Range(0, reusables.Count)];
            chosen.ProcessRessurection();
            // Returns the instance root rather than the ObjectBehaviour's own object, matching
            // what Instantiate returned.
            return chosen.transform.parent.gameObject;
        }
        return null;
    }

    public void AddToStack(ObjectBehaviour target)
    {
        objectList.Add(target);
    }
}
