using UnityEngine;

public class PlayBGM : MonoBehaviour {

    public AudioSource bgm;

	// Use this for initialization
	void Start () {
        // Music is started only when the BGM option is on.
        if (OptionManager.Instance.BGM)
        {
            bgm.Play();
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
