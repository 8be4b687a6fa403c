/*
 * Runs a splash screen that fades logo materials and tk2d sprites, then moves to another scene.
 * With fadeBeforeLoad, three coroutines chain: the logo alpha falls from 1 to 0, the screen holds
 * for additionalCardSeeingTime, then the logo alpha rises back to 1 while the sprites fade out and
 * the scene replaces this one. Otherwise the scene loads additively over this one, and
 * toDestroyAfterAsyncLoad is destroyed once loading or the fade ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveToMain : MonoBehaviour {

    public List<GameObject> logo;
    public List<tk2dSprite> tkSpriteList;

    public float fadeInDuration;
    public float additionalCardSeeingTime;
    public float fadeOutDuration;

    public bool destroyUnusedWhenMiddle;

    private bool isShownCompletelyNotYetFadingOut = false;



    public bool isAsyncMode;

    public bool fadeBeforeLoad;

    public string sceneToLoad="Main";

    public GameObject toDestroyAfterAsyncLoad;

	// Use this for initialization
	void Start () {
        if(fadeBeforeLoad){
            StartCoroutine(FadeIn(fadeInDuration));
        }else{
            StartCoroutine(MoveMainAndFade(fadeOutDuration));
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator FadeIn(float duration)
    {
        float passed=0;
        while (passed < duration)
        {
            foreach (GameObject tmp in logo)
            {
                tmp.renderer.material.SetColor("_Color", new Color(0, 0, 0, 1.0f - (passed / duration)));
            }
            // Adds this frame's time and yields the sum; Unity resumes a coroutine that yields a
            // plain value on the next frame.
            yield return passed += Time.deltaTime;
        }

        StartCoroutine(AdditionalShowing(additionalCardSeeingTime));

    }

    IEnumerator AdditionalShowing(float duration)
    {
        if (destroyUnusedWhenMiddle)
        {
            Resources.UnloadUnusedAssets();
        }

        isShownCompletelyNotYetFadingOut = true;
        yield return new WaitForSeconds(duration);

        StartCoroutine(FadeOutAndMoveMain(fadeOutDuration));
    }

    IEnumerator FadeOutAndMoveMain(float duration)
    {
        isShownCompletelyNotYetFadingOut = false;

        float passed = 0;
        while (passed < duration)
        {
            foreach (GameObject tmp in logo)
            {
                tmp.renderer.material.SetColor("_Color", new Color(0, 0, 0, (passed / duration)));
            }
            foreach(tk2dSprite tmp in tkSpriteList)
            {
                tmp.color=new Color(1,1,1,1-(passed/duration));
            }
            yield return passed += Time.deltaTime;
        }
        // The loop ends before the ratio reaches 1, so the final alpha values are set exactly
        // before loading.
        foreach (GameObject tmp in logo)
        {
            tmp.renderer.material.SetColor("_Color", new Color(0, 0, 0, 1));
        }
        foreach (tk2dSprite tmp in tkSpriteList)
        {
            tmp.color = new Color(1,1,1,0);
        }

        Application.LoadLevel(sceneToLoad);

    }

    IEnumerator MoveMainAndFade(float duration)
    {
        if (isAsyncMode)
        {
            AsyncOperation async = Application.LoadLevelAdditiveAsync(sceneToLoad);
            while(!async.isDone)
            {
                foreach(GameObject tmp in logo){
                    // Alpha follows load progress, so the logo fades as loading advances, not over
                    // a fixed time.
                    tmp.renderer.material.SetColor("_Color",new Color(0,0,0,1.0f-async.progress));
                }
                yield return 1;
            }
        }
        else
        {
            Application.LoadLevelAdditive(sceneToLoad);
            float passed = 0;
            while (passed < duration)
            {
                foreach (GameObject tmp in logo)
                {
                    tmp.renderer.material.SetColor("_Color", new Color(0, 0, 0, 1 - (passed / duration)));
                }
                yield return passed += Time.deltaTime;
            }

        }
        Destroy(toDestroyAfterAsyncLoad);
    }

}
