// Stand-in for 2D Toolkit's tk2dButton, in the game's modified form (protected virtual Awake/Start/Update/coHandleButtonPress/coScale):
// a mouse press over its collider, seen through viewCamera, scales it, plays its sounds and on release sends messageName to targetObject.
using System.Collections;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public string buttonUpSprite = "button_up";
	public string buttonDownSprite = "button_down";
	public string buttonPressedSprite = "button_pressed";
	protected int buttonUpSpriteId = -1, buttonDownSpriteId = -1, buttonPressedSpriteId = -1;
	public AudioClip buttonUpSound;
	public AudioClip buttonDownSound;
	public AudioClip buttonPressedSound;
	public GameObject targetObject;
	public string messageName = "";
	public float targetScale = 1.1f;
	public float scaleTime = 0.05f;
	public float pressedWaitTime = 0.3f;
	public bool shouldIgnoreWhenDoubleTouch;
	protected tk2dSprite sprite;
	protected bool buttonDown;

	protected virtual void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
	}

	protected virtual void Start()
	{
		if (viewCamera == null)
		{
			Transform node = transform;
			while (node && node.camera == null)
				node = node.parent;
			viewCamera = node ? node.camera : Camera.main;
		}
		if (sprite == null)
			sprite = GetComponent<tk2dSprite>();
		if (sprite)
		{
			buttonUpSpriteId = buttonUpSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonUpSprite) : -1;
			buttonDownSpriteId = buttonDownSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonDownSprite) : -1;
			buttonPressedSpriteId = buttonPressedSprite.Length > 0 ? sprite.GetSpriteIdByName(buttonPressedSprite) : -1;
		}
	}

	protected void PlaySound(AudioClip source)
	{
		if (source && audio)
			audio.PlayOneShot(source);
	}

	void ShowSprite(int id)
	{
		if (sprite && id != -1)
			sprite.spriteId = id;
	}

	bool Over()
	{
		RaycastHit hitInfo;
		return viewCamera && collider && collider.Raycast(viewCamera.ScreenPointToRay(Input.mousePosition), out hitInfo, 1.0e8f);
	}

	protected virtual void Update()
	{
		if (!buttonDown && Input.GetMouseButtonDown(0) && Over())
			StartCoroutine(coHandleButtonPress());
	}

	protected virtual IEnumerator coHandleButtonPress()
	{
		buttonDown = true;
		bool buttonPressed = true;
		Vector3 defaultScale = transform.localScale;
		yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
		PlaySound(buttonDownSound);
		ShowSprite(buttonDownSpriteId);
		while (Input.GetMouseButton(0))
		{
			bool colliderHit = Over();
			if (buttonPressed != colliderHit)
			{
				yield return StartCoroutine(coScale(defaultScale, colliderHit ? 1.0f : targetScale, colliderHit ? targetScale : 1.0f));
				PlaySound(colliderHit ? buttonDownSound : buttonUpSound);
				ShowSprite(colliderHit ? buttonDownSpriteId : buttonUpSpriteId);
				buttonPressed = colliderHit;
			}
			yield return 0;
		}
		if (buttonPressed)
		{
			yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
			PlaySound(buttonPressedSound);
			ShowSprite(buttonPressedSpriteId);
			if (targetObject)
				targetObject.SendMessage(messageName);
			yield return new WaitForSeconds(pressedWaitTime);
			ShowSprite(buttonUpSpriteId);
		}
		buttonDown = false;
	}

	protected virtual IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale)
	{
		float t0 = Time.realtimeSinceStartup;
		float s = 0.0f;
		while (s < scaleTime)
		{
			transform.localScale = defaultScale * Mathf.Lerp(startScale, endScale, Mathf.Clamp01(s / scaleTime));
			yield return 0;
			s = Time.realtimeSinceStartup - t0;
		}
		transform.localScale = defaultScale * endScale;
	}
}
