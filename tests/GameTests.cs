// The game through the example's scenes and commands. The tests share the engine's static state,
// so they run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	/// <summary>
	/// The repository root lies four directories above the test binary's folder; the default ad
	/// configuration is served from its stubs/adserver directory.
	/// </summary>
	static readonly string g_repo = Path.GetFullPath (Path.Combine (AppContext.BaseDirectory, "../../../.."));
	/// <summary>
	/// A new writer is put in place at each Start, so every assertion on the output sees only the
	/// lines printed since the latest start, including the ad lines.
	/// </summary>
	StringWriter m_out;

	// A fresh start with these saved values, the ad configuration served from root.
	void Start (string root, params (string key, int value)[] prefs) {
		// The audio manager outlives scene loads, so the one from an earlier start is destroyed
		// here; otherwise a restart would leave two, which the audio test rules out.
		GameObject audio = GameObject.FindGameObjectWithTag ("AudioManage");
		if (audio) {
			UnityEngine.Object.Destroy (audio);
		}
		// The ad helper is uninitialised before the saved values are cleared, so ads are set up
		// again by the start that follows.
		global_admob.UnInitAd ();
		PlayerPrefs.DeleteAll ();
		// A fixed seed makes every random choice repeat between runs, such as the launcher
		// colours.
		UnityEngine.Random.InitState (1);
		foreach (var p in prefs) {
			PlayerPrefs.SetInt (p.key, p.value);
		}
		// A null root falls back to the repository's ad configuration; the path reaches the game
		// through the WWW_ROOT environment variable.
		Environment.SetEnvironmentVariable ("WWW_ROOT", root ?? Path.Combine (g_repo, "stubs/adserver"));
		Console.SetOut (m_out = new StringWriter ());
		Program.Start ();
	}

	/// <summary>
	/// Each line is one console command, such as click, key, wait, drag, bar, aim, hit or top, run
	/// in the given order.
	/// </summary>
	static void Run (params string[] lines) {
		foreach (string line in lines) {
			Program.Command (line);
		}
	}

	// Level idx (0-based) opened from the level select, with every level unlocked.
	PPManage Play (int idx) {
		// Saving current_level as MAX_LEVELS_CT unlocks every level; the level buttons are
		// labelled from 1, hence idx + 1.
		Start (null, ("current_level", LevelManage.MAX_LEVELS_CT));
		Run ("click Start", "click " + (idx + 1));
		return UnityEngine.Object.FindObjectOfType<PPManage> ();
	}

	static GameObject[] Named (string name) {
		// Only objects active in the scene are searched, so hidden panels and their buttons are
		// not found.
		return Host.Active ().Where (g => g.name == name).ToArray ();
	}

	static Button Btn (string name) {
		return Named (name) [0].GetComponent<Button> ();
	}

	static string Scene () {
		return SceneManager.GetActiveScene ().name;
	}

	// The board's pieces as "x,y sprite", ordered.
	static string[] Board () {
		// Coordinates are printed with no decimals, so a row at y 171.3 reads 171; sorting makes
		// the comparison independent of creation order.
		return Host.Active ().Where (g => g.GetComponent<PPAttribute_s> ())
			.Select (g => $"{g.transform.localPosition.x:0},{g.transform.localPosition.y:0} {g.GetComponent<Image> ().sprite.name}")
			.OrderBy (s => s).ToArray ();
	}

	static SoundManage Sound () {
		return GameObject.FindGameObjectWithTag ("AudioManage").GetComponent<SoundManage> ();
	}

	[Fact]
	public void AdsTakeUnitIdsFromTheConfigurationElseTheFallbackIds () {
		Start (null);
		Run ("click Start", "click 1", "click Clear", "wait 1");
		// The banner id may be either of two from the served configuration; only the interstitial
		// id is fixed.
		Assert.Matches ("ad: banner ca-app-pub-0000000000000000/(1111111111|2222222222) at Top\n", m_out.ToString ());
		Assert.Contains ("ad: interstitial ca-app-pub-0000000000000000/3333333333\n", m_out.ToString ());
		// A list missing from the configuration, or no configuration at all, replaces both ids.
		string dir = Directory.CreateTempSubdirectory ().FullName;
		Directory.CreateDirectory (Path.Combine (dir, "game_ad_id"));
		// This configuration has only a banner list, and the second root does not exist; both
		// cases fall back to the placeholder ids for banner and interstitial alike.
		File.WriteAllText (Path.Combine (dir, "game_ad_id/admob1"), "[HFID]\n1=banner-only\n");
		foreach (string root in new[] { dir, Path.Combine (dir, "none") }) {
			Start (root);
			Run ("click Start", "click 1", "click Clear", "wait 1");
			Assert.Contains ("ad: banner YOUR_BANNER_AD_UNIT_ID at Top\n", m_out.ToString ());
			Assert.Contains ("ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID\n", m_out.ToString ());
		}
	}

	[Fact]
	public void StartScreenKeepsOneAudioManagerAcrossScenesPlayingMusicPerTheSavedFlag () {
		Start (null);
		// With no saved flags, music plays from the first start.
		Assert.True (Sound ().m_audioBgMusic.isPlaying);
		// A saved 1 in BgMusicIni and SoundIni means off, as the assertions below show; going to
		// the level select and back twice must keep that state and a single audio manager.
		Start (null, ("BgMusicIni", 1), ("SoundIni", 1));
		Run ("click Start", "key Escape", "click Start", "key Escape");
		Assert.Equal ("0", Scene ());
		Assert.Single (Host.Active (), g => g.tag == "AudioManage");
		Assert.False (Sound ().m_audioBgMusic.isPlaying);
		Assert.True (Sound ().m_audioSoundFS.mute && Sound ().m_audioSoundPZ.mute);
	}

	[Fact]
	public void MusicAndSoundButtonsToggleThroughSoundInitAndSoundMain2 () {
		Start (null);
		Run ("click Music", "click Sound");
		Assert.False (Sound ().m_audioBgMusic.isPlaying);
		Assert.True (Sound ().m_audioSoundFS.mute && Sound ().m_audioSoundPZ.mute);
		// The bitwise AND gives 1 only when both flags were saved as 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("BgMusicIni", 0) & PlayerPrefs.GetInt ("SoundIni", 0));
		Assert.Equal ("music_off", Btn ("Music").image.sprite.name);
		Assert.Equal ("sound_off", Btn ("Sound").image.sprite.name);
		// The second pair of clicks happens on the level select, whose buttons read the saved
		// flags and turn both back on.
		Run ("click Start", "click Music", "click Sound");
		Assert.True (Sound ().m_audioBgMusic.isPlaying);
		Assert.False (Sound ().m_audioSoundFS.mute || Sound ().m_audioSoundPZ.mute);
		// The bitwise OR gives 0 only when both flags were saved as 0.
		Assert.Equal (0, PlayerPrefs.GetInt ("BgMusicIni", 1) | PlayerPrefs.GetInt ("SoundIni", 1));
		Assert.Equal ("music_on", Btn ("Music").image.sprite.name);
		Assert.Equal ("sound_on", Btn ("Sound").image.sprite.name);
	}

	[Fact]
	public void LevelSelectShowsUnlockedLevelsWithTheirStarsAndTheSavedPage () {
		// Level 3 is saved with 2 and shows star2, while level 5 is saved with 4 and shows no star
		// image.
		Start (null, ("current_level", 20), ("3", 2), ("5", 4));
		Run ("click Start");
		GameObject[] btns = Named ("btnLevel(Clone)");
		Assert.Equal (92, btns.Length);
		// Four a row, four rows a page; the 17th starts the next page, 480 further right.
		Assert.Equal (btns [0].transform.localPosition.y, btns [3].transform.localPosition.y);
		Assert.True (btns [4].transform.localPosition.y < btns [0].transform.localPosition.y);
		Assert.Equal (btns [0].transform.localPosition.x, btns [12].transform.localPosition.x);
		// Button 16 is the first of page 1 and sits in the same row position as button 0, one page
		// width further right.
		Assert.Equal (btns [0].transform.localPosition.x + 480f, btns [16].transform.localPosition.x, 3);
		Assert.Equal (btns [0].transform.localPosition.y, btns [16].transform.localPosition.y);
		for (int i = 0; i < 92; i++) {
			btnLevels bl = btns [i].GetComponent<btnLevels> ();
			Assert.Equal (i < 20 ? (i + 1).ToString () : string.Empty, bl.m_text.text);
			Assert.Equal (i < 20, btns [i].GetComponent<Button> ().enabled);
			Assert.Equal (i < 20 ? "unlock" : "lock", btns [i].GetComponent<Image> ().sprite.name);
			Assert.Equal (i == 2, bl.m_img.gameObject.activeSelf);
		}
		Assert.Equal ("star2", btns [2].GetComponent<btnLevels> ().m_img.sprite.name);
		// Progress 20 is on page (20 - 1) / 16 = 1.
		Assert.Equal (720f, Named ("Panel") [0].transform.localPosition.x, 3);
		// Button 21 is locked, and clicking it leaves the level select open.
		Host.Click (btns [20].GetComponent<Button> ());
		Run ("wait 0.1");
		Assert.Equal ("1", Scene ());
	}

	[Fact]
	public void DragTurnsOnePageFromTenUnitsWithinPagesZeroToFive () {
		Start (null);
		// A drag of 9 keeps page 0 (x 1200), a drag of 10 turns to page 1 (720), a drag back
		// returns to page 0, and a further drag in that direction stays there.
		Run ("click Start", "drag -9", "wait 1");
		Transform panel = Named ("Panel") [0].transform;
		Assert.Equal (1200f, panel.localPosition.x, 3);
		Run ("drag -10", "wait 1");
		Assert.Equal (720f, panel.localPosition.x, 3);
		Run ("drag 10", "wait 1", "drag 30", "wait 1");
		Assert.Equal (1200f, panel.localPosition.x, 3);
		// Each long drag still turns only one page, and the page stops at 5: 1200 - 480 × 5 =
		// -1200.
		for (int i = 0; i < 6; i++) {
			Run ("drag -200", "wait 1");
		}
		Assert.Equal (-1200f, panel.localPosition.x, 3);
	}

	[Fact]
	public void ScrollbarTurnsPagesAtPointTwoAPageRoundingPartialStepsUp () {
		Start (null);
		// The bar moves in steps of 0.2, one per page, and a partial step counts as a whole one in
		// the direction of the move: 0.3 goes to 0.4, page 2, x 1200 - 960 = 240.
		Run ("click Start", "bar 0.3");
		Scrollbar bar = Named ("ScrollBar") [0].GetComponent<Scrollbar> ();
		Transform panel = Named ("Panel") [0].transform;
		Assert.Equal (0.4f, bar.value, 3);
		Assert.Equal (240f, panel.localPosition.x, 3);
		// A move within 0.01 snaps back.
		Run ("bar 0.409");
		Assert.Equal (0.4f, bar.value, 3);
		// The move from 1 to 0.99 is within 0.01 and snaps back; the move from 1 to 0.5 is 2.5
		// steps down, taken as 3, giving 0.4.
		Run ("bar 1", "bar 0.99");
		Assert.Equal (1f, bar.value, 3);
		Assert.Equal (-1200f, panel.localPosition.x, 3);
		Run ("bar 0.5");
		Assert.Equal (0.4f, bar.value, 3);
		Assert.Equal (240f, panel.localPosition.x, 3);
	}

	[Fact]
	public void StartOpensTheLevelSelectALevelOpensTheGameAndEscapeGoesBack () {
		Start (null, ("current_level", 3));
		Run ("click Start");
		Assert.Equal ("1", Scene ());
		Run ("key Escape");
		Assert.Equal ("0", Scene ());
		Run ("click Start", "click 3");
		Assert.Equal ("2", Scene ());
		// The level index is 0-based, so button 3 sets 2.
		Assert.Equal (2, GLevelsIni.g_iActiveLevelIdx);
	}

	[Fact]
	public void BoardIsBuiltFromTheLevelTable () {
		Play (7);
		// Even rows have 10 cells and odd rows 9, offset by 24. For row 3, column 2: cell 19 + 10
		// + 2 = 31, x = -216 + 96 + 24 = -96, y = 296 - 124.7, printed as 171.
		var expected = Enumerable.Range (0, GLevelsIni.MAX_BIAN_CT).SelectMany (r => Enumerable.Range (0, r % 2 == 0 ? 10 : 9)
			.Select (c => (r, c, cell: r / 2 * 19 + (r % 2) * 10 + c)))
			.Where (p => GLevelsIni.g_Leve2 [7, p.cell] != 0)
			.Select (p => $"{-216 + 48 * p.c + (p.r % 2) * 24},{296 - 41.569f * p.r:0} pp{GLevelsIni.g_Leve2 [7, p.cell]}")
			.OrderBy (s => s);
		Assert.Equal (expected, Board ());
	}

	[Fact]
	public void LauncherColoursComeFromTheLevelsRange () {
		PPManage pp = Play (10);
		var seen = new System.Collections.Generic.HashSet<string> ();
		// Both launcher images are sampled before each shot; the 0.6-second wait lets the waiting
		// bubble move in before the next Fire.
		for (int i = 0; i < 20; i++) {
			seen.UnionWith (pp.m_imgSwap.Select (img => img.sprite.name));
			Run ("click Fire", "wait 0.6");
		}
		Assert.Equal (new[] { "pp3", "pp4", "pp5" }, seen.OrderBy (s => s));
	}

	[Fact]
	public void AimTurnsTheLauncherUnlessUnderFiveDegreesOrBelowIt () {
		PPManage pp = Play (0);
		Run ("aim 100 0");
		Assert.Equal (-16.86f, pp.m_gmFaSheTai.transform.eulerAngles.z, 2);
		Run ("aim -100 0");
		Assert.Equal (16.86f, pp.m_gmFaSheTai.transform.eulerAngles.z, 2);
		// Both later aims leave the launcher at the angle set by the aim at -100.
		Run ("aim 240 -310", "aim 50 -340");
		Assert.Equal (16.86f, pp.m_gmFaSheTai.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void FireLaunchesAlongTheAimAndTheWaitingBubbleJumpsIn () {
		PPManage pp = Play (0);
		Image fired = pp.m_imgSwap [0], waiting = pp.m_imgSwap [1];
		Run ("aim 100 0", "click Fire");
		Rigidbody2D rb = fired.GetComponent<Rigidbody2D> ();
		// The shot moves at 900 along the aim: 900 × sin 16.86° ≈ 261 across and 900 × cos 16.86°
		// ≈ 861 up, checked to whole units.
		Assert.Equal (900f * MathF.Sin (16.86f * MathF.PI / 180f), rb.velocity.x, 0);
		Assert.Equal (900f * MathF.Cos (16.86f * MathF.PI / 180f), rb.velocity.y, 0);
		Assert.True (fired.GetComponent<Collider2D> ().enabled);
		// Nothing fires while the waiting bubble jumps.
		Run ("click Fire");
		Assert.False (waiting.GetComponent<Collider2D> ().enabled);
		Run ("wait 0.5");
		Assert.Equal (new Vector3 (0f, -330f, 0f), waiting.transform.localPosition);
		// After 0.5 seconds the waiting bubble is in the launch spot and a new bubble takes its
		// place at x -80.
		Assert.Equal (new Vector3 (-80f, -330f, 0f), Named ("SuiJiPP") [0].transform.localPosition);
		Run ("click Fire");
		Assert.True (waiting.GetComponent<Collider2D> ().enabled);
	}

	[Fact]
	public void SwapTradesTheTwoBubbles () {
		PPManage pp = Play (0);
		Image a = pp.m_imgSwap [0], b = pp.m_imgSwap [1];
		Run ("click Swap", "wait 0.5");
		Assert.Equal (new Vector3 (-80f, -330f, 0f), a.transform.localPosition);
		Assert.Equal (new Vector3 (0f, -330f, 0f), b.transform.localPosition);
		Run ("click Fire");
		Assert.True (b.GetComponent<Collider2D> ().enabled);
		Assert.False (a.GetComponent<Collider2D> ().enabled);
	}

	// Level 1: rows 0 and 1 of pp1, row 2 of pp2 at y 213.
	[Fact]
	public void HitAttachesToTheNearestFreeCellPopsThreeOfAColourAndDropsWhatNoLongerHangs () {
		PPManage pp = Play (0);
		// m_imgPP[i] carries the sprite named pp(i+1), so this loads a pp3.
		pp.m_imgSwap [0].sprite = pp.m_imgPP [2];
		Run ("click Fire", "hit -190 175", "wait 0.5");
		Assert.Contains ("-192,171 pp3", Board ());
		// 19 pp1, the ten pp2 of row 2 and the new pp3 make 30.
		Assert.Equal (30, Board ().Length);
		foreach (Image img in pp.m_imgSwap) {
			img.sprite = pp.m_imgPP [1];
		}
		// The pp2 shot pops the pp2 row, and the pp3 hung below that row drops with it, leaving
		// the 19 pp1.
		Run ("click Fire", "hit -144 171.3", "wait 1");
		Assert.Equal (Enumerable.Repeat ("pp1", 19), Board ().Select (s => s.Split (' ') [1]));
		// Cell 19, the last of a nine-cell row, tops this board; popping 28 and 29 leaves 27
		// hanging from nothing, so it drops.
		int[,] saved = (int[,])GLevelsIni.g_Leve2.Clone ();
		for (int c = 0; c < saved.GetLength (1); c++) {
			// Level 2 becomes pp1 in row 1, column 8, with pp3 and two pp2 in row 2 at x 120, 168
			// and 216.
			GLevelsIni.g_Leve2 [1, c] = c == 18 ? 1 : c == 26 ? 3 : c == 27 || c == 28 ? 2 : 0;
		}
		try {
			pp = Play (1);
			pp.m_imgSwap [0].sprite = pp.m_imgPP [1];
			// The pp2 attaches at row 3, x 192, and pops with the two pp2; the pp3 then drops,
			// leaving row 1's pp1 at 192, 254.
			Run ("click Fire", "hit 190 171.3", "wait 1");
			Assert.Equal (new[] { "192,254 pp1" }, Board ());
		} finally {
			// g_Leve2 is static and shared by every test, so the saved table is restored even when
			// an assertion fails.
			GLevelsIni.g_Leve2 = saved;
		}
	}

	// Resting straight below a piece, the bubble is as far from the free cell down-left as down-right.
	[Fact]
	public void HitEquallyFarFromTwoFreeCellsTakesOneOfThem () {
		PPManage pp = Play (0);
		pp.m_imgSwap [0].sprite = pp.m_imgPP [2];
		Run ("click Fire", "hit -192 171.3", "wait 0.5", "click Fire", "hit -192 123.3", "wait 0.5");
		// The second pp3 lands in row 4, where the cells at x -216 and -168 lie at equal
		// distances.
		Assert.Contains (Board (), s => s.StartsWith ("-216,130") || s.StartsWith ("-168,130"));
	}

	[Fact]
	public void BubbleAtTheLoseLineLoses () {
		PPManage pp = Play (0);
		// The countdown slider is lifted to y 150, just under the cell at y 171 where this hit
		// attaches.
		pp.m_sliderJinDu.transform.localPosition = new Vector3 (0f, 150f, 0f);
		pp.m_imgSwap [0].sprite = pp.m_imgPP [2];
		Run ("click Fire", "hit -190 175");
		Assert.True (pp.m_gmLose.activeSelf);
	}

	// Level 4 leaves two cells of the top row empty: at x -120 between two pp1, at 120 between two pp2.
	[Fact]
	public void TopEdgeSnapsTheBubbleIntoTheTopRow () {
		PPManage pp = Play (3);
		pp.m_imgSwap [0].sprite = pp.m_imgPP [2];
		pp.m_imgSwap [1].sprite = pp.m_imgPP [1];
		Run ("click Fire", "top -110", "wait 0.5");
		// The top edge at -110 snaps to the nearest empty cell, x -120.
		Assert.Contains ("-120,296 pp3", Board ());
		Run ("click Fire", "top 110", "wait 1");
		// The pp2 between two pp2 makes three of a colour, so all three pop.
		Assert.DoesNotContain (Board (), s => s.StartsWith ("72,296") || s.StartsWith ("120,296") || s.StartsWith ("168,296"));
	}

	[Fact]
	public void ClearWinsWithStarsByRemainingTimeKeepingTheBestAndUnlockingTheNext () {
		PPManage pp = Play (0);
		// Progress at 1 lets the win save 2.
		PlayerPrefs.SetInt ("current_level", 1);
		Assert.DoesNotContain ("ad: interstitial", m_out.ToString ());
		Run ("wait 2");
		// Two seconds take 2/480 off a full slider.
		Assert.Equal (1f - 2f / 480f, pp.m_sliderJinDu.value, 3);
		pp.m_sliderJinDu.value = 0.6f;
		Run ("click Clear", "wait 1");
		Assert.Empty (Board ());
		// A slider at 0.6 saves two stars for level 1.
		Assert.Equal (2, PlayerPrefs.GetInt ("1", 0));
		Assert.Equal (2, PlayerPrefs.GetInt ("current_level", 0));
		Assert.True (pp.m_gmWin.activeSelf);
		Assert.Equal ("star2", pp.m_gmWin.GetComponent<WinShowStar> ().m_img.sprite.name);
		Assert.True (Btn ("Next").gameObject.activeSelf);
		// The interstitial loaded at start shows at this win, loads again at the next and shows at the third.
		Assert.Single (Regex.Matches (m_out.ToString (), "ad: interstitial"));
		Run ("click Replay");
		pp = UnityEngine.Object.FindObjectOfType<PPManage> ();
		pp.m_sliderJinDu.value = 0.3f;
		Run ("click Clear", "wait 1");
		// A later win with less time keeps the saved best of 2.
		Assert.Equal (2, PlayerPrefs.GetInt ("1", 0));
		Assert.Equal ("star2", pp.m_gmWin.GetComponent<WinShowStar> ().m_img.sprite.name);
		Assert.Single (Regex.Matches (m_out.ToString (), "ad: interstitial"));
		Run ("click Replay", "click Clear", "wait 1");
		Assert.Equal (2, Regex.Matches (m_out.ToString (), "ad: interstitial").Count);
		// The last level hides Next.
		pp = Play (91);
		Run ("click Clear", "wait 1");
		Assert.False (pp.m_gmWin.GetComponent<WinShowStar> ().m_btnNext.gameObject.activeSelf);
		// Clearing the last level still raises progress, to 93.
		Assert.Equal (92 + 1, PlayerPrefs.GetInt ("current_level", 0));
	}

	[Fact]
	public void PauseStopsTheCountdownUntilCloseOrEscape () {
		PPManage pp = Play (0);
		Run ("key Escape");
		float v = pp.m_sliderJinDu.value;
		Run ("wait 2");
		Assert.True (pp.m_gmPause.activeSelf);
		// The value stays exactly equal, so the countdown does not move at all while paused.
		Assert.Equal (v, pp.m_sliderJinDu.value);
		Run ("click Close", "wait 1");
		Assert.False (pp.m_gmPause.activeSelf);
		Assert.True (pp.m_sliderJinDu.value < v);
		v = pp.m_sliderJinDu.value;
		// A second Escape closes the pause, and the countdown runs again.
		Run ("key Escape", "key Escape", "wait 1");
		Assert.True (pp.m_sliderJinDu.value < v);
	}

	[Fact]
	public void HomeReplayAndNextLoadTheirScenes () {
		Play (90);
		Run ("click Next");
		Assert.Equal (91, GLevelsIni.g_iActiveLevelIdx);
		// A second Next at index 91 leaves it there, as Replay does.
		Run ("click Next", "click Replay");
		Assert.Equal (91, GLevelsIni.g_iActiveLevelIdx);
		Assert.Equal ("2", Scene ());
		Run ("click Home");
		Assert.Equal ("0", Scene ());
	}
}
