// Stand-in for HOTween (Holoville.HOTween): To() tweens the named fields or properties of a target by
// reflection, frame by frame in Update with scaled time (HOTween's default), driven by a hidden
// DontDestroyOnLoad object as HOTween's own component is; ease, delay, OnUpdate, OnComplete and Kill.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	using Holoville.HOTween.Core;

	/// <summary>
	/// Only three ease types exist here; HOTween's EaseType also has sine, cubic, bounce and other
	/// curves.
	/// </summary>
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseOutElastic
	}

	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay;
		internal TweenDelegate.TweenCallback onUpdate, onComplete;

		public TweenParms Prop(string propName, object endValue) { props.Add(new KeyValuePair<string, object>(propName, endValue)); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
	}

	public class Tweener
	{
		internal object target;
		internal float duration, elapsed;
		internal TweenParms parms;
		internal bool started, killed;
		List<MemberInfo> members = new List<MemberInfo>();
		List<object> starts = new List<object>();

		// returns false once complete
		internal bool Step(float dt)
		{
			if (target is UnityEngine.Object && !(UnityEngine.Object)target)
				return false;
			elapsed += dt;
			if (elapsed < parms.delay)
				return true;
			if (!started)
			{
				started = true;
				foreach (var p in parms.props)
				{
					MemberInfo m = (MemberInfo)target.GetType().GetProperty(p.Key) ?? target.GetType().GetField(p.Key);
					members.Add(m);
					starts.Add(Get(m));
				}
			}
			float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - parms.delay) / duration);
			float e = t >= 1 ? 1 : Eased(parms.ease, t);
			for (int i = 0; i < members.Count; i++)
				Set(members[i], Lerp(starts[i], parms.props[i].Value, e));
			if (parms.onUpdate != null)
				parms.onUpdate();
			if (t < 1)
				return true;
			if (parms.onComplete != null)
				parms.onComplete();
			return false;
		}

		static float Eased(EaseType ease, float t)
		{
			switch (ease)
			{
			case EaseType.EaseOutQuad: return t * (2 - t);
			case EaseType.EaseOutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
			}
			return t;
		}

		/// <summary>
		/// Only Vector3, Vector2, Color, int and values convertible to float are tweened here, and
		/// any other type fails in Convert.ToSingle; HOTween also has plug-ins for Quaternion,
		/// Rect, string and more.
		/// </summary>
		static object Lerp(object from, object to, float e)
		{
			if (from is Vector3) { Vector3 a = (Vector3)from; return a + ((Vector3)to - a) * e; }
			if (from is Vector2) { Vector2 a = (Vector2)from; return a + ((Vector2)to - a) * e; }
			if (from is Color) { Color a = (Color)from, b = (Color)to; return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e); }
			if (from is int) { int a = (int)from; return (int)Math.Round(a + (Convert.ToSingle(to) - a) * e); }
			float f = Convert.ToSingle(from);
			return f + (Convert.ToSingle(to) - f) * e;
		}

		object Get(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target, null) : ((FieldInfo)m).GetValue(target);
		}

		void Set(MemberInfo m, object value)
		{
			if (m is PropertyInfo)
				((PropertyInfo)m).SetValue(target, value, null);
			else
				((FieldInfo)m).SetValue(target, value);
		}
	}

	public class HOTween : MonoBehaviour
	{
		static HOTween driver;
		static List<Tweener> tweens = new List<Tweener>();

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (!driver)
			{
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				driver = go.AddComponent<HOTween>();
			}
			Tweener tweener = new Tweener { target = target, duration = duration, parms = parms };
			tweens.Add(tweener);
			return tweener;
		}

		public static int Kill(object target)
		{
			int killed = 0;
			foreach (Tweener t in tweens)
				if (!t.killed && t.target == target)
				{
					t.killed = true;
					killed++;
				}
			tweens.RemoveAll(t => t.killed);
			return killed;
		}

		void Update()
		{
			foreach (Tweener t in tweens.ToArray())
				if (!t.killed && !t.Step(Time.deltaTime))
					t.killed = true;
			tweens.RemoveAll(t => t.killed);
		}
	}
}
