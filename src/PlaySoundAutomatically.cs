using UnityEngine;

public class PlaySoundAutomatically : MonoBehaviour {
		// Use this for initialization
		void Start () {
			// Plays the attached sound once at start, only when effect sounds are on.
			if(OptionManager.Instance.EffectSound)
				audio.Play();
		}

		// Update is called once per frame
		void Update () {

		}
}
