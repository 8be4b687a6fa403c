/*
 * Plays one banner message at a time; each Show method returns early while the text is active. A
 * banner scales up from a tenth of its size and runs two colour tweens, and the second tween's
 * completion deactivates the text. Start shows the stage name from the StageInfo object, and a
 * mission clear queues a bonus banner through a delayed coroutine. OnFadeUpdate commits the tk2d
 * text on each tween step so the colour change reaches the mesh.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class InformationText : MonoBehaviour {

    public tk2dTextMesh text;

    public Color stageInfoColor;
    public Color missionClearColor;
    public Color bossKillColor;

	// Use this for initialization
	void Start () {
        text.text = GameObject.Find("StageInfo").GetComponent<StageInfo>().stageName;
        // Hidden first, because ShowStageName refuses to run while the text is active.
        text.gameObject.active = false;
        ShowStageName();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        HOTween.Kill(text);
    }

    public void ShowStageName()
    {
        if(text.gameObject.active){
            return;
        }

        text.gameObject.active = true;
        this.transform.position = new Vector3(0, 50, -50f);
        // From stage 6 on, a cycle number counting stages in fives is appended: stage 11 gives (10
        // / 5) + 1 = 3.
        if (GameManager.Instance.stage > 5)
        {
            text.text = text.text + " " + (((GameManager.Instance.stage - 1) / 5) + 1).ToString();
        }

        // Also cancels a bonus banner still waiting in ShowBonusMoneyCoroutine.
        StopAllCoroutines();


        // Shrinking first and then tweening to ten times the shrunk scale brings the banner back
        // to the scale it had on entry.
        this.transform.localScale *= 0.1f;
        HOTween.To(this.transform, 1.0f, new TweenParms().Prop("localScale", this.transform.localScale * 10).Ease(EaseType.EaseOutQuad));
        // Adding 1 raises the alpha; the delayed tween returns to the configured colour, and its
        // completion at three seconds hides the text.
        HOTween.To(text, 2.0f, new TweenParms().Prop("color", stageInfoColor + new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutQuad).OnUpdate(OnFadeUpdate));
        HOTween.To(text, 1.0f, new TweenParms().Prop("color", stageInfoColor).Ease(EaseType.EaseOutQuad).Delay(2f).OnComplete(OnFadeComplete).OnUpdate(OnFadeUpdate));


    }



    public void ShowMissionClear(int bonusMoney)
    {
        if(text.gameObject.active){
            return;
        }


        text.gameObject.active = true;
        this.transform.position = new Vector3(0, 150, -50f);

        text.text = "Mission Clear!";

        this.transform.localScale *= 0.1f;
        HOTween.To(this.transform, 2.0f, new TweenParms().Prop("localScale", this.transform.localScale * 10).Ease(EaseType.EaseOutElastic));

        HOTween.To(text, 1.0f, new TweenParms().Prop("color", missionClearColor + new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutQuad).OnUpdate(OnFadeUpdate));
        HOTween.To(text, 1.0f, new TweenParms().Prop("color", missionClearColor).Ease(EaseType.EaseOutQuad).Delay(1f).OnComplete(OnFadeComplete).OnUpdate(OnFadeUpdate));


        // The bonus waits a little longer than the mission banner's two seconds of tweens, so it
        // shows after the banner has hidden.
        ShowBonusMoney(2.1f,bonusMoney);
    }

    public void ShowBonusMoney(float after,int bonus)
    {
        StartCoroutine(ShowBonusMoneyCoroutine(after, bonus));
    }

    IEnumerator ShowBonusMoneyCoroutine(float after,int bonus)
    {
        yield return new WaitForSeconds(after);
        // If another banner is still showing when the wait ends, the bonus is dropped, not queued.
        if (text.gameObject.active == false)
        {
            text.gameObject.active = true;
            this.transform.position = new Vector3(0, 150, -50f);

            text.text = "Bonus "+ bonus.ToString();

            this.transform.localScale *= 0.1f;
            HOTween.To(this.transform, 2.0f, new TweenParms().Prop("localScale", this.transform.localScale * 10).Ease(EaseType.EaseOutElastic));

            HOTween.To(text, 1.0f, new TweenParms().Prop("color", missionClearColor + new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutQuad).OnUpdate(OnFadeUpdate));
            HOTween.To(text, 1.0f, new TweenParms().Prop("color", missionClearColor).Ease(EaseType.EaseOutQuad).Delay(1f).OnComplete(OnFadeComplete).OnUpdate(OnFadeUpdate));
        }
    }

    public void ShowText(string textContent)
    {
        if(text.gameObject.active){
            return;
        }


        text.gameObject.active = true;
        this.transform.position = new Vector3(0, 150, -50f);

        text.text = textContent;

        this.transform.localScale *= 0.1f;
        HOTween.To(this.transform, 2.0f, new TweenParms().Prop("localScale", this.transform.localScale * 10).Ease(EaseType.EaseOutElastic));

        HOTween.To(text, 1.0f, new TweenParms().Prop("color", bossKillColor + new Color(0, 0, 0, 1)).Ease(EaseType.EaseOutQuad).OnUpdate(OnFadeUpdate));
        HOTween.To(text, 1.0f, new TweenParms().Prop("color", bossKillColor).Ease(EaseType.EaseOutQuad).Delay(1f).OnComplete(OnFadeComplete).OnUpdate(OnFadeUpdate));
        
    }

    void OnFadeComplete()
    {
        text.gameObject.active = false;
    }

    void OnFadeUpdate()
    {
        text.Commit();
    }



}
