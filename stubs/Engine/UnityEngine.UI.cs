// Stand-in for the engine's UI, events and scene manager (not the engine itself): only the
// members that the scripts, the example and the tests use.
using System.Collections.Generic;

namespace UnityEngine.UI {

public class Image : Behaviour {
	public Sprite sprite;
}

public class Text : Behaviour {
	public string text = string.Empty;
}

public class Button : Behaviour {
	public Events.UnityEvent onClick = new Events.UnityEvent ();
	public Image image { get { return GetComponent<Image> (); } }
}

// The engine keeps the value within 0..1.
public class Slider : Behaviour {
	float m_value;
	public float value { get { return m_value; } set { m_value = System.Math.Clamp (value, 0f, 1f); } }
}

public class Scrollbar : Behaviour {
	float m_value;
	public float value { get { return m_value; } set { m_value = System.Math.Clamp (value, 0f, 1f); } }
}

// The content and the horizontal scrollbar follow each other: value 0 shows the content's left
// end, 1 its right end.
public class ScrollRect : Behaviour {
	public RectTransform content;
	public Scrollbar horizontalScrollbar;
	float m_value;

	void Update () {
		float range = content.sizeDelta.x - transform.sizeDelta.x;
		if (horizontalScrollbar.value != m_value) {
			content.localPosition = new Vector3 (range / 2f - horizontalScrollbar.value * range, content.localPosition.y, content.localPosition.z);
		} else {
			horizontalScrollbar.value = (range / 2f - content.localPosition.x) / range;
		}
		m_value = horizontalScrollbar.value;
	}
}
}

namespace UnityEngine.Events {

public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);

// Calls set up in the scene: a method by name on a target, given one object if it takes one.
public class UnityEvent {
	List<KeyValuePair<Object, string>> m_calls = new List<KeyValuePair<Object, string>> ();
	List<Object> m_args = new List<Object> ();

	// Host only: a call as a scene sets it up.
	public void AddPersistentListener (Object target, string method, Object arg) {
		m_calls.Add (new KeyValuePair<Object, string> (target, method));
		m_args.Add (arg);
	}

	public void Invoke () {
		for (int i = 0; i < m_calls.Count; i++) {
			System.Reflection.MethodInfo m = m_calls [i].Key.GetType ().GetMethod (m_calls [i].Value);
			m.Invoke (m_calls [i].Key, m.GetParameters ().Length == 0 ? null : new object[] { m_args [i] });
		}
	}

	internal UnityEvent Copy (Dictionary<Object, Object> map) {
		UnityEvent e = new UnityEvent ();
		for (int i = 0; i < m_calls.Count; i++) {
			e.AddPersistentListener ((Object)Object.Remap (m_calls [i].Key, map), m_calls [i].Value, (Object)Object.Remap (m_args [i], map));
		}
		return e;
	}
}
}

namespace UnityEngine.SceneManagement {

public struct Scene {
	public string name;
	public int buildIndex;
}

public enum LoadSceneMode { Single }

public static class SceneManager {
	static Scene g_active;
	static string g_pending;
	// The host puts the loaded scene's objects in place.
	public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

	public static Scene GetActiveScene () { return g_active; }

	// Done at the end of the frame.
	public static void LoadScene (string name) { g_pending = name; }
	public static void LoadScene (int buildIndex) { g_pending = Host.g_scenes [buildIndex]; }

	internal static void LoadPending () {
		if (g_pending == null) {
			return;
		}
		Host.ClearScene ();
		g_active.name = g_pending;
		g_active.buildIndex = System.Array.IndexOf (Host.g_scenes, g_pending);
		g_pending = null;
		sceneLoaded (g_active, LoadSceneMode.Single);
	}
}
}
