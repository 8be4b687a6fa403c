/*
 * Holds the tile prefab that TileManager finds under the GameObject named TilePrefab and
 * instantiates for each tile.
 */
using UnityEngine;

public class TilePrefab : MonoBehaviour {
	public Transform tilePrefab;
}
