// Stand-in for DOTween (DG.Tweening): DOScale, DOFade, DOKill, SetEase, OnComplete, Ease - small working
// tweens advanced by the engine's frames through a hidden runner object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { OutQuad, OutExpo }
	public delegate void TweenCallback();

	public class Tween
	{
		internal Component target;
		internal float duration, elapsed;
		internal Action<float> apply;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool killed;

		internal static float Shape(Ease ease, float t)
		{
			if (ease == Ease.OutExpo) return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			return 1 - (1 - t) * (1 - t);
		}
	}
	public class Tweener : Tween { }

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 from = target.localScale, to = new Vector3(endValue, endValue, endValue);
			return Runner.Add(target, duration, k => target.localScale = from + (to - from) * k);
		}
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			float from = target.alpha;
			return Runner.Add(target, duration, k => target.alpha = from + (endValue - from) * k);
		}
		public static int DOKill(this Component target, bool complete = false)
		{
			// The complete argument is ignored: tweens are dropped where they stand and their
			// OnComplete never runs, whereas DOTween's DOKill(true) first sends them to their end
			// values.
			return Runner.Kill(target);
		}
	}

	class Runner : MonoBehaviour
	{
		static Runner current;
		readonly List<Tween> tweens = new List<Tween>();

		static Runner Get()
		{
			if (current == null)
			{
				var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
				current = go.AddComponent<Runner>();
			}
			return current;
		}
		internal static Tweener Add(Component target, float duration, Action<float> apply)
		{
			var t = new Tweener { target = target, duration = duration, apply = apply };
			Get().tweens.Add(t);
			return t;
		}
		internal static int Kill(Component target)
		{
			if (current == null) return 0;
			var gone = current.tweens.Where(t => t.target == target).ToList();
			foreach (Tween t in gone) { t.killed = true; current.tweens.Remove(t); }
			return gone.Count;
		}
		void Update()
		{
			foreach (Tween t in tweens.ToList())
			{
				if (t.killed) continue;
				if (t.target == null) { tweens.Remove(t); continue; }
				t.elapsed += Time.deltaTime;
				float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
				t.apply(Tween.Shape(t.ease, k));
				if (k >= 1)
				{
					tweens.Remove(t);
					if (t.onComplete != null) t.onComplete();
				}
			}
		}
	}
}
