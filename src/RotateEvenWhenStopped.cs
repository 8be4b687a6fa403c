/*
 * Spins this object one full clockwise turn about z every duration seconds, forever, timing with
 * real time so it keeps turning while the time scale is zero.
 */
using UnityEngine;
using System.Collections;

public class RotateEvenWhenStopped : MonoBehaviour {

    public float duration = 1f;

	void Start () {
        StartCoroutine(RotatingCoroutine());
	}
	
    IEnumerator RotatingCoroutine()
    {
        while (true)
        {
            float lastRealtime = Time.realtimeSinceStartup;
            float timePassed = 0;
            // Resets to zero each turn; Vector3.Lerp clamps the last frame's overshoot to -360.
            this.transform.localRotation=Quaternion.Euler(new Vector3(0,0,0));
            while (timePassed < duration)
            {
                timePassed = Time.realtimeSinceStartup- lastRealtime;
                this.transform.localRotation = Quaternion.Euler(Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, 0, -360),timePassed/duration));
                yield return 1;
            }

        }
    }

}
