/*
 * Cycles through a list of sprites, cross-fading each one into the next forever. The previous
 * sprite fades out over durationForFadeout while the current one fades in over duration. Time is
 * measured with realtimeSinceStartup, so Time.timeScale does not affect it. StopRolling halts the
 * cycle after a given delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//キャラを回すコンポーネント
public class CharacterRoller : MonoBehaviour
{
    public List<tk2dSprite> characterList;
    public float durationForFadeout = 0.2f;
    public float duration = 0.5f;

    // Use this for initialization
    void Start()
    {
        StartRolling();
    }

    public void StartRolling()
    {
        StopAllCoroutines();
        StartCoroutine(StartRollingCoroutine());
    }

    public void StopRolling(float after)
    {
        StartCoroutine(StopRollingCoroutine(after));

    }

    private IEnumerator StopRollingCoroutine(float after)
    {
        yield return new WaitForSeconds(after);

        // StopAllCoroutines ends this coroutine along with the rolling loop.
        StopAllCoroutines();
    }

    private IEnumerator StartRollingCoroutine()
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            characterList[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        while (true)
        {
            for (int i = 0; i < characterList.Count; i++)
            {
                float lastRealtime = Time.realtimeSinceStartup;
                float timePassed = 0.0f;

                while (timePassed < duration)
                {
                    timePassed = Time.realtimeSinceStartup - lastRealtime;

                    // For example, with a fade-out of 0.2 and a duration of 0.5, after 0.1 s the
                    // previous sprite is at alpha 0.5 and the current one is at 0.2.
                    characterList[previousNumber(i)].color = Color.Lerp(new Color(1, 1, 1, 1), new Color(1, 1, 1, 0), Mathf.Clamp01(timePassed / durationForFadeout));
                    characterList[i].color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 1), Mathf.Clamp01(timePassed / duration));
                    yield return 1;
                }
                characterList[previousNumber(i)].color = new Color(1, 1, 1, 0);
                characterList[i].color = new Color(1, 1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Wraps index 0 around to the last element, so the first sprite fades in while the last one
    /// fades out.
    /// </summary>
    private int previousNumber(int number)
    {
        if (number > 0)
            return number - 1;
        return characterList.Count - 1;
    }
}
