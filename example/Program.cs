// The engine's part for the game's scripts, and no more: lists the scenes "0", "1", "2", puts
// each scene's objects in place when it loads (blank, named sprites stand for art), and turns
// each line of standard input into one host event followed by one frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program {
	const float FRAME = 1f / 30f;
	static bool g_bLoaded;
	static List<Collider2D> g_flying = new List<Collider2D> ();

	static void Main () {
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Command (line);
		}
	}

	public static void Start () {
		SceneManager.sceneLoaded -= Build;
		SceneManager.sceneLoaded += Build;
		SceneManager.LoadScene ("0");
		Step ();
	}

	// One frame; a frame that loads a scene is followed by two more, so the scene and what its
	// Start made have started.
	static void Step () {
		g_bLoaded = false;
		Host.Frame (FRAME);
		if (g_bLoaded) {
			Host.Frame (FRAME);
			Host.Frame (FRAME);
		}
	}

	public static void Command (string line) {
		string[] w = line.Trim ().Split (' ', 2);
		string arg = w.Length > 1 ? w [1] : string.Empty;
		float[] n = Array.ConvertAll (arg.Split (' '), s => float.TryParse (s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f);
		LevelManage lm = UnityEngine.Object.FindObjectOfType<LevelManage> ();
		PPManage pp = UnityEngine.Object.FindObjectOfType<PPManage> ();
		switch (w [0]) {
		case "click":
			foreach (GameObject go in Host.Active ()) {
				Button btn = go.GetComponent<Button> ();
				if (btn && (go.name == arg || Label (go) == arg)) {
					Host.Click (btn);
					break;
				}
			}
			break;
		case "key":
			Host.PressKey (Enum.Parse<KeyCode> (arg));
			break;
		case "wait":
			for (int i = 1; i < Math.Round (n [0] * 30f); i++) {
				Step ();
			}
			break;
		case "drag":
			if (lm) {
				lm.UserStartDrag ();
				lm.m_panel.transform.localPosition += new Vector3 (n [0], 0f, 0f);
				lm.UserEndDrag ();
			}
			break;
		case "bar":
			if (lm) {
				lm.m_scrollBar.value = n [0];
				lm.UserSBarPos ();
			}
			break;
		case "aim":
			if (pp) {
				Host.SetPointer (new Vector3 (n [0] + pp.m_canvas.transform.sizeDelta.x / 2f, n [1] + pp.m_canvas.transform.sizeDelta.y / 2f, 0f));
				pp.UserDrag ();
			}
			break;
		case "hit":
		case "top":
			g_flying.RemoveAll (f => !f || !f.enabled || !f.GetComponent<Rigidbody2D> ());
			if (pp && g_flying.Count > 0) {
				RectTransform top = pp.m_imgAd.transform;
				Collider2D touched = w [0] == "top" ? top.GetComponent<Collider2D> () : Nearest (n [0], n [1]);
				float y = w [0] == "top" ? top.localPosition.y - top.sizeDelta.y / 2f : n [1];
				g_flying [0].transform.localPosition = new Vector3 (n [0], y, 0f);
				if (touched) {
					Host.Contact (g_flying [0], touched);
				}
			}
			break;
		case "show":
			Show ();
			break;
		}
		Step ();
		foreach (GameObject go in Host.Active ()) {
			Collider2D c = go.GetComponent<Collider2D> ();
			if (c && c.enabled && go.GetComponent<Rigidbody2D> () && !g_flying.Contains (c)) {
				g_flying.Add (c);
			}
		}
	}

	// The board piece nearest to a canvas point.
	static Collider2D Nearest (float x, float y) {
		Collider2D touched = null;
		float best = float.MaxValue;
		foreach (GameObject go in Host.Active ()) {
			float d = Math.Abs (go.transform.localPosition.x - x) + Math.Abs (go.transform.localPosition.y - y);
			Collider2D c = go.GetComponent<Collider2D> ();
			if (go.GetComponent<PPAttribute_s> () && c.enabled && d < best) {
				best = d;
				touched = c;
			}
		}
		return touched;
	}

	static string Label (GameObject go) {
		for (int i = 0; i < go.transform.childCount; i++) {
			Text t = go.transform.GetChild (i).GetComponent<Text> ();
			if (t) {
				return t.text;
			}
		}
		return null;
	}

	// Each active object under its parent, with what it shows.
	static void Show () {
		foreach (GameObject go in Host.Active ()) {
			string s = string.Empty;
			for (Transform t = go.transform.parent; t != null; t = t.parent) {
				s += "  ";
			}
			s += go.name + " " + (Vector2)go.transform.localPosition;
			Image img = go.GetComponent<Image> ();
			Text text = go.GetComponent<Text> ();
			Slider slider = go.GetComponent<Slider> ();
			Scrollbar bar = go.GetComponent<Scrollbar> ();
			Button btn = go.GetComponent<Button> ();
			if (img && img.sprite) {
				s += " sprite " + img.sprite.name;
			}
			if (text) {
				s += " text \"" + text.text + "\"";
			}
			if (slider) {
				s += " value " + slider.value.ToString ("0.###", CultureInfo.InvariantCulture);
			}
			if (bar) {
				s += " value " + bar.value.ToString ("0.###", CultureInfo.InvariantCulture);
			}
			if (go.transform.localEulerAngles.z != 0f) {
				s += " z " + go.transform.localEulerAngles.z.ToString ("0.#", CultureInfo.InvariantCulture);
			}
			if (btn && !btn.enabled) {
				s += " disabled";
			}
			Console.WriteLine (s);
		}
		GameObject audio = GameObject.FindGameObjectWithTag ("AudioManage");
		if (audio) {
			SoundManage sm = audio.GetComponent<SoundManage> ();
			Console.WriteLine ("music " + (sm.m_audioBgMusic.isPlaying ? "playing" : "stopped") + ", effects " + (sm.m_audioSoundFS.mute ? "muted" : "on"));
		}
	}

	static GameObject Make (string name, Transform parent, float x, float y, float w, float h) {
		GameObject go = new GameObject (name);
		go.transform.SetParent (parent);
		go.transform.localPosition = new Vector3 (x, y, 0f);
		go.transform.sizeDelta = new Vector2 (w, h);
		return go;
	}

	static Sprite Art (string name) {
		return new Sprite { name = name };
	}

	static Image Picture (string name, Transform parent, float x, float y, float w, float h, string sprite) {
		Image img = Make (name, parent, x, y, w, h).AddComponent<Image> ();
		img.sprite = Art (sprite);
		return img;
	}

	// A button whose click calls method on target, passing arg, or the button itself.
	static Button MakeButton (string name, Transform parent, float x, float y, UnityEngine.Object target, string method, UnityEngine.Object arg) {
		Button btn = Picture (name, parent, x, y, 80f, 40f, "btn_" + name.ToLowerInvariant ()).gameObject.AddComponent<Button> ();
		btn.onClick.AddPersistentListener (target, method, arg ?? btn);
		return btn;
	}

	static void SoundButtons (Transform parent, float y, UnityEngine.Object target) {
		MakeButton ("Music", parent, -200f, y, target, "UserBtnBgMusic", null).image.sprite = Art ("music_on");
		MakeButton ("Sound", parent, 200f, y, target, "UserBtnSound", null).image.sprite = Art ("sound_on");
	}

	static void Build (Scene scene, LoadSceneMode mode) {
		g_bLoaded = true;
		g_flying.Clear ();
		Console.WriteLine ("scene " + scene.name);
		GameObject canvas = Make ("Canvas", null, 0f, 0f, 480f, 800f);
		canvas.AddComponent<Canvas> ();
		Transform c = canvas.transform;
		if (scene.name == "0") {
			GameObject audio = Host.Prefab (new GameObject ("AudioManage"));
			audio.tag = "AudioManage";
			SoundManage sm = audio.AddComponent<SoundManage> ();
			sm.m_audioBgMusic = audio.AddComponent<AudioSource> ();
			sm.m_audioSoundPZ = audio.AddComponent<AudioSource> ();
			sm.m_audioSoundFS = audio.AddComponent<AudioSource> ();
			sm.m_imgBgMusic = new Sprite[] { Art ("music_on"), Art ("music_off") };
			sm.m_imgSound = new Sprite[] { Art ("sound_on"), Art ("sound_off") };
			SoundInit si = Make ("SoundInit", c, 0f, 0f, 0f, 0f).AddComponent<SoundInit> ();
			si.m_audio = audio;
			Make ("Ad", c, 0f, 0f, 0f, 0f).AddComponent<ad_hf> ();
			Picture ("Title", c, 0f, 200f, 400f, 120f, "title");
			MakeButton ("Start", c, 0f, 0f, Make ("StartManage", c, 0f, 0f, 0f, 0f).AddComponent<StartManage> (), "BtnStart", null);
			SoundButtons (c, -300f, si);
		} else if (scene.name == "1") {
			GameObject levels = Make ("Levels", c, 0f, 40f, 480f, 480f);
			ScrollRect sr = levels.AddComponent<ScrollRect> ();
			LevelManage lm = levels.AddComponent<LevelManage> ();
			lm.m_panel = Make ("Panel", levels.transform, 0f, 0f, 2880f, 480f);
			sr.content = lm.m_panel.transform;
			Image tpl = Picture ("btnLevel", lm.m_panel.transform, 0f, 0f, 100f, 100f, "unlock");
			btnLevels bl = tpl.gameObject.AddComponent<btnLevels> ();
			bl.m_text = Make ("Text", tpl.transform, 0f, 0f, 100f, 100f).AddComponent<Text> ();
			bl.m_img = Picture ("Star", tpl.transform, 0f, -35f, 90f, 30f, "star1");
			bl.m_img.gameObject.SetActive (false);
			bl.m_imgLock = Art ("lock");
			bl.m_imgUnLock = tpl.sprite;
			bl.m_imgStar = new Sprite[] { Art ("star1"), Art ("star2"), Art ("star3") };
			lm.m_btnLevel = tpl.gameObject.AddComponent<Button> ();
			lm.m_btnLevel.onClick.AddPersistentListener (lm, "UserBtnLevelClick", bl.m_text);
			tpl.gameObject.SetActive (false);
			lm.m_scrollBar = sr.horizontalScrollbar = Make ("ScrollBar", c, 0f, -260f, 400f, 20f).AddComponent<Scrollbar> ();
			SoundButtons (c, -340f, Make ("SoundMain2", c, 0f, 0f, 0f, 0f).AddComponent<SoundMain2> ());
		} else {
			BuildGame (c);
		}
	}

	// Scene "2": a 480 x 800 canvas, every object in the canvas's coordinates (centre 0,0).
	static void BuildGame (Transform c) {
		Image bg = Picture ("BG", c, 0f, 0f, 480f, 800f, "bg");
		PPManage pp = bg.gameObject.AddComponent<PPManage> ();
		pp.m_canvas = c.GetComponent<Canvas> ();
		pp.m_imgAd = Picture ("Ad", c, 0f, 360f, 480f, 80f, "ad");
		pp.m_imgAd.gameObject.AddComponent<Collider2D> ().isTrigger = true;
		pp.m_imgAd.gameObject.AddComponent<PPTop> ().m_imgBG = bg;
		for (int i = 0; i < PPManage.MAX_PP_CT; i++) {
			pp.m_imgPP [i] = Art ("pp" + (i + 1));
		}
		pp.m_imgPPs = Picture ("pp", bg.transform, 0f, 0f, 48f, 48f, "pp1");
		PPAttribute_s ps = pp.m_imgPPs.gameObject.AddComponent<PPAttribute_s> ();
		ps.m_imgBG = bg;
		ps.m_gmTrail = Trail ("trail", pp.m_imgPPs.transform);
		pp.m_imgPPs.gameObject.AddComponent<Collider2D> ().isTrigger = true;
		pp.m_imgPPs.gameObject.SetActive (false);
		pp.m_sliderJinDu = Make ("JinDu", c, 0f, -250f, 400f, 20f).AddComponent<Slider> ();
		pp.m_sliderJinDu.value = 1f;
		pp.m_gmFaSheTai = Picture ("Launcher", c, 0f, -330f, 60f, 60f, "launcher").gameObject;
		for (int i = 0; i < 2; i++) {
			Image img = Picture ("paopao_xia", c, 0f - 80f * i, -330f, 48f, 48f, "pp1");
			PPAttribute pa = img.gameObject.AddComponent<PPAttribute> ();
			pa.m_imgManage = bg;
			pa.m_gmTrail = Trail ("trail", img.transform);
			pa.m_gmTrail2 = Trail ("trail2", img.transform);
			img.gameObject.AddComponent<Collider2D> ().enabled = false;
			img.gameObject.AddComponent<Rigidbody2D> ();
			pp.m_imgSwap [i] = img;
		}
		MakeButton ("Fire", c, 150f, -370f, pp, "UserClickFaShe", null);
		MakeButton ("Swap", c, -150f, -370f, pp, "UserSwapPP", null);
		MakeButton ("Replay", c, -60f, -370f, pp, "BtnRefresh", null);
		MakeButton ("Next", c, 60f, -370f, pp, "BtnNext", null);
		MakeButton ("Home", c, -200f, 360f, pp, "BtnHome", null);
		MakeButton ("Clear", c, 200f, 360f, pp, "AllPPDestroy", null);
		SoundButtons (c, -290f, Make ("SoundMain2", c, 0f, 0f, 0f, 0f).AddComponent<SoundMain2> ());
		pp.m_gmWin = Panel ("Win", c, pp);
		WinShowStar ws = pp.m_gmWin.AddComponent<WinShowStar> ();
		ws.m_img = Picture ("Star", pp.m_gmWin.transform, 0f, 100f, 200f, 60f, "star1");
		ws.m_img.gameObject.SetActive (false);
		ws.m_star = new Sprite[] { Art ("star1"), Art ("star2"), Art ("star3") };
		ws.m_btnReplay = MakeButton ("Replay", pp.m_gmWin.transform, -100f, -100f, pp, "BtnRefresh", null);
		ws.m_btnNext = MakeButton ("Next", pp.m_gmWin.transform, 100f, -100f, pp, "BtnNext", null);
		pp.m_gmLose = Panel ("Lose", c, pp);
		MakeButton ("Replay", pp.m_gmLose.transform, -100f, -100f, pp, "BtnRefresh", null);
		pp.m_gmPause = Make ("Pause", c, 0f, 0f, 400f, 400f);
		MakeButton ("Close", pp.m_gmPause.transform, -100f, -100f, pp, "BtnClosePause", null);
		MakeButton ("Home", pp.m_gmPause.transform, 0f, -100f, pp, "BtnHome", null);
		pp.m_gmPause.SetActive (false);
	}

	// An inactive panel with WinOrLose, ad_cy and a Home button.
	static GameObject Panel (string name, Transform c, PPManage pp) {
		GameObject go = Make (name, c, 0f, 0f, 400f, 400f);
		go.AddComponent<WinOrLose> ();
		go.AddComponent<ad_cy> ();
		MakeButton ("Home", go.transform, 0f, -160f, pp, "BtnHome", null);
		go.SetActive (false);
		return go;
	}

	static GameObject Trail (string name, Transform parent) {
		GameObject go = Make (name, parent, 0f, 0f, 48f, 48f);
		go.SetActive (false);
		return go;
	}
}
