/*
 * Builds a game-over summary: the first sprite shows the death cause, and the next three are
 * hidden unless a mission was cleared, a record broken or a boss killed. SetPosition then spreads
 * the sprites still active evenly about the centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowDieReason : MonoBehaviour {

    public List<tk2dSprite> image;

	
	void Start () {
	    if(GameManager.Instance.dieType==DieReasonType.DieBarrier){
            image[0].spriteId=image[0].GetSpriteIdByName("KilledByBarrier");
        }else if(GameManager.Instance.dieType==DieReasonType.DieDive){
            image[0].spriteId=image[0].GetSpriteIdByName("KilledByDive");
        }else{
            // Any other die reason falls back to the monster image.
            image[0].spriteId=image[0].GetSpriteIdByName("KilledByMonster");
        }

        if(StatManager.Instance.didClearMission==false){
            image[1].gameObject.active=false;
        }

        if(StatManager.Instance.didBreakRecord==false){
            image[2].gameObject.active=false;
        }

        if(StatManager.Instance.didKillBoss==false){
            image[3].gameObject.active=false;
        }

        SetPosition();

	}
	
    public void SetPosition()
    {
        // FindAll keeps list order, so the cause sprite, never hidden here, stays leftmost; with
        // three active the x positions are -250, 0 and 250. Counts outside 1 to 4 leave positions
        // as they were.
        List<tk2dSprite> activeSprite = image.FindAll(n => n.gameObject.active == true);
        switch (activeSprite.Count)
        {
            case 1:
                activeSprite[0].gameObject.transform.localPosition = new Vector3(0, 0, 0);
                break;
            case 2:
                activeSprite[0].gameObject.transform.localPosition = new Vector3(-150, 0, 0);
                activeSprite[1].gameObject.transform.localPosition = new Vector3(150, 0, 0);
                break;
            case 3:
                activeSprite[0].gameObject.transform.localPosition = new Vector3(-250, 0, 0);
                activeSprite[1].gameObject.transform.localPosition = new Vector3(0, 0, 0);
                activeSprite[2].gameObject.transform.localPosition = new Vector3(250, 0, 0);
                break;
            case 4:
                activeSprite[0].gameObject.transform.localPosition = new Vector3(-350, 0, 0);
                activeSprite[1].gameObject.transform.localPosition = new Vector3(-117, 0, 0);
                activeSprite[2].gameObject.transform.localPosition = new Vector3(117, 0, 0);
                activeSprite[3].gameObject.transform.localPosition = new Vector3(350, 0, 0);
                break;
        }

    }
}
