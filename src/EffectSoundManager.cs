/*
 * Plays sound effects by index so that repeated requests for one sound queue instead of
 * overlapping. soundSource, soundTime and soundDuration are parallel lists; soundTime is each
 * sound's pending delay, which Play extends and Update counts down to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectSoundManager : MonoBehaviour {

	public List<AudioSource> soundSource;
	public List<float> soundTime;
	public List<float> soundDuration;

	void Awake() {
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < soundSource.Count; i++) {
			if (soundTime[i] > 0) {
				soundTime[i] -= Time.deltaTime;
			} else {
				soundTime[i] = 0f;
			}
		}
	}

	public void Play(int index) {
		if (!OptionManager.Instance.EffectSound) return;
		// Two calls in one frame with a duration of 0.5 start at 0 and 0.5 seconds.
		StartCoroutine(PlayAfter(index, soundTime[index]));
		soundTime[index] += soundDuration[index];
	}
	public void Play(SoundEffectType soundEffectType) {
		Play((int)soundEffectType);
	}

	IEnumerator PlayAfter (int index, float time) {
    	yield return new WaitForSeconds(time);
    	soundSource[index].Stop();
    	soundSource[index].Play();
	}
}
