// Stand-in for DOTween (not the library itself): the tweens the scripts call, moving their
// transform frame by frame over the duration with their ease, ending exactly on the end value.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {

public delegate void TweenCallback ();

public enum Ease { OutQuad, OutBack }

public class Tween {
	internal Transform m_target;
	internal float m_duration;
	internal float m_elapsed;
	internal Ease m_ease = Ease.OutQuad;
	internal TweenCallback m_onComplete;
	internal System.Action<float> m_apply;

	internal float Eased (float t) {
		if (m_ease == Ease.OutBack) {
			float s = 1.70158f;
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		}
		return t * (2f - t);
	}
}

public class Tweener : Tween {
}

public class Sequence : Tween {
}

public static class DOTween {
	static List<Tween> g_tweens = new List<Tween> ();

	internal static T Add<T> (T t, Transform target, float duration, System.Action<float> apply) where T : Tween {
		t.m_target = target;
		t.m_duration = duration;
		t.m_apply = apply;
		g_tweens.Add (t);
		return t;
	}

	// A tween whose transform is gone is dropped, as DOTween's safe mode does.
	internal static void Step (float deltaTime) {
		foreach (Tween t in g_tweens.ToArray ()) {
			if (!t.m_target) {
				g_tweens.Remove (t);
				continue;
			}
			t.m_elapsed += deltaTime;
			float f = t.m_elapsed >= t.m_duration ? 1f : t.m_elapsed / t.m_duration;
			t.m_apply (f >= 1f ? 1f : t.Eased (f));
			if (f >= 1f) {
				g_tweens.Remove (t);
				if (t.m_onComplete != null) {
					t.m_onComplete ();
				}
			}
		}
	}

	internal static int Kill (Transform target) {
		return g_tweens.RemoveAll (t => t.m_target == target);
	}
}

public static class ShortcutExtensions {
	public static Tweener DOLocalMoveX (this Transform tf, float endValue, float duration) {
		float from = tf.localPosition.x;
		return DOTween.Add (new Tweener (), tf, duration, f => tf.localPosition = new Vector3 (from + (endValue - from) * f, tf.localPosition.y, tf.localPosition.z));
	}

	public static Tweener DOScale (this Transform tf, Vector3 endValue, float duration) {
		Vector3 from = tf.localScale;
		return DOTween.Add (new Tweener (), tf, duration, f => tf.localScale = from + (endValue - from) * f);
	}

	// Moves to endValue, rising jumpPower above the straight line at each jump's middle.
	public static Sequence DOLocalJump (this Transform tf, Vector3 endValue, float jumpPower, int numJumps, float duration) {
		Vector3 from = tf.localPosition;
		int n = numJumps < 1 ? 1 : numJumps;
		Sequence s = DOTween.Add (new Sequence (), tf, duration, f => {
			float j = f * n % 1f;
			tf.localPosition = from + (endValue - from) * f + new Vector3 (0f, jumpPower * 4f * j * (1f - j), 0f);
		});
		return s;
	}

	// Stops the transform's tweens without completing them.
	public static int DOKill (this Transform tf) {
		return DOTween.Kill (tf);
	}
}

public static class TweenSettingsExtensions {
	public static T SetUpdate<T> (this T t, bool isIndependentUpdate) where T : Tween { return t; }
	public static T SetEase<T> (this T t, Ease ease) where T : Tween {
		t.m_ease = ease;
		return t;
	}
	public static T OnComplete<T> (this T t, TweenCallback action) where T : Tween {
		t.m_onComplete = action;
		return t;
	}
}
}
