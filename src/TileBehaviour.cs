/*
 * Holds the objects placed on one tile and the sprite id the tile shows. After TileManager moves a
 * tile, ProcessMoveObjects sets each attached object's x to the tile's x and keeps that object's
 * own y and z.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileBehaviour : MonoBehaviour {
	
	public List<GameObject> attachedObjects = new List<GameObject>();
	public int indexOfTileImage;
	// Use this for initialization
	void Start () {
		
	}
	
	public void ProcessMoveObjects()
	{
		for (int i = 0; i < attachedObjects.Count; i++)
		{
			attachedObjects[i].transform.position = new Vector3(transform.position.x, attachedObjects[i].transform.position.y, attachedObjects[i].transform.position.z);
		}
	}
	
	public void ResetTileSprite()
	{
	}
	
}
