/*
 * Fades the view to black, back from black, to a half-dark veil, or through a white flash, by
 * setting the alpha of the "_Color" on this object's renderer. Each fade is a timer: a passed
 * value below its duration means it is running, and duration + 1 means it is idle, so Update only
 * advances active timers. Starting a fade parks the other timer and stops the white-flash
 * coroutine.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 화면을 까맣게 fade in out 시키거나 하얗게 fade in out 시키는 class
/// 
/// in game의 모든 fade가 한 카메라만으로 처리됨.
/// </summary>
public class CameraFade : MonoBehaviour {
	public Vector3 destinationPostion;
	public bool shouldMoveToDestinationOnStart;

	public float fadeOutDuration = 1.0f;
	float fadeOutPassed = 1.0f;
	public float fadeInDuration = 1.0f;
	float fadeInPassed = 1.0f;

	void Start () {
		if (shouldMoveToDestinationOnStart) {
			transform.localPosition = destinationPostion;
		}

		fadeOutPassed = fadeOutDuration + 1.0f;
		fadeInPassed = fadeInDuration + 1.0f;

		// Every scene opens by fading in from black.
		StartFadeIn ();
	}

	void Update() {
		ProcessFadeOut ();
		ProcessFadeIn ();
	}

	public void StartFadeOut() {
		StopAllCoroutines ();
		fadeOutPassed = 0.0f;
		fadeInPassed = fadeInDuration + 1.0f;
	}

	public void StartFadeIn() {
		StopAllCoroutines ();
		fadeOutPassed = fadeOutDuration + 1.0f;
		fadeInPassed = 0.0f;
	}

	public void SemiFade(bool show) {
		fadeOutPassed = fadeOutDuration + 1.0f;
		fadeInPassed = fadeInDuration + 1.0f;

		if (show) {
			renderer.material.SetColor ("_Color", new Color(0.0f, 0.0f, 0.0f, 0.5f));
			renderer.enabled = true;
		} else {
			renderer.material.SetColor ("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
			renderer.enabled = false;
		}
	}

	private void ProcessFadeOut () {
		if (fadeOutPassed < fadeOutDuration) {
			fadeOutPassed += Time.deltaTime; 

			// Alpha is passed / duration, so 0.5 s into a 1 s fade gives 0.5; the overlay stays
			// hidden for the first 0.1 s.
			if (fadeOutPassed < 0.1f) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
				renderer.material.SetColor ("_Color", new Color(0.0f, 0.0f, 0.0f, fadeOutPassed / fadeOutDuration));
			}
		}
	}

	private void ProcessFadeIn() {
		if (fadeInPassed < fadeInDuration) {
			fadeInPassed += Time.deltaTime; 

			// The renderer switches off once less than 0.1 s remains, so the scene ends fully
			// visible.
			if (fadeInDuration - fadeInPassed < 0.1f) {
				renderer.enabled = false;
			} else {
				renderer.enabled = true;
				renderer.material.SetColor ("_Color", new Color(0.0f, 0.0f, 0.0f, 1.0f - fadeInPassed / fadeInDuration));
			}
			
		}
	}

	public void StartWhiteCard() {
		// The flash is refused while either fade is running.
		if (fadeInPassed < fadeInDuration) {
			return;
		}

		if (fadeOutPassed < fadeOutDuration) {
			return;
		}

		renderer.enabled = true;

		StopAllCoroutines ();
		StartCoroutine (StopWhiteCard (3.0f));
	}

	public IEnumerator StopWhiteCard(float duration) {

		// Real time is used, so the 3 s flash keeps its length even when Time.timeScale is slowed
		// or zero. Alpha follows (1 - t / d)^5: at 1.5 s of 3 s it is already 0.5^5 ≈ 0.03.
		float lastRealtime = Time.realtimeSinceStartup;
		float timePassed = 0.0f;

		while (timePassed < duration) {
			timePassed = Time.realtimeSinceStartup - lastRealtime;

			renderer.material.SetColor ("_Color", new Color(
				1.0f,
				1.0f,
				1.0f,Mathf.Pow(1.0f - timePassed / duration, 5.0f)));

			yield return true;
		}

		renderer.enabled = false;
		renderer.material.SetColor ("_Color", new Color(1.0f, 1.0f, 1.0f, 0.0f));
	}

}
