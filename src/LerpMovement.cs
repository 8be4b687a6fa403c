/*
 * Tweens the transform's position and rotation over set durations, in local or world space
 * depending on isGlobal. A NewDestination call stores the current value as the start, sets the
 * target and resets elapsed time to zero. Update interpolates each frame until elapsed reaches the
 * duration. One final frame then snaps exactly to the target and clears the matching On flag.
 */
using UnityEngine;

/// <summary>
/// Lerp movement.
/// Move the attached objects position
/// to specified position in certain duration
/// </summary>
public class LerpMovement : MonoBehaviour {

	public float positionDuration = 0.3f;
	
	private Vector3 originalPosition;
	private Vector3 destinationPosition;
	public float positionPassed;
	
	
	public float rotationDuration = 0.3f;
	
	private Vector3 originalRotation;
	private Vector3 destinationRotation;
	public float rotationPassed;
	

	public bool isPositionOn;
	public bool isRotationOn;

	public bool isGlobal;
	
	// Use this for initialization
	void Awake () {
		// Elapsed starts equal to the duration, so nothing moves until a NewDestination call
		// resets it to zero.
		positionPassed = positionDuration;
		rotationPassed = rotationDuration;
	}
	
	void Start () {

	}
	
	void Update(){

		// Example: duration 0.3 with 0.15 elapsed gives t = 0.5, halfway. A duration of 0 skips
		// interpolation, and the next frame snaps straight to the target.
		if(positionPassed < positionDuration){

			if(!isGlobal){
				transform.localPosition = Vector3.Lerp(
					originalPosition,
					destinationPosition ,
					positionPassed/positionDuration
				);
			}
			else{
				transform.position = Vector3.Lerp(
					originalPosition,
					destinationPosition ,
					positionPassed/positionDuration
				);

			}
				
			positionPassed += Time.deltaTime;
		}
		else if(isPositionOn){
			if(!isGlobal){
				transform.localPosition = destinationPosition ;
			}
			else{
				transform.position = destinationPosition ;
			}
			isPositionOn = false;
		}


		// Euler angles are interpolated per component, so a turn from 350 to 10 degrees sweeps
		// back through 180 rather than the short way.
		if(rotationPassed < rotationDuration){

			if(!isGlobal){
				transform.localRotation = Quaternion.Euler(
					Vector3.Lerp(
						originalRotation,
						destinationRotation ,
						rotationPassed/rotationDuration
						)
					);
			}
			else{
				transform.rotation = Quaternion.Euler(
					Vector3.Lerp(
						originalRotation,
						destinationRotation ,
						rotationPassed/rotationDuration
						)
					);
			}

			rotationPassed += Time.deltaTime;
		}
		else if(isRotationOn){
			isRotationOn = false;
			if(!isGlobal){
				transform.localRotation = Quaternion.Euler(destinationRotation);
			}
			else{
				transform.rotation = Quaternion.Euler(destinationRotation);

			}
		}

		
	}


	public void NewDestinationPosition(Vector3 destination){
		if(!isGlobal){
			originalPosition = transform.localPosition;
		}
		else{
			originalPosition = transform.position;
		}

		destinationPosition = destination;
		positionPassed = 0;
		isPositionOn = true;
	}

	public void NewDesitinationRotation(Vector3 destination){
		if(!isGlobal){
			originalRotation = transform.localRotation.eulerAngles;
		}
		else{
			originalRotation = transform.rotation.eulerAngles;
		}

		destinationRotation = destination;
		rotationPassed = 0;
		isRotationOn = true;
	}
}
