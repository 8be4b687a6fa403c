/*
 * Slides this object's local y between downY and upY over one second, counting real time while the
 * game is paused so the move still finishes. isUp and isDown are both false during a move and are
 * set at its end, while IsMoving reports a running move.
 */
using UnityEngine;
using System.Collections;

public class MoveUpAndDown : MonoBehaviour {

    public float upY;
    public float downY;

    public bool isUp;
    public bool isDown;

    bool isMoving;
    public bool IsMoving
    {
        get
        {
            return isMoving;
        }
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void MoveUp()
    {
        MoveUp(1);
    }

    public void MoveUp(float time)
    {
        // Stops a move already running and any pending MoveDownAfter, so the newer call wins.
        this.StopAllCoroutines();
        this.StartCoroutine(Move(true,this.transform.localPosition.y, upY,1));
        isMoving = true;
    }

    public void MoveDown()
    {
        MoveDown(1);
    }

    public void MoveDownAfter(float after)
    {
        StartCoroutine(MoveDownAfterCoroutine(after));
    }

    IEnumerator MoveDownAfterCoroutine(float after)
    {
        yield return new WaitForSeconds(after);
        MoveDown();
    }

    public void MoveDown(float time)
    {
        this.StopAllCoroutines();
        this.StartCoroutine(Move(false, this.transform.localPosition.y, downY, 1));
        isMoving = true;
    }

    public IEnumerator Move(bool isUp,float original, float destination, float duration)
    {
        this.isUp = false;
        this.isDown = false;

        float time = 0;


        float lastRealtime=Time.realtimeSinceStartup;

        while(time < duration){

            float delta = Time.realtimeSinceStartup - lastRealtime;
            lastRealtime = Time.realtimeSinceStartup;

            this.transform.localPosition=new Vector3(this.transform.localPosition.x,Mathf.Lerp(original,destination,time / duration),this.transform.localPosition.z);

            // A time scale of zero makes deltaTime zero, so the real time since the last frame is
            // used instead.
            if (Time.timeScale == 0)
            {
                time += delta;
            }
            else
            {
                time += Time.deltaTime;
            }

            yield return 0;
        }
        // The last step's ratio stops short of 1, so the panel is put on its destination.
        this.transform.localPosition=new Vector3(this.transform.localPosition.x,destination,this.transform.localPosition.z);
        isMoving = false;
        this.isUp=isUp;
        this.isDown=!isUp;

    }
}
