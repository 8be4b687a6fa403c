/*
 * Shows one face portrait at a time in a big or a small tk2d sprite slot. The other slot is hidden
 * at once, or after a one-second HOTween fade to transparent whose completion deactivates it. The
 * face picks its sprite name through two parallel lists, faceKeys and path.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class HUDImage : MonoBehaviour {

    public List<FaceOfQuest> faceKeys;
    public List<string> path;

    public tk2dSprite bigFace;
    public tk2dSprite smallFace;

    void OnDestroy()
    {
        // Stops fades still aimed at the sprites so none runs on after this object is gone.
        HOTween.Kill(bigFace);
        HOTween.Kill(smallFace);
    }

    public void ShowSprite(FaceOfQuest face,bool isSmall,bool shouldFadePreviousImmediately)
    {
        if (isSmall)
        {
            if (shouldFadePreviousImmediately)
            {
                OnFinishBig();
            }
            else
            {
                HOTween.To(bigFace,1.0f,new TweenParms().Prop("color",new Color(1,1,1,0)).OnComplete(OnFinishBig));
            }
            // A fade still running on this face from an earlier call would hide it again.
            HOTween.Kill(smallFace);
            smallFace.color=new Color(1,1,1,1);
            smallFace.gameObject.active = true;
            // A face missing from faceKeys gives index -1, and path[-1] throws
            // ArgumentOutOfRangeException.
            smallFace.spriteId = smallFace.GetSpriteIdByName(path[faceKeys.FindIndex(n => n == face)]);
        }
        else
        {
            if (shouldFadePreviousImmediately)
            {
                OnFinishSmall();
            }
            else
            {
                HOTween.To(smallFace,1.0f,new TweenParms().Prop("color",new Color(1,1,1,0)).OnComplete(OnFinishSmall));
            }
            HOTween.Kill(bigFace);
            bigFace.color = new Color(1, 1, 1, 1);
            bigFace.gameObject.active = true;
            bigFace.spriteId = smallFace.GetSpriteIdByName(path[faceKeys.FindIndex(n => n == face)]);
        }
    }

    void OnFinishSmall()
    {
        smallFace.gameObject.active = false;
    }

    void OnFinishBig()
    {
        bigFace.gameObject.active = false;
    }

    public void HideSprite()
    {
        this.bigFace.gameObject.active = false;
        this.smallFace.gameObject.active = false;
    }
}
