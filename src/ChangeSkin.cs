/*
 * Swaps this character's attached sprites for same-named frames from groupToOverride, at most
 * once. Start drives the CharacterAnimationMixer in order: animation setup and playback before the
 * swap, data calculation after it.
 */
using UnityEngine;
using EasyMotion2D;
using System.Linq;

public class ChangeSkin : MonoBehaviour {
	public SpriteGroup groupToOverride;
	EasyMotion2D.SpriteRenderer spriteRenderer;
	bool isChanged = false;

	// Use this for initialization
	void Start () {
		spriteRenderer = gameObject.GetComponent<EasyMotion2D.SpriteRenderer> ();

		gameObject.GetComponent<CharacterAnimationMixer> ().EnsureHavingAnimationForSpriteAnimation ();
		gameObject.GetComponent<CharacterAnimationMixer> ().EnsurePlayForSkinChanger ();
		ChangeSprite ();
		gameObject.GetComponent<CharacterAnimationMixer> ().EnsureCalculateDataForSkinChanager ();
	}

	void ChangeSprite() {
		if (groupToOverride == null) {
			return;
		}

		if (isChanged) {
			return;
		}

		// With no attached sprites, nothing is swapped and isChanged stays false; the warning
		// needs transform.parent to exist.
		if (spriteRenderer.GetAttachSpriteCount () == 0) {
			// oh...
			if (transform.parent.parent == null) {
				Debug.LogWarning ("Oh No!" + transform.parent.name);
			} else {
				Debug.LogWarning ("Oh No!" + transform.parent.parent.name);
			}
		}

		for (int i = 0; i < spriteRenderer.GetAttachSpriteCount(); i++) {
			SpriteTransform spriteTran = spriteRenderer.GetSpriteTransform (i);

			// Sprites with no same-named frame in the group keep their current sprite.
			EasyMotion2D.Sprite attachableFrame = groupToOverride.frames.FirstOrDefault(n => n.name == spriteTran.name);

			if (attachableFrame != null) {
				spriteTran.overrideSprite = attachableFrame;
			}

			isChanged = true;
		}
	}
}
