/*
 * Holds a read-only gravity constant and a lowest platform y value.
 */
using UnityEngine;

public class PhysicsManager : MonoBehaviour{

	private float _rightHeight;
	private float _leftHeight;
	private float gravityConstant = -14.700001f;

	public float minimumPlatformYPosition = -60;

	public float GravityContant {
		get {
			return gravityConstant;
		}
	}
}
