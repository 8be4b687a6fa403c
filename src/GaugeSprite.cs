/*
 * Fills a tk2d sprite like a progress bar. It rewrites the mesh UVs, sets the x scale to the fill
 * fraction and slides the sprite between two x positions. Start saves the original UVs and the two
 * distinct coordinates along the fill axis, then applies originalValue. Every other setter goes
 * through SetValue, which stores currentValue; the timed and percent setters read currentValue
 * back.
 */
using UnityEngine;
using System.Collections;

public class GaugeSprite : MonoBehaviour {

    public float xFor1;
    public float xFor0;

    float currentValue;
    public float originalValue;
    /// <summary>
    /// -1 matches no valid percent, so the first SetValueByPercent call always applies.
    /// </summary>
    private int previousPercent = -1;
    Vector2[] uvsOriginal;

    public bool verticalMode;

    /// <summary>
    /// Filled by Start's scan of the UVs; SetValue maps 0 to smallerOriginalValue and 1 to
    /// biggerOriginalValue along the fill axis.
    /// </summary>
    float biggerOriginalValue=float.MinValue;
    float smallerOriginalValue=float.MaxValue;

    Mesh tkSpriteMesh;

	// Use this for initialization
	void Start () {
	    tkSpriteMesh=this.gameObject.GetComponent<tk2dSprite>().mesh;
        uvsOriginal=tkSpriteMesh.uv;
        // The scan keeps the largest coordinate and the last different one, which suits a quad
        // with two distinct values: for x = 0.2, 0.5, 0.2, 0.5 it ends with smaller 0.2 and bigger
        // 0.5.
        for(int i=0;i<tkSpriteMesh.uv.Length;i++)
        {
            if (verticalMode == false)
            {
                if(biggerOriginalValue<tkSpriteMesh.uv[i].x)
                {
                    smallerOriginalValue = biggerOriginalValue;
                    biggerOriginalValue = tkSpriteMesh.uv[i].x;
                }
                else if (biggerOriginalValue != tkSpriteMesh.uv[i].x)
                {
                    smallerOriginalValue = tkSpriteMesh.uv[i].x;
                }
            }
            else
            {
                if(biggerOriginalValue<tkSpriteMesh.uv[i].y)
                {
                    smallerOriginalValue = biggerOriginalValue;
                    biggerOriginalValue = tkSpriteMesh.uv[i].y;
                }
                else if (biggerOriginalValue != tkSpriteMesh.uv[i].y)
                {
                    smallerOriginalValue = tkSpriteMesh.uv[i].y;
                }
            }
        }

        SetValue(originalValue);

	}

    public void SetValueWithDuration(float valueToSet,float duration,bool shouldSimulateEaseOut)
    {
        StartCoroutine(SetValueWithDurationCoroutine(valueToSet,duration,shouldSimulateEaseOut));
    }

    IEnumerator SetValueWithDurationCoroutine(float valueToSet,float duration,bool easeout)
    {
        float passed=0;
        float startValue=this.currentValue;
        while(passed<duration)
        {
            if (easeout == false)
            {
                SetValue(Mathf.Lerp(startValue,valueToSet,passed/ duration));
            }
            else
            {
                // Lerping from the value reached last frame covers a share of the remaining gap
                // each frame, so the bar slows as it nears the target.
                SetValue(Mathf.Lerp(currentValue,valueToSet, passed / duration));
            }
            yield return 1;
            passed += Time.deltaTime;
        }
        // The loop stops before passed reaches duration, so the exact target is set here; a
        // duration of zero or less skips the loop and sets it at once.
        SetValue(valueToSet);
    }

    public void SetValue(float valueToSet)
    {
        valueToSet = Mathf.Clamp(valueToSet, 0, 1f);
        currentValue = valueToSet;

        tkSpriteMesh=this.gameObject.GetComponent<tk2dSprite>().mesh;

        Vector2[] changedUVs=new Vector2[ tkSpriteMesh.uv.Length];

		for(int i=0;i<tkSpriteMesh.uv.Length;i++)
        {
            if (verticalMode == false)
            {
                // Compared against the saved originals because earlier calls already moved the
                // live UVs. Vertices at the far edge move and the rest are pinned to the near
                // edge: with smaller 0.2, bigger 0.5 and value 0.5, the far edge lands on 0.35.
                if (uvsOriginal[i].x != biggerOriginalValue)
                {
                    changedUVs[i] = new Vector2(smallerOriginalValue, tkSpriteMesh.uv[i].y);
                }
                else
                {
                    changedUVs[i] = new Vector2((biggerOriginalValue - smallerOriginalValue) * valueToSet + smallerOriginalValue, tkSpriteMesh.uv[i].y);
                }
            }
            else
            {
                if (uvsOriginal[i].y != biggerOriginalValue)
                {
                    changedUVs[i] = new Vector2(tkSpriteMesh.uv[i].x, smallerOriginalValue);
                }
                else
                {
                    changedUVs[i] = new Vector2(tkSpriteMesh.uv[i].x, (biggerOriginalValue - smallerOriginalValue) * valueToSet + smallerOriginalValue);
                }
            }

        }

        tkSpriteMesh.uv=changedUVs;

        this.gameObject.transform.localScale = new Vector3(valueToSet, this.gameObject.transform.localScale.y, this.gameObject.transform.localScale.z);

        this.gameObject.transform.localPosition = new Vector3(Mathf.Lerp(xFor0,xFor1,valueToSet), this.gameObject.transform.localPosition.y,this.gameObject.transform.localPosition.z);

    }

    /// <summary>
    /// Takes whole percents. Values outside 0 to 100 are ignored, and a percent the gauge already
    /// shows skips the mesh rebuild.
    /// </summary>
    public void SetValueByPercent(int valuePercent)
    {
        if (valuePercent < 0 || valuePercent > 100)
        {
            return;
        }
        // The currentValue check also rebuilds when a direct or timed SetValue moved the gauge
        // away from the stored percent; 50 maps to 0.5.
        if (valuePercent != previousPercent || currentValue != valuePercent / 100f)
        {
            this.SetValue(valuePercent / 100f);
            previousPercent = valuePercent;
        }
    }
}
