// Stand-in for EasyMotion2D (2D skeletal sprite animation): sprites, sprite groups, a renderer holding the
// attached sprite parts and a colour, and an animation whose clip states advance with Time.deltaTime
// (Clamp stops past the clip's end, Loop and Default wrap).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMotion2D
{
	public class Sprite : UnityEngine.Object
	{
	}

	public class SpriteGroup : UnityEngine.Object
	{
		public Sprite[] frames = new Sprite[0];
	}

	[Serializable]
	public class SpriteTransform
	{
		public string name;
		public Sprite overrideSprite;
	}

	public class SpriteRenderer : MonoBehaviour
	{
		public bool visible = true;
		public Color color = new Color(1, 1, 1, 1);
		// the sprite parts the clips animate
		public SpriteTransform[] attachSprites = new SpriteTransform[0];

		public int GetAttachSpriteCount()
		{
			return attachSprites.Length;
		}

		public SpriteTransform GetSpriteTransform(int index)
		{
			return attachSprites[index];
		}

		// the mesh would be rebuilt with the colour here; nothing is drawn
		public void Apply()
		{
		}
	}

	public class SpriteAnimationClip : UnityEngine.Object
	{
		public float frameRate = 30;
		public float length;
	}

	public class SpriteAnimationState
	{
		public bool enabled;
		public float time;
		public float startTime;
		public float endTime;
		public WrapMode wrapMode;

		internal void Advance(float dt)
		{
			if (!enabled)
				return;
			time += dt;
			float length = endTime - startTime;
			if (time <= length)
				return;
			if (wrapMode == WrapMode.Clamp)
				enabled = false;
			else
				time = length > 0 ? time % length : 0;
		}
	}

	public class SpriteAnimation : MonoBehaviour
	{
		public bool rotateClosestWhenCrossFade;
		Dictionary<string, SpriteAnimationState> states = new Dictionary<string, SpriteAnimationState>();

		public SpriteAnimationState this[string name]
		{
			get
			{
				SpriteAnimationState state;
				states.TryGetValue(name, out state);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (SpriteAnimationState state in states.Values)
					if (state.enabled)
						return true;
				return false;
			}
		}

		public void AddClip(SpriteAnimationClip clip, string newName)
		{
			states[newName] = new SpriteAnimationState { startTime = 0, endTime = clip.length };
		}

		public void AddClip(SpriteAnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			states[newName] = new SpriteAnimationState { startTime = firstFrame / clip.frameRate, endTime = lastFrame / clip.frameRate };
		}

		public bool Play(string name)
		{
			SpriteAnimationState state = this[name];
			if (state == null)
				return false;
			foreach (SpriteAnimationState other in states.Values)
				if (other != state)
					other.enabled = false;
			if (!state.enabled)
				state.time = 0;
			state.enabled = true;
			return true;
		}

		// the fade is not modelled: the new clip takes over at once
		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		// frame data are rebuilt from the states' times; the stand-in keeps no frame data
		public void CalculateData()
		{
		}

		void Update()
		{
			foreach (SpriteAnimationState state in states.Values)
				state.Advance(Time.deltaTime);
		}
	}
}
