/*
 * Reshapes recycled ground tiles handed back by ResetTile: it clears their objects, then builds
 * either level tutorial ground or part of a generated run of land. A run is tracked by
 * passedTiles, chasmDuration and currentDuration. Its first tiles become a low chasm strip,
 * followed by land at a random heightList height with left, center and right edge meshes. Land
 * tiles get a boss or ordinary objects plus decorations through ObjectManager, which reads and
 * updates the barrier and colleague flags. A berserker lead character, or the end of the third
 * boss, stops runs from ending, so the ground stays continuous.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 타일을 재배치하는 스크립트
/// </summary>
public class TileResetter : MonoBehaviour {
	private bool isTutorial = true;

	public int currentTile = 0;
	private TileBehaviour recentTile;
	/// <summary>
	/// The total number of tiles in the current run, including the chasm tiles at its start.
	/// </summary>
	private int currentDuration = 0;
	/// <summary>
	/// Tiles whose passedTiles runs from 0 through this value are chasm tiles, so a value of 1
	/// gives two low tiles.
	/// </summary>
	private int chasmDuration = 0;
	
	/// <summary>
	/// Reset to 0 when a run starts and incremented after each tile is handled.
	/// </summary>
	public int passedTiles = 0;
	
	// 현재 타임 구간에서 장애물이 보여졌는지
	bool isBarrierAlreadyShown = false;
	/// <summary>
	/// Both flags are copied into ObjectManager before objects are attached, read back afterwards,
	/// and cleared when a new run starts.
	/// </summary>
	bool isColleagueAlreadyShown = false;

	public ObjectManager objectManager;
	public CharacterManager characterManager;
	public bool isTutorialSoFar = false;
	public int currentIndex = 0;
	[SerializeField]
	private Mesh leftMesh;
	[SerializeField]
	private Mesh rightMesh;
	[SerializeField]
	private Mesh centerMesh;

	/// <summary>
	/// Land tiles stretch from here up to their run height, and chasm tiles sit at this height.
	/// </summary>
	public float bottom = -160.0f;
	/// <summary>
	/// Tutorial tiles use index 2, so the list needs at least three entries.
	/// </summary>
	public List<float> heightList = new List<float>();

	public int minimumLandSize = 10;
	public int maximumLandSize = 20;

	/// <summary>
	/// Starts at 1, and each boss adds 1, so after the third boss the value is 4 and
	/// IsBossShowingReachedLimitation returns true.
	/// </summary>
	int bossShownTimes = 1;

	// Use this for initialization
	void Start () {
		currentDuration = maximumLandSize;
		objectManager = GameObject.Find ("ObjectManager").GetComponent<ObjectManager>();
		characterManager = GameObject.Find ("CharacterManager").GetComponent<CharacterManager> ();
		rotatingNumber = 0;
	}
	
	/// <summary>
	/// Cycles from 0 to TileManager.tileCount - 1 and picks each tile's image.
	/// </summary>
	int rotatingNumber;
	// reset tile only when it is behind/passed the character.
	/// <summary>
	/// Resets the tile.
	/// </summary>
	/// <param name="tile">Tile.</param>
	public void ResetTile(TileBehaviour tile) {
		objectManager.RemoveObjects (tile);
	
		// While isTutorial is true, tiles become tutorial ground and isTutorialSoFar is set. The
		// first tile after isTutorial clears closes that ground with the right-edge mesh, and
		// ordinary tiles follow.
		if(!isTutorial) {
			if (!isTutorialSoFar) {
				ResetTileForOrdinary(tile);
			} else {
				isTutorialSoFar = false;
				ResetTileForTutorial(tile, true);
			}
		} else {
			isTutorialSoFar = true;
			ResetTileForTutorial(tile, false);
		}
		// passedTiles is counted only after the tile is reset, so ResetTileForOrdinary sees the
		// value from before this tile.
		RotatingNumberIncrement ();

		passedTiles++;
	}

	public void RotatingNumberIncrement () {
		rotatingNumber++;
		
		if (rotatingNumber >= TileManager.tileCount) {
			rotatingNumber = 0;
		}

		currentIndex++;

		if (currentIndex >= ObjectManager.decoCount) {
			currentIndex = 0;
		}
	}

	public void ResetTileForOrdinary (TileBehaviour tile) {
		// The first ordinary tile opens a run with chasmDuration 0, so only that one tile is a
		// chasm.
		if (this.isFirstAfterTutorial) {
			chasmDuration = 0;
			currentDuration = Random.Range (minimumLandSize, maximumLandSize);
			passedTiles = 0;
			isFirstAfterTutorial = false;
			AdjustTileDuration ();
		} else {
			ResetCurrentHeightList ();
		}

		// A chasm tile uses the sprite just before the tile range and sits at bottom, only 5 units
		// high. A berserker lead character, or no lead character at all, produces land instead.
		if (passedTiles <= chasmDuration && characterManager.FirstCharacterBehaviour != null 
			&& !characterManager.FirstCharacterBehaviour.IsBerserker) {
			tile.indexOfTileImage = rotatingNumber + TileManager.tileResourceStarts;
			tile.transform.GetComponentInChildren<tk2dSprite>().spriteId = TileManager.tileResourceStarts - 1;
			tile.transform.position = new Vector3 (
				tile.transform.position.x,
				bottom,
				tile.transform.position.z);
			tile.transform.localScale = new Vector3 (80.0f, 5.0f, 160.0f);
		} else {
			tile.indexOfTileImage = rotatingNumber + TileManager.tileResourceStarts;
			tile.transform.GetComponentInChildren<tk2dSprite>().spriteId = tile.indexOfTileImage;
			SetTileHeight(tile, heightList[currentTile]);

			if (CheckBossAvail ()) {
				AttachBoss (tile);
			} else {
				AttachObject (tile);
			}

			// With chasmDuration 1 and currentDuration 15, the tile at passedTiles 2 is the left
			// edge, the one at 14 the right edge, and 3 to 13 are center tiles.
			if (passedTiles - chasmDuration == 1) {
				AttachDeco(tile, true, false);
				tile.gameObject.GetComponent<MeshFilter>().mesh = leftMesh;
			} else if (currentDuration - passedTiles == 1) {
				AttachDeco(tile, false, true);
				tile.gameObject.GetComponent<MeshFilter>().mesh = rightMesh;
			} else {
				AttachDeco(tile, false, false);
				tile.gameObject.GetComponent<MeshFilter>().mesh = centerMesh;
				wasCenterBlockShown = true;
			}
		}

		// Runs no longer end in these cases, so this tile and the previous one are forced to the
		// center mesh to hide the edges.
		if (IsBossShowingReachedLimitation () || (characterManager.FirstCharacterBehaviour != null 
			&& characterManager.FirstCharacterBehaviour.IsBerserker)) {
			tile.gameObject.GetComponent<MeshFilter>().mesh = centerMesh;

			if(recentTile != null) {
				recentTile.gameObject.GetComponent<MeshFilter>().mesh = centerMesh;
			}
		}

		// When a chasm tile follows center blocks, the previous land tile gets the right-edge
		// mesh, and clearing the flag stops later chasm tiles in the same gap from repeating this.
		if(passedTiles <= chasmDuration && characterManager.FirstCharacterBehaviour != null 
			&& !characterManager.FirstCharacterBehaviour.IsBerserker
			&& wasCenterBlockShown
			&& passedTiles <= chasmDuration) {


			
			if(recentTile != null) {
				recentTile.gameObject.GetComponent<MeshFilter>().mesh = rightMesh;
			}

			wasCenterBlockShown = false;
		}

		recentTile = tile;
	}

	bool wasCenterBlockShown;

	public void SetTileCenterMesh(TileBehaviour tile) {
		tile.gameObject.GetComponent<MeshFilter>().mesh = centerMesh;
	}

	/// <summary>
	/// The tile spans from bottom up to height; with height 0 and bottom -160, its center y is -80
	/// and its y scale is 160.
	/// </summary>
	public void SetTileHeight(TileBehaviour tile, float height) {
		tile.transform.position = new Vector3 (
			tile.transform.position.x,
			(height + bottom) / 2.0f,
			tile.transform.position.z);
		tile.transform.localScale = new Vector3 (80.0f, height - bottom, 160.0f);
	}

	/// <summary>
	/// Tutorial ground is level at heightList[2]; shouldDouble marks the closing tile, which gets
	/// the right-edge mesh and the edge decoration.
	/// </summary>
	public void ResetTileForTutorial (TileBehaviour tile, bool shouldDouble) {
		SetTileHeight(tile, heightList[2]);

		if (shouldDouble) {
			AttachDeco(tile, false, true);
			tile.gameObject.GetComponent<MeshFilter>().mesh = rightMesh;
		} else {
			AttachDeco(tile, false, false);
		}

		tile.indexOfTileImage = rotatingNumber + TileManager.tileResourceStarts;
		tile.transform.GetComponentInChildren<tk2dSprite>().spriteId = tile.indexOfTileImage;
	}

	private void ResetCurrentHeightList() {

		if (characterManager.FirstCharacterBehaviour != null 
			&& characterManager.FirstCharacterBehaviour.IsBerserker) {
			return;
		}

		// A new run starts once passedTiles reaches currentDuration, unless the bosses are used
		// up; with a berserker lead, the method returns earlier and the current run keeps
		// extending.
		if (passedTiles >= currentDuration && !IsBossShowingReachedLimitation()) {
			// we need to reset
			isBarrierAlreadyShown = false;
			isColleagueAlreadyShown = false;

			float recentHeight = heightList[currentTile];

			// pick new currentTile
			currentTile = Random.Range (0, heightList.Count);

			currentDuration = Random.Range (minimumLandSize, maximumLandSize);

			// A higher new height gives chasmDuration 1. An equal or lower one gives 2, or 2 or 3
			// from stage 2 on, because the clamp yields 3 or 4 and Random.Range excludes its int
			// upper bound.
			if (recentHeight < heightList[currentTile]) {
				// make cliff
				chasmDuration = 1;
			} else {
				// make chasm
				chasmDuration = Random.Range (2, Mathf.Clamp(GameManager.Instance.stage + 2, 3, 4));
			}

			AdjustTileDuration();

			// This keeps at least one land tile: with chasmDuration 3 and currentDuration 4, the
			// duration becomes 5, leaving the tile at passedTiles 4 as land.
			if (chasmDuration + 1 >= currentDuration) {
				// exception
				currentDuration = chasmDuration + 2;
			}

			passedTiles = 0;
		}
	}

	private bool CheckBossAvail () {
		if (IsBossShowingReachedLimitation ()) {
			return false;
		}

		// A boss needs progress above 30 + r for the first, above 60 + r for the second and above
		// 90 for the third, with r drawn from 0 to 9 on each check. The boss instance must also be
		// back in its pool.
		if ((GameManager.Instance.ProgressForThisLevel > 30 + Random.Range(0, 10) 
			&& bossShownTimes == 1
			&& objectManager.objectFactory.bossObjectInstance.isInPool) || 
			(GameManager.Instance.ProgressForThisLevel > 60 + Random.Range(0, 10) 
				&& bossShownTimes == 2
				&& objectManager.objectFactory.bossObjectInstance.isInPool) ||
			(GameManager.Instance.ProgressForThisLevel > 90
				&& bossShownTimes == 3
				&& objectManager.objectFactory.bossObjectInstance.isInPool)) {
			// The boss waits until passedTiles is at least chasmDuration + 5, which means four
			// land tiles of the run have already passed.
			if (passedTiles > chasmDuration + 4) {
				return true;
			}
		}

		return false;
	}

	public bool IsBossShowingReachedLimitation () {
		if (bossShownTimes > 3) {
			return true;
		}

		return false;
	}

	private void AttachBoss(TileBehaviour tile) {
		bossShownTimes++;
		AttachObject(tile, true);
	}

	/// <summary>
	/// Attachs the object.
	/// </summary>
	/// <param name="tile">Tile.</param>
	private void AttachObject (TileBehaviour tile) {
		AttachObject (tile, false);
	}

	/// <summary>
	/// Run state is copied into ObjectManager before attaching, and the shown flags are read back
	/// afterwards, so what it places there holds for the rest of the run.
	/// </summary>
	private void AttachObject(TileBehaviour tile, bool attachBoss) {
		objectManager.CurrentTilePassed = passedTiles;
		objectManager.CurrentTileDuration = currentDuration;
		objectManager.CurrentChasmDuration = chasmDuration;
		objectManager.IsBarrierAlreadyShown = isBarrierAlreadyShown;
		objectManager.IsColleagueAlreadyShown = isColleagueAlreadyShown;

		if (attachBoss) {
			objectManager.AttachBoss(tile);
		} else {
			objectManager.AttachObjects (tile);
		}

		isBarrierAlreadyShown = objectManager.IsBarrierAlreadyShown;
		isColleagueAlreadyShown = objectManager.IsColleagueAlreadyShown;
	}

	/// <summary>
	/// The first decoration cycles with currentIndex; edge tiles also get the fixed id just past
	/// that cycle, at z offset 70 instead of 80.
	/// </summary>
	public void AttachDeco (TileBehaviour tile, bool isLeft, bool isRight) {
		// add decorations no matter what
		objectManager.AttachDeco(tile, new Vector3(0, 0, 80), currentIndex + ObjectManager.decoResourceStarts);
		
		if (isLeft || isRight) {
			objectManager.AttachDeco(tile, new Vector3(0, 0, 70), ObjectManager.decoResourceStarts + ObjectManager.decoCount);
		}
	}

	public void AttachPortal(TileBehaviour tile) {
		objectManager.AttachPortal(tile);
	}

	/// <summary>
	/// Pads currentDuration by up to 3 so that currentDuration - chasmDuration + 1 leaves remainder
	/// 3 modulo 4. For example, 12 and 1 give 12, so 3 is added, making 15 with 13 land tiles.
	/// Values already at remainder 3 stay unchanged.
	/// </summary>
	private void AdjustTileDuration() {
		if ((currentDuration - chasmDuration + 1) % 4 == 0) {
			currentDuration += 3;
		} else if ((currentDuration - chasmDuration + 1) % 4 == 1) {
			currentDuration += 2;
		} else if ((currentDuration - chasmDuration + 1) % 4 == 2){
			currentDuration ++;
		}
	}

	private bool isFirstAfterTutorial = true;

	public bool IsTutorial {
		get {
			return isTutorial;
		}
		set {
			// Setting false takes effect after a 1 s delay; setting true takes effect at once.
			if (!value) {
				SetTutorialOffAfter(1.0f);
				
			} else {
				isTutorial = true;
			}
		}
	}

	/// <summary>
	/// Set by the first turn-off request and never cleared afterwards, so later false assignments
	/// start no new coroutine.
	/// </summary>
	bool isTurningOff = false;

	private void SetTutorialOffAfter(float delay) {
		if(isTurningOff) {
			return;
		}

		isTurningOff = true;
		
		StartCoroutine(TutorialOffAfter(delay));
	}

	private IEnumerator TutorialOffAfter(float delay) {
		yield return new WaitForSeconds(delay);

		isTutorial = false;
	}
}
