/*
 * Scrolls a ring of ground tiles to the left and gives each character the heights of the tiles
 * under its edges. Start builds the tiles and measures their spacing. Each unpaused Update moves
 * tile 0 by speed times multiplier times frame time, then places the others at fixed steps from it
 * with wrap-around. It also tracks the rightmost tile and has TileResetter rebuild it whenever
 * that index changes. Speed grows with GameManager meters, dash and berserk timers raise the
 * multiplier, and a first-run tutorial ends once tile and input conditions are met.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileManager : MonoBehaviour {
	public float abyssHeight = -300;
	public bool isOn;
	public TilePrefab tilePrefab;
	public List<GameObject> tileList;
	public float tileMovementSpeed;
	public bool isDashMode;
	public bool isBerserkerMode;
	public float leftEnd;
	/// <summary>
	/// Sprite ids cycle from tileResourceStarts through tileResourceStarts + tileCount - 1; for
	/// example, tile 12 gets 1 + 12 % 10 = 3.
	/// </summary>
	public static int tileResourceStarts = 1;
	public static int tileCount = 10;	
	/// <summary>
	/// Index of the rightmost tile after the last Update. previousLastObjectIndex holds its value
	/// at the last reset, so a difference marks a tile that has just wrapped.
	/// </summary>
	public int lastObjectIndex;
	int previousLastObjectIndex;
	public float tileSize;
	public TileResetter tileResetter;
	float previousPosition;
	public GUIManager guiManager;
	public GameManager gameManager;
	public CharacterManager characterManager;
	/// <summary>
	/// Per-character slots with four entries each, so the character list may hold at most four
	/// characters. min and max are tile indices and the Value arrays hold the matching edge x
	/// positions; PrepareSetPlatformHeight resets all of them every frame.
	/// </summary>
	int[] min = new int[4];
	int[] max = new int[4];
	float[] minValue = new float[]{float.MinValue, float.MinValue, float.MinValue, float.MinValue}; 
	float[] maxValue = new float[]{float.MinValue, float.MinValue, float.MinValue, float.MinValue};
	public ObjectManager objectManager;
	public float tileMovementSpeedTimes = 1.0f;
	/// <summary>
	/// Dash takes priority over berserk. With a base of 1.0 the result is 3.0 in dash (with or
	/// without berserk), 1.4 in berserk alone and 1.0 otherwise. The setter changes only the base.
	/// </summary>
	public float TileMovementSpeedTimes
	{
		get
		{
			if (!isDashMode && !isBerserkerMode)
			{
				return this.tileMovementSpeedTimes;
			}	
			else
			{
				if (this.isDashMode)
				{
					return this.tileMovementSpeedTimes * 3.0f;
				}	
				else
				{
					return this.tileMovementSpeedTimes * 1.4f  ;
				}
			}
			
		}
		set
		{
			this.tileMovementSpeedTimes = value;
		}
	}
	
	public float DashIndependentTileMovementSpeedTimes
	{
		get
		{
			return this.tileMovementSpeedTimes;
		}	
		set
		{
			this.tileMovementSpeedTimes = value;
		}
	}
	
	public TileBehaviour rightmostTile
	{
		get
		{
			return tileList[lastObjectIndex].GetComponent<TileBehaviour>();
		}
	}
	public bool isTutorial = false;
	// Use this for initialization
	void Start () {
		// Each dependency is found by GameObject name, so a missing object makes the GetComponent
		// call throw.
		objectManager = GameObject.Find("ObjectManager").GetComponent<ObjectManager>();
		tileResetter = GameObject.Find("TileResetter").GetComponent<TileResetter>();
		guiManager = GameObject.Find("GUIManager").GetComponent<GUIManager>();
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		tilePrefab = GameObject.Find("TilePrefab").GetComponent<TilePrefab>();
		characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
		if( ShouldTutorialOn() )
		{
			ShowTutorialInformation();
		}
		else
		{
			guiManager.RemoveAllTutorialImages();
		}
		// Filling must come first because tileSize is measured from the new positions. Tiles
		// placed 80 apart give (x0 + 720 - x0) / 9 = 80 for ten tiles; at least two tiles are
		// needed, since one tile gives 0/0.
		TileListFillForInitiation();
		lastObjectIndex = tileList.Count - 1;
		previousLastObjectIndex = lastObjectIndex;
		tileSize = (tileList[lastObjectIndex].transform.position.x - tileList[0].transform.position.x) / (tileList.Count - 1);
		SetTileSpeed();
	}
	
	// Update is called once per frame
	void Update () {
		if(PauseManager.Instance.IsGamePaused)
			return;
		
		if (isOn)
		{
			PrepareSetPlatformHeight();
			for (int i = 0; i < tileList.Count; i++)
			{				
				float amount;
				if (i == 0)
				{
					// Only tile 0 moves by speed. Once it passes leftEnd, it jumps one ring length
					// to the right and becomes the rightmost tile.
					amount = tileList[0].transform.position.x - tileMovementSpeed * this.TileMovementSpeedTimes * Time.smoothDeltaTime;
					if (amount < leftEnd)
					{
						amount = amount + tileList.Count * tileSize;
						lastObjectIndex = 0;
					}
				}
				else
				{
					// Every other tile sits i steps after tile 0, which has already moved this
					// frame, and wraps back one ring length if it lands past the right bound. For
					// example, with ten tiles of 80, leftEnd 0 and tile 0 at 500, tiles 1 to 3
					// stay at 580 to 740. Tile 4 would be at 820 > 800, so it moves to 20, and
					// lastObjectIndex ends as 3.
					amount = tileList[0].transform.position.x + i * tileSize;
					if (amount > leftEnd + tileList.Count * tileSize)
					{
						amount = amount - tileList.Count * tileSize;	
					}
					else if (lastObjectIndex != i)
					{
						lastObjectIndex = i;
					}
				}
				
				tileList[i].transform.position = new Vector3(amount, tileList[i].transform.position.y, tileList[i].transform.position.z);
				tileList[i].GetComponent<TileBehaviour>().ProcessMoveObjects();
				SetPlatformHeight(i);
			}
			
			// Runs after the loop so the tile search has seen every tile.
			ApplyPlatformHeight();
			
				// A changed rightmost index means a tile has just moved to the right end. That
				// tile is rebuilt once, and the index is recorded so later frames do not rebuild
				// it again.
				if (shouldReset())
				{
					ResetRightMostTile();
					previousLastObjectIndex = lastObjectIndex;
			}
			if (!isTutorial)
			{
				if (gameManager.meters < 1000)
				{
					guiManager.ShowSmallQuest(true);
				}
				else
				{
					guiManager.ShowSmallQuest(false);
				}
			}
			SetTileSpeed();
		}
	}
	
	private void SetTileSpeed()
	{
		// Speed grows with the square root of meters in stages: 250 at 0, 550 at 2500, 800 at
		// 10000, about 1449 at 100000, and flat beyond. Each later term stays zero until meters
		// reach its clamp range.
		this.tileMovementSpeed = 250f + 6f*Mathf.Clamp(Mathf.Sqrt(gameManager.meters),
			0f, 50f) + 5f*(Mathf.Sqrt(Mathf.Clamp(gameManager.meters, 2500,
			10000)) - 50f) + 3f*(Mathf.Sqrt(Mathf.Clamp(gameManager.meters,
			10000, 100000)) - 100f);
	}
	
	private bool shouldReset()
	{
		return previousLastObjectIndex != lastObjectIndex;
	}
	
	public void TileListFillForInitiation()
	{
		for (int i = 0 ; i < tileList.Count; i++)
		{
			// The list's existing length decides how many tiles are made. Each entry is replaced
			// by a new prefab instance, shifted i*80 along x and given its cycled sprite id.
			tileList[i] = ((Transform) Instantiate(tilePrefab.tilePrefab)).gameObject;
			tileList[i].gameObject.transform.position = tileList[i].gameObject.transform.position + new Vector3(i*80,0,0);
			tileResetter.AttachDeco(tileList[i].GetComponent<TileBehaviour>(), false, false);
			TileBehaviour tileScript = tileList[i].GetComponent<TileBehaviour>();
			tileScript.indexOfTileImage = tileResourceStarts + (i % tileCount);
			tileList[i].GetComponentInChildren<tk2dSprite>().spriteId = tileScript.indexOfTileImage;
			tileResetter.RotatingNumberIncrement();
		}
		
		tileResetter.AttachPortal(tileList[0].GetComponent<TileBehaviour>());
		tileResetter.AttachDeco(null, false, false);
		tileResetter.AttachDeco(null, false, false);
		tileResetter.AttachDeco(null, false, false);
	}
	
	public float ProcessPlatformHeight(int tileNumber)
	{
		// Top surface of the tile, taking its position as the centre; for example, y -100 with
		// height 200 gives 0.
		return tileList[tileNumber].transform.position.y + tileList[tileNumber].transform.localScale.y / 2;
	}
	
	public float ProcessPlatformYPosition(int tileNumber)
	{
		return tileList[tileNumber].transform.position.y;
	}
	
	
	private void PrepareSetPlatformHeight()
	{
		this.min = new int[4]{0, 0, 0, 0};
		this.max = new int[4]{0, 0, 0, 0};
		this.minValue = new float[]{float.MaxValue, float.MaxValue, float.MaxValue, float.MaxValue}; 
		this.maxValue = new float[]{float.MinValue, float.MinValue, float.MinValue, float.MinValue}; 
	}
	
	private void SetPlatformHeight(int index)
	{
		for(int i=0; i < characterManager.characterList.Count; i++)
		{
			var rightSideX = characterManager.characterList[i].RightSideX;
			// max tracks the tile with the largest left edge still at or left of the character's
			// right side. min tracks the tile with the smallest right edge at or right of the
			// character's left side. If no tile qualifies, the index stays 0.
			if(this.maxValue[i] < this.tileList[index].transform.position.x - this.tileList[index].transform.localScale.x / 2)
			{
				if(this.tileList[index].transform.position.x - this.tileList[index].transform.localScale.x / 2 <= rightSideX)
				{
					this.max[i] = index;
					this.maxValue[i] = this.tileList[index].transform.position.x - this.tileList[index].transform.localScale.x / 2;
				}
			}
			var leftSideX = characterManager.characterList[i].LeftSideX;
			if(this.minValue[i] > this.tileList[index].transform.position.x + this.tileList[index].transform.localScale.x / 2)
			{
				if(this.tileList[index].transform.position.x + this.tileList[index].transform.localScale.x / 2 >= leftSideX)
				{
					this.min[i] = index;
					this.minValue[i] = this.tileList[index].transform.position.x + this.tileList[index].transform.localScale.x / 2;
				}
			}
		}
	}
	
	private void ApplyPlatformHeight()
	{
		for (var i = 0; i < characterManager.characterList.Count; i++)
		{
			characterManager.characterList[i].platformHeightForLeft = ProcessPlatformHeight(min[i]);
			characterManager.characterList[i].platformHeightForRight = ProcessPlatformHeight(max[i]);
			characterManager.characterList[i].platformYForRight = ProcessPlatformYPosition(max[i]);
		}
	}
	
	public void ProcessBerserk(float time)
	{
		this.isBerserkerMode = true;
		// Stopping by name first restarts the timer: berserk for 5 s at t=0, then again for 5 s at
		// t=3, ends at t=8 rather than t=5.
		StopCoroutine("ProcessStopBerseker");
		StartCoroutine("ProcessStopBerseker", time);
	}

	public void ProcessDash(float time)
	{
		this.isDashMode = true;
		StopCoroutine("ProcessStopDash");
		StartCoroutine("ProcessStopDash", time);
	}
	
	IEnumerator ProcessStopBerseker(float time)
	{
		yield return new WaitForSeconds(time);
		this.isBerserkerMode = false;
	}

	IEnumerator ProcessStopDash(float time)
	{
		yield return new WaitForSeconds(time);
		this.isDashMode = false;
	}
	
	void ResetRightMostTile()
	{
		if( ShouldTutorialOff() )
		{
			this.isTutorial = false;
			RemoveTutorialInformation();	
		}
		tileResetter.IsTutorial = this.isTutorial;
    	tileResetter.ResetTile(tileList[lastObjectIndex].GetComponent<TileBehaviour>());
		
	}
	public void SetAllTilesForBerserk()
	{
		// Flattens all tiles to one height: the first character's right-side platform height, or
		// heightList[currentTile] when that platform sits at tileResetter.bottom. In the second
		// case currentTile is set to the last matching heightList entry, and it stays unchanged if
		// no entry matches.
		float height = characterManager.FirstCharacterBehaviour.platformHeightForRight;
		if (characterManager.FirstCharacterBehaviour.platformYForRight == tileResetter.bottom)
		{
			height = tileResetter.heightList[tileResetter.currentTile];
		}
		else
		{
			for(int j = 0; j < tileResetter.heightList.Count; j++)
			{
				if(tileResetter.heightList[j] == height)
				{
					tileResetter.currentTile = j;
				}
			}
		}
		foreach(GameObject tileObject in tileList)
		{
			TileBehaviour tile = tileObject.GetComponent<TileBehaviour>();
			
			tileResetter.SetTileHeight(tile, height);
			tileResetter.SetTileCenterMesh(tile);
			
			var sprite = tile.transform.GetComponentInChildren<tk2dSprite>();
			if(sprite.spriteId != tile.indexOfTileImage)
			{
				sprite.spriteId = tile.indexOfTileImage;
			}
			
			foreach(GameObject attachedObject in tile.attachedObjects)
			{
				var objectBehaviour = attachedObject.GetComponentInChildren<ObjectBehaviour>();
				
				objectManager.SetObjectPositionRotationAndNotAdd(tile, attachedObject, objectBehaviour.offset, objectBehaviour.isLower);
				
			}
		}
	}
	
	// TUTORIAL	
	bool ShouldTutorialOn()
	{
		return gameManager.isFirstSinceThisGameStarted;
	}
	
	void ShowTutorialInformation()
	{
		isTutorial = true;	
		
	}
	
	bool ShouldTutorialOff()
	{
		if(isTutorial)
		{
			ShouldTutorialLeft1OFf();
			ShouldTutorialLeft2OFf();
			ShouldTutorialRight2OFf();
		}

		// The tutorial ends on a tile reset when passedTiles % 3 == 2, the first character has
		// double-jumped and the right joystick has been pressed. While the tutorial runs, the
		// three calls above update the hint images on every check.
		return isTutorial && tileResetter.passedTiles % 3 == 2 && characterManager.FirstCharacterBehaviour.didDoubleJumpAtLeastOnce &&
			guiManager.rightJoystickPressCount > 0;
	}
	
	void ShouldTutorialLeft1OFf()
	{
		if (guiManager.leftJoystickPressCount > 0)
		{
			guiManager.HideTutorialImage(0);
			guiManager.ShowTutorialImage(1);
		}
	}
	
	void ShouldTutorialLeft2OFf()
	{
		// While the first character has not double-jumped and is neither rising nor falling, the
		// first hint comes back and left presses are counted again from 0.
		if ( !characterManager.FirstCharacterBehaviour.didDoubleJumpAtLeastOnce &&
			!characterManager.FirstCharacterBehaviour.IsGoingUp && !characterManager.FirstCharacterBehaviour.IsGoingDown)
		{
			guiManager.ShowTutorialImage( 0);
			guiManager.HideTutorialImage(1);
			guiManager.leftJoystickPressCount = 0;
		}
		
		// After two left presses the second hint is hidden; without a double jump, the first hint
		// and the press count are also reset.
		if (guiManager.leftJoystickPressCount < 2)
			return;
		
		if (characterManager.FirstCharacterBehaviour.didDoubleJumpAtLeastOnce)
		{
			guiManager.HideTutorialImage(1);
		}
		else
		{
			guiManager.ShowTutorialImage( 0);
			guiManager.HideTutorialImage(1);
			guiManager.leftJoystickPressCount = 0;
		}
	}
	
	void ShouldTutorialRight2OFf()
	{
		if (guiManager.rightJoystickPressCount > 0)
		{
			guiManager.HideTutorialImage(2);
		}
	}
	
	void RemoveTutorialInformation()
	{
		guiManager.RemoveAllTutorialImages();
		guiManager.ShowSmallQuest(false);
	    // Clearing the flag makes ShouldTutorialOn return false for this GameManager from then on.
	    gameManager.isFirstSinceThisGameStarted = false;
	}
}
