/*
 * Runs one level of a shooter-and-match board built from UI images. Start lays out the level's
 * pieces on a staggered grid and registers each one in m_mapPPs under a 1-based slot key. Update
 * then turns an empty map into a win and a raised m_bLose into a loss, and otherwise drains the
 * countdown slider. UserDrag aims the launcher, UserClickFaShe fires the active piece of the pair
 * in m_imgSwap, and UserSwapPP trades the two pieces; m_bPlaying blocks input while their jump
 * tweens run. AddPPFromV (next to a known cell) and TopPPPos (in the top row) snap an arriving
 * piece into a free slot, and CheckPPDestroy collects same-sprite neighbours so that groups of
 * three or more are removed. FindHighPoint, TuoLuoChuLi and CheckPPDropDestroy then remove any
 * pieces left with no path to the anchoring row.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PPManage : MonoBehaviour {
	public Canvas m_canvas;
	public GameObject m_gmFaSheTai;
	/// <summary>
	/// Public statics copied from the scene in Start, so they always hold the values of the level
	/// that started most recently.
	/// </summary>
	public static float g_fWidth;
	public static float g_fHeight;
	public static float g_fAdHeight;
	/// <summary>
	/// Also fixes the length of m_imgPP. A level cell value v selects m_imgPP[v - 1], so this array
	/// has to cover the largest value any level stores.
	/// </summary>
	public static int MAX_PP_CT = 10;
	public Sprite[] m_imgPP = new Sprite[MAX_PP_CT];
	/// <summary>
	/// The two queued pieces. m_imgSwap[m_idxActive] is the one fired next. UserClickFaShe
	/// overwrites the fired entry with a clone, so this array never keeps a reference to a piece in
	/// flight.
	/// </summary>
	public Image[] m_imgSwap = new Image[2];
	/// <summary>
	/// Template piece cloned once for every occupied level cell in Start; the clones take its
	/// parent, rotation and scale.
	/// </summary>
	public Image m_imgPPs;
	public GameObject m_gmWin;
	public GameObject m_gmLose;
	public GameObject m_gmPause;
	public Slider m_sliderJinDu;
	public Image m_imgAd;
	/// <summary>
	/// Index into m_imgSwap of the piece to fire next; starts at 0 and flips between 0 and 1 on
	/// every fire or swap.
	/// </summary>
	private int m_idxActive;
	/// <summary>
	/// Jump height for the swap tweens: the second swap image's starting local y plus one cell
	/// height, read once in Start.
	/// </summary>
	private float m_fJumpH;
	/// <summary>
	/// Launcher tilt in degrees, written by UserDrag and read by UserClickFaShe. It stays 0
	/// (straight up) until a drag passes UserDrag's checks.
	/// </summary>
	private float m_fAngle;
	/// <summary>
	/// Cell width; the horizontal distance between neighbouring slots and the basis for every snap
	/// and death test.
	/// </summary>
	private float m_fBianSize;
	/// <summary>
	/// Vertical distance between rows, side * sqrt(3) / 2 (see Start).
	/// </summary>
	private float m_fRowHeight;
	/// <summary>
	/// One flag per m_imgSwap slot, set while that slot's jump tween runs. Fire and swap both
	/// refuse input while either flag is true.
	/// </summary>
	private bool[] m_bPlaying = new bool[2];
	/// <summary>
	/// Board state: slot key to piece. The level is won when this is empty, and every neighbour
	/// test reads it.
	/// </summary>
	private Dictionary<int, GameObject> m_mapPPs = new Dictionary<int, GameObject>();
	/// <summary>
	/// Slots per pair of rows (10 + 9). key % 19 picks out the edge cells: 1 is the first and 10
	/// the last of a 10-cell row, 11 the first and 0 the last of a 9-cell row.
	/// </summary>
	private int m_nYuShu = 19;	//余数
	private bool m_pause;		//暂停标志;
	/// <summary>
	/// Seconds per unit of slider value: Update subtracts deltaTime / 480 each unpaused frame, so a
	/// drop of 1.0 takes 480 seconds.
	/// </summary>
	private float m_fTmJinDu = 480f;	//每一个计时器刻度
	/// <summary>
	/// Raised when a snapped piece ends up within half a cell of the slider's y. Update then shows
	/// the lose panel on every frame.
	/// </summary>
	private bool m_bLose;
	private AudioSource m_audioFS;
	private AudioSource m_audioPZ;
	#region 初始化
	void Start () {
		// These read the RectTransform sizes, so the canvas and ad layout have to be in place
		// before Start runs.
		g_fWidth = m_canvas.GetComponent<RectTransform> ().rect.width;
		g_fHeight = m_canvas.GetComponent<RectTransform> ().rect.height;
		g_fAdHeight = m_imgAd.GetComponent<RectTransform> ().rect.height;
		m_bPlaying [0] = m_bPlaying [1] = false;
		// The cell size comes from the first swap image, so board cells and queued pieces share
		// one size.
		Rect trf = m_imgSwap [0].GetComponent<RectTransform> ().rect;
		m_fBianSize = trf.width;
		m_fJumpH = m_imgSwap [1].transform.localPosition.y + trf.height;
		// Centre of the first cell: half a cell in from x = -240, and half a cell below the point
		// g_fAdHeight down from g_fHeight / 2.
		Vector2 vPos = new Vector2 (-240f + trf.width/2f, g_fHeight / 2f - g_fAdHeight - trf.height/2f);
		Vector2 v2 = vPos;
		// Start of the odd (9-cell) rows, shifted right by half a cell so they nest between the
		// cells of the rows above and below.
		Vector2 v4 = new Vector2 (vPos.x + trf.width / 2f, vPos.y);
		// Row pitch for packed hexagonal cells: (side / 2) / tan 30° = side * 0.866. With side 60
		// that gives 30 / 0.577 ≈ 51.96.
		m_fRowHeight = m_fBianSize / 2f / Mathf.Tan (30f * Mathf.PI / 180f);
		//初始化产生
		int idx = GLevelsIni.g_iActiveLevelIdx;
		// Running slot number. It advances for empty cells too, so a piece's key (index + 1)
		// always equals its grid position: the first row holds keys 1-10, the second 11-19, the
		// third 20-29.
		int index = 0;
		for (int i = 0; i < GLevelsIni.MAX_BIAN_CT; i++) {
			int nLie = 10;

			vPos.x = v2.x;
			// Odd rows hold 9 cells and start half a cell further right; even rows hold 10.
			if (i % 2 != 0) {
				vPos.x = v4.x;
				nLie = 9;
			}
				
			for (int j = 0; j < nLie; j++) {
				// A cell value of 0 means empty; any other value picks the sprite.
				if (GLevelsIni.g_Leve2 [idx, index] != 0) {
					Image img = Image.Instantiate (m_imgPPs);
					img.transform.SetParent (m_imgPPs.transform.parent);
					img.transform.localPosition = vPos;
					img.transform.localEulerAngles = m_imgPPs.transform.localEulerAngles;
					img.transform.localScale = m_imgPPs.transform.localScale;
					img.GetComponent<Image> ().sprite = m_imgPP [GLevelsIni.g_Leve2 [idx, index] - 1];
					// The key is stored on the piece as well as in the map, because the drop
					// checks read it back from the component.
					img.GetComponent<PPAttribute_s> ().m_idx = index + 1;
					img.gameObject.SetActive (true);
					m_mapPPs.Add (index + 1, img.gameObject);
				}
				vPos.x += trf.width;
				index++;
			}

			// y falls with each row, so higher keys sit lower on screen and the smallest key in a
			// group is its topmost cell.
			vPos.y -= m_fRowHeight;
		}
		// Sounds are optional. Without an object tagged "AudioManage" both sources stay null and
		// every Play call is skipped.
		GameObject gmSoundManage = GameObject.FindGameObjectWithTag ("AudioManage");
		if (gmSoundManage) {
			m_audioFS = gmSoundManage.GetComponent<SoundManage> ().m_audioSoundFS;
			m_audioPZ = gmSoundManage.GetComponent<SoundManage> ().m_audioSoundPZ;
		}
	}
	#endregion
	void Update(){
		// A loss takes priority over a win and over pausing.
		if (m_bLose) {
			m_gmLose.SetActive (true);
			return;
		}
		if (m_mapPPs.Count == 0) {
			// The win branch runs only once: after the panel is shown this check returns early on
			// later frames.
			if (m_gmWin.activeInHierarchy) {
				return;
			}
			// Best star count for this level, stored under its 1-based level number as a string,
			// with a default of 0.
			int nTmLeve = PlayerPrefs.GetInt ((GLevelsIni.g_iActiveLevelIdx + 1).ToString (), 0);
			// Stars from the remaining time: slider 0.8 gives (int)3.2 = 3, 0.6 gives 2, 0.2 gives
			// 0, and 1.0 gives 4, which the next step caps at 3.
			int nTmCurrent = (int)(m_sliderJinDu.value * 4);
			nTmCurrent = nTmCurrent > 3 ? 3 : nTmCurrent;
			// Only a better result is written, so replaying never lowers a saved score.
			if (nTmCurrent > nTmLeve) {
				PlayerPrefs.SetInt ((GLevelsIni.g_iActiveLevelIdx + 1).ToString (), nTmCurrent);
			}
			// Highest unlocked level number, default 1. Clearing 0-based level i unlocks level
			// number i + 2; for example, clearing index 0 stores 2.
			int nActLeve = PlayerPrefs.GetInt (LevelManage.g_strLevel, 1);
			if (GLevelsIni.g_iActiveLevelIdx + 2 > nActLeve) {
				PlayerPrefs.SetInt (LevelManage.g_strLevel, GLevelsIni.g_iActiveLevelIdx + 2);
			}
			m_gmWin.SetActive (true);
			return;
		}
		// Escape toggles pause; while paused the countdown stands still, until a second Escape or
		// BtnClosePause resumes it.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			m_pause = !m_pause;
			m_gmPause.SetActive (m_pause);
		}
		// While paused the slider and the pause check are the only things Update touches.
		if (m_pause) {
			return;
		}
		// The countdown stops at 0; nothing else happens here when it runs out.
		if (m_sliderJinDu.value <= 0f) {
			return;
		}
		m_sliderJinDu.value -= Time.deltaTime / m_fTmJinDu;
	}
	public void UserDrag(){
		Vector2 rodpos;
		// The pointer is mapped into canvas-local space so it can be compared with the launcher's
		// localPosition.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle (m_canvas.transform as RectTransform, Input.mousePosition, m_canvas.worldCamera, out rodpos)) {
			// Aiming only counts with the pointer above the launcher.
			if (rodpos.y <= m_gmFaSheTai.transform.localPosition.y) {
				return;
			}
			float height = Mathf.Abs (m_gmFaSheTai.transform.localPosition.y - rodpos.y);
			float width = Mathf.Abs (m_gmFaSheTai.transform.localPosition.x - rodpos.x);
			// Both offsets must exceed 0.1 so the division below is neither degenerate nor by
			// zero. With the pointer almost straight above, the tilt keeps its last value.
			if (height > 0.1f || height < -0.1f) {
				if (width > 0.1f || width < -0.1f) {
					// Elevation above horizontal, between 0 and 90 degrees, because both offsets
					// are absolute values.
					float angle = Mathf.Atan (height / width) * 180f / Mathf.PI;			
					// Pointers below 5° of elevation are ignored, which limits the tilt to 85°
					// either side.
					if (angle >= 5f) {
						// The tilt is measured from vertical. Pointer 100 right and 100 up gives
						// elevation 45 and tilt 45, which the next step turns into -45.
						m_fAngle = 90f - angle;
						// Positive z rotation turns to the left, so a pointer to the right needs a
						// negative angle.
						if (m_gmFaSheTai.transform.localPosition.x <= rodpos.x) {
							m_fAngle = -m_fAngle;
						}
						m_gmFaSheTai.transform.eulerAngles = new Vector3 (m_gmFaSheTai.transform.eulerAngles.x,
							m_gmFaSheTai.transform.eulerAngles.y,
							m_fAngle);
					}
				}

			}
		}
	}
	public void UserClickFaShe(){
		// The jump tweens move both queued pieces, and firing mid-tween would clone or launch a
		// piece away from its slot.
		if (m_bPlaying [0] || m_bPlaying [1]) {
			return;
		}
		//声音
		if (m_audioFS) {
			m_audioFS.Play ();
		}
		// The fired piece's start position becomes the target for the waiting piece.
		Vector2 v2 = m_imgSwap [m_idxActive].transform.localPosition;
		// The collider and trail are switched on only at launch, so the queued piece stays inert
		// while it waits.
		m_imgSwap [m_idxActive].GetComponent<Collider2D> ().enabled = true;
		m_imgSwap [m_idxActive].GetComponent<PPAttribute> ().m_gmTrail.SetActive (true);
		m_imgSwap [m_idxActive].transform.eulerAngles = new Vector3 (m_imgSwap [m_idxActive].transform.eulerAngles.x,
			m_imgSwap [m_idxActive].transform.eulerAngles.y,
			m_fAngle);
		// The piece was just rotated to m_fAngle, so its up axis points where the launcher aims
		// and the push sends it that way.
		m_imgSwap [m_idxActive].GetComponent<Rigidbody2D> ().AddForce (m_imgSwap [m_idxActive].transform.up * 900f);
		// idx is the waiting piece, which moves into the firing slot.
		int idx = (m_idxActive == 1) ? 0 : 1;
		m_bPlaying [idx] = true;
		Vector2 v4 = m_imgSwap [idx].transform.localPosition;
		// m_bPlaying[idx] blocks further fire and swap input until this 0.5 s move finishes.
		m_imgSwap [idx].transform.DOLocalJump (v2, m_fJumpH, 0, 0.5f).OnComplete (() => 
			{
				m_bPlaying [idx] = false;
			}
		);
		// The fired entry is replaced by a clone of the waiting piece. The clone takes that
		// piece's sprite and components and is parked at the waiting position v4.
		m_imgSwap [m_idxActive] = Image.Instantiate (m_imgSwap [idx]);
		m_imgSwap [m_idxActive].transform.SetParent (m_imgSwap [idx].transform.parent);
		m_imgSwap [m_idxActive].transform.localPosition = v4;
		m_imgSwap [m_idxActive].transform.localScale = m_imgSwap [idx].transform.localScale;
		m_imgSwap [m_idxActive].name = "SuiJiPP";
		// After this the piece that jumped forward is the active one, and the clone is the one
		// waiting.
		m_idxActive = idx;
	}
	public void UserSwapPP(){
		// Uses the same guard as firing: both flags must be clear.
		if (m_bPlaying [0] || m_bPlaying [1]) {
			return;
		}
		// Both flags are raised before the tweens start, and each completion callback clears only
		// its own slot.
		m_bPlaying [0] = true;
		m_bPlaying [1] = true;
		// Only the index flips. The array entries keep their objects, which trade screen positions
		// through the tweens.
		m_idxActive = (m_idxActive == 1) ? 0 : 1;
		// Slot 0's position is captured before either piece moves, so the two pieces trade places
		// exactly.
		Vector3 v3 = m_imgSwap [0].transform.localPosition;
		m_imgSwap [0].GetComponent<PPAttribute> ().m_gmTrail.SetActive (true);
		m_imgSwap [1].GetComponent<PPAttribute> ().m_gmTrail.SetActive (true);
		m_imgSwap [0].transform.DOLocalJump (m_imgSwap [1].transform.localPosition, m_fJumpH, 0, 0.5f).OnComplete (() => 
			{
				m_imgSwap [0].GetComponent<PPAttribute> ().m_gmTrail.SetActive (false);
				m_bPlaying [0] = false;
			}
		);
		m_imgSwap [1].transform.DOLocalJump (v3, m_fJumpH, 0, 0.5f).OnComplete (() => 
			{
				m_imgSwap [1].GetComponent<PPAttribute> ().m_gmTrail.SetActive (false);
				m_bPlaying [1] = false;
			}
		);
	}
	//设置随机障碍物的坐标
	public void AddPPFromV(int idx, Vector2 v2, GameObject img){
		//存储可能放障碍物的坐标
		SortedList<float, tagAddPPPos> listPos = new SortedList<float, tagAddPPPos> (Comparer<float>.Create ((a, b) => a < b ? -1 : 1));
		// idx is the key of the cell that was hit and v2 its position. Its key % 19 class decides
		// which neighbour slots exist: neighbours are always at ±1, ±9 and ±10, but edge cells
		// lack some of them.
		int nYu = idx % m_nYuShu;
		// Last cell of a 9-cell row: every neighbour except +1 exists. Each free one is scored by
		// its Manhattan distance to where the piece is now.
		if (nYu == 0) {	//左列
			//获取左上角的4宫18点
			Vector2 vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos,idx + 9));
			}
			//左边的3宫19点
			vPos = new Vector2 (v2.x - m_fBianSize, v2.y);
			if (!m_mapPPs.ContainsKey (idx - 1)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 1));
			}
			//左下角的3宫20点
			vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 10));
			}
			//右下角的2宫21点
			vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 9));
			}
			//右上角的2宫22点
			vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 10));
			}

		} else if (nYu == 1) {	//左二列
			//右上角的2宫13点
			Vector2 vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 9));
			}
			//右边的2宫14点
			vPos = new Vector2 (v2.x + m_fBianSize, v2.y);
			if (!m_mapPPs.ContainsKey (idx + 1)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 1));
			}
			//右下角的2宫15点
			vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 10));
			}
		} else if (nYu == 10) {
			//左边的3宫10点
			Vector2 vPos = new Vector2 (v2.x - m_fBianSize, v2.y);
			if (!m_mapPPs.ContainsKey (idx - 1)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 1));
			}
			//左下角的3宫11点
			vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 9));
			}
			//左上角的3宫12点
			vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 10));
			}
		} else if (nYu == 11) {
			//左下角的3宫11点
			Vector2 vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 9));
			}
			//左上角的3宫12点
			vPos = new Vector2 (v2.x - m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 10));
			}
			//右上角的2宫13点
			vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y + m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx - 9)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 9));
			}
			//右边的2宫14点
			vPos = new Vector2 (v2.x + m_fBianSize, v2.y);
			if (!m_mapPPs.ContainsKey (idx + 1)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 1));
			}
			//右下角的2宫15点
			vPos = new Vector2 (v2.x + m_fBianSize/2f, v2.y - m_fRowHeight);
			if (!m_mapPPs.ContainsKey (idx + 10)) {
				listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 10));
			}
		} else {
			//左上
			if (img.transform.localPosition.x <= v2.x && img.transform.localPosition.y <= v2.y) {
				Vector2 vPos = new Vector2 (v2.x - m_fBianSize, v2.y);
				if (!m_mapPPs.ContainsKey (idx - 1)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 1));
				}
				vPos = new Vector2 (v2.x - m_fBianSize / 2f, v2.y - m_fRowHeight);
				if (!m_mapPPs.ContainsKey (idx + 9)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 9));
				}
			} else if(img.transform.localPosition.x <= v2.x && img.transform.localPosition.y >= v2.y) {	//左下
				Vector2 vPos = new Vector2 (v2.x - m_fBianSize, v2.y);
				if (!m_mapPPs.ContainsKey (idx - 1)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 1));
				}
				vPos = new Vector2 (v2.x - m_fBianSize / 2f, v2.y + m_fRowHeight);
				if (!m_mapPPs.ContainsKey (idx - 10)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 10));
				}
			}else if(img.transform.localPosition.x >= v2.x && img.transform.localPosition.y >= v2.y) {	//右下
				Vector2 vPos = new Vector2 (v2.x + m_fBianSize / 2f, v2.y + m_fRowHeight);
				if (!m_mapPPs.ContainsKey (idx - 9)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx - 9));
				}
				vPos = new Vector2 (v2.x + m_fBianSize, v2.y);
				if (!m_mapPPs.ContainsKey (idx + 1)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 1));
				}
			}else if(img.transform.localPosition.x >= v2.x && img.transform.localPosition.y <= v2.y) {	//右上
				Vector2 vPos = new Vector2 (v2.x + m_fBianSize, v2.y);
				if (!m_mapPPs.ContainsKey (idx + 1)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 1));
				}
				vPos = new Vector2 (v2.x + m_fBianSize / 2f, v2.y - m_fRowHeight);
				if (!m_mapPPs.ContainsKey (idx + 10)) {
					listPos.Add (Mathf.Abs(img.transform.localPosition.x - vPos.x) + Mathf.Abs(img.transform.localPosition.y - vPos.y), new tagAddPPPos (vPos, idx + 10));
				}
			}
		}
		// With every candidate slot occupied, the piece is left where it is and is not registered
		// in the map.
		if (listPos.Count <= 0) {	//就是没发现找啥
			return;
		}
		// The nearest free slot wins, and the piece snaps to its exact grid position with rotation
		// cleared.
		img.transform.localPosition = listPos.Values [0].v2;
		img.transform.eulerAngles = Vector3.zero;
		//稍后判断死亡标志
		if (img.transform.localPosition.y - m_sliderJinDu.transform.localPosition.y <= m_fBianSize / 2f) {
			m_bLose = true;
			return;
		}
		// The new key has to be on the component before CheckPPDestroy, which starts from the
		// piece's m_idx.
		img.GetComponent<PPAttribute_s> ().m_idx = listPos.Values [0].idx;
		//判断附近是否有相同类型的障碍物
		ArrayList array = new ArrayList ();
		string str = img.GetComponent<Image> ().sprite.name;
		// The piece is not in the map yet, so the returned group lists only the matching cells
		// already on the board.
		CheckPPDestroy (img, ref array, ref str);
		// The +1 counts the new piece itself, so two matching neighbours are enough to clear.
		if (array.Count + 1 >= 3) {	//1、障碍物移除
			//需要移除障碍物
			for (int i = 0; i < array.Count; i++) {
				int idx1 = (int)array [i];
				GameObject gm = m_mapPPs[idx1];
				// Each key leaves the map at once, before its 0.5 s shrink tween ends, so the
				// following searches already treat the cell as empty. Its collider is switched off
				// for the same interval.
				m_mapPPs.Remove (idx1);
				gm.GetComponent<Collider2D> ().enabled = false;
				Tweener twe = gm.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
				gm.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
				twe.OnComplete (() => 
					{
						Destroy (gm);
					});
			}
			img.GetComponent<Collider2D>().enabled = false;
			Tweener two = img.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
			img.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
			two.OnComplete (() => 
				{
					Destroy (img);
				});
			//寻找高点
			int iTopPoint = listPos.Values [0].idx;
			ArrayList arrayTop = new ArrayList ();
			// Starting from the landing slot and from every removed cell, FindHighPoint walks the
			// pieces still on the board and keeps the smallest key it reaches, which is the
			// topmost cell of what remains connected.
			FindHighPoint (listPos.Values [0].idx, ref iTopPoint, ref arrayTop);
			//暂定最高点
			for (int i = 0; i < array.Count; i++) {
				// A removed key can also be the topmost point, even though it is no longer on the
				// board.
				iTopPoint = iTopPoint > (int)array [i] ? (int)array [i] : iTopPoint;
				FindHighPoint ((int)array [i], ref iTopPoint, ref arrayTop);
			}
			//在array上添加从该处下坠数组
			TuoLuoChuLi (ref array, iTopPoint);
		} else {	//2、增加障碍物
			// No match: the piece joins the board under its snapped key.
			m_mapPPs.Add (listPos.Values [0].idx, img);
		}
	}
	//获取最高点
	public void FindHighPoint(int idxCurrent, ref int iHigh, ref ArrayList arrayHigh){
		// Depth-first walk over occupied neighbours. arrayHigh is the visited list, and iHigh ends
		// as the smallest key reached, the topmost cell because keys grow downwards.
		int nYu = idxCurrent % m_nYuShu;
		for (int i = 0; i < 6; i++) {
			// Edge cells skip the offsets that would wrap into another row: the last 9-row cell
			// skips +1; the first 10-row cell skips -1, +9 and -10; the last 10-row cell skips +1,
			// +10 and -9; the first 9-row cell skips -1.
			if (nYu == 0 && i == 3) {
				continue;
			}
			if (nYu == 1 && (i == 0 || i == 5 || i == 1)) {
				continue;
			}
			if (nYu == 10 && (i == 3 || i == 4 || i == 2)) {
				continue;
			}
			if (nYu == 11 && i == 0) {
				continue;
			}

			// Directions 0-5 map to offsets -1, -10, -9, +1, +10 and +9.
			int iOff = 0;
			if (i == 0) {	//左上
				iOff = -1;
			}else if (i == 1) {	//左
				iOff = -10;
			}else if (i == 2) {	//左下
				iOff = -9;
			}else if (i == 3) {	//右下
				iOff = 1;
			}else if (i == 4) {	//右
				iOff = 10;
			}else if (i == 5) {	//右上
				iOff = 9;
			}
			if (iOff == 0) {
				continue;
			}
			int idx = idxCurrent + iOff;
			// Empty slots and visited cells stop the walk. The start key itself is not marked
			// visited, so it can be reached again if it is still on the board.
			if (arrayHigh.Contains (idx) || !m_mapPPs.ContainsKey (idx)) {
				continue;
			}
			if (iHigh > idx) {
				iHigh = idx;
			}
			arrayHigh.Add (idx);
			// The recursion depth grows with the size of the connected group.
			FindHighPoint (idx, ref iHigh, ref arrayHigh);
		} 
	}
	//检测是否有可消除障碍物
	public void CheckPPDestroy(GameObject img, ref ArrayList array, ref string strName){
		// Flood fill by sprite name over the same neighbour pattern as the other searches. array
		// collects every matching key found and doubles as the visited list.
		int idxC = img.GetComponent<PPAttribute_s> ().m_idx;
		// This branch chooses which of ±1, ±9 and ±10 exist for this cell, so an edge cell never
		// links to the far end of another row.
		int nYu = idxC % m_nYuShu;
		if (nYu == 0) {	//左列
			//左边的3宫19点
			if (array.IndexOf (idxC - 1) == -1 && m_mapPPs.ContainsKey (idxC - 1)) {
				if (m_mapPPs [idxC - 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 1);
					CheckPPDestroy (m_mapPPs [idxC - 1], ref array, ref strName);
				}
			}
			//左下角的3宫20点
			if (array.IndexOf (idxC - 10) == -1 && m_mapPPs.ContainsKey (idxC - 10)) {
				if (m_mapPPs [idxC - 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 10);
					CheckPPDestroy (m_mapPPs [idxC - 10], ref array, ref strName);
				}
			}
			//右下角的2宫21点
			if (array.IndexOf (idxC - 9) == -1 && m_mapPPs.ContainsKey (idxC - 9)) {
				if (m_mapPPs [idxC - 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 9);
					CheckPPDestroy (m_mapPPs [idxC - 9], ref array, ref strName);
				}
			}
			//右上角的2宫22点
			if (array.IndexOf (idxC + 10) == -1 && m_mapPPs.ContainsKey (idxC + 10)) {
				if (m_mapPPs [idxC + 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 10);
					CheckPPDestroy (m_mapPPs [idxC + 10], ref array, ref strName);
				}
			}
			//左上角的4宫18点
			if (array.IndexOf (idxC + 9) == -1 && m_mapPPs.ContainsKey (idxC + 9)) {
				if (m_mapPPs [idxC + 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 9);
					CheckPPDestroy (m_mapPPs [idxC + 9], ref array, ref strName);
				}
			}

		} else if (nYu == 1) {	//左二列
			//右上角的2宫13点
			if (array.IndexOf (idxC - 9) == -1 && m_mapPPs.ContainsKey (idxC - 9)) {
				if (m_mapPPs [idxC - 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 9);
					CheckPPDestroy (m_mapPPs [idxC - 9], ref array, ref strName);
				}
			}
			//右边的2宫14点
			if (array.IndexOf (idxC + 1) == -1 && m_mapPPs.ContainsKey (idxC + 1)) {
				if (m_mapPPs [idxC + 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 1);
					CheckPPDestroy (m_mapPPs [idxC + 1], ref array, ref strName);
				}
			}
			//右下角的2宫15点
			if (array.IndexOf (idxC + 10) == -1 && m_mapPPs.ContainsKey (idxC + 10)) {
				if (m_mapPPs [idxC + 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 10);
					CheckPPDestroy (m_mapPPs [idxC + 10], ref array, ref strName);
				}
			}
		} else if (nYu == 10) {	//靠右第二列
			//左边的3宫10点
			if (array.IndexOf (idxC - 1) == -1 && m_mapPPs.ContainsKey (idxC - 1)) {
				if (m_mapPPs [idxC - 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 1);
					CheckPPDestroy (m_mapPPs [idxC - 1], ref array, ref strName);
				}
			}
			//左下角的3宫11点
			if (array.IndexOf (idxC - 10) == -1 && m_mapPPs.ContainsKey (idxC - 10)) {
				if (m_mapPPs [idxC - 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 10);
					CheckPPDestroy (m_mapPPs [idxC - 10], ref array, ref strName);
				}
			}
			//左上角的3宫12点
			if (array.IndexOf (idxC + 9) == -1 && m_mapPPs.ContainsKey (idxC + 9)) {
				if (m_mapPPs [idxC + 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 9);
					CheckPPDestroy (m_mapPPs [idxC + 9], ref array, ref strName);
				}
			}
		} else if (nYu == 11) {	//靠右第一列
			//左下角的3宫11点
			if (array.IndexOf (idxC - 10) == -1 && m_mapPPs.ContainsKey (idxC - 10)) {
				if (m_mapPPs [idxC - 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 10);
					CheckPPDestroy (m_mapPPs [idxC - 10], ref array, ref strName);
				}
			}
			//左上角的3宫12点
			if (array.IndexOf (idxC - 9) == -1 && m_mapPPs.ContainsKey (idxC - 9)) {
				if (m_mapPPs [idxC - 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 9);
					CheckPPDestroy (m_mapPPs [idxC - 9], ref array, ref strName);
				}
			}
			//右上角的2宫13点
			if (array.IndexOf (idxC + 1) == -1 && m_mapPPs.ContainsKey (idxC + 1)) {
				if (m_mapPPs [idxC + 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 1);
					CheckPPDestroy (m_mapPPs [idxC + 1], ref array, ref strName);
				}
			}
			//右边的2宫14点
			if (array.IndexOf (idxC + 10) == -1 && m_mapPPs.ContainsKey (idxC + 10)) {
				if (m_mapPPs [idxC + 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 10);
					CheckPPDestroy (m_mapPPs [idxC + 10], ref array, ref strName);
				}
			}
			//右下角的2宫15点
			if (array.IndexOf (idxC + 9) == -1 && m_mapPPs.ContainsKey (idxC + 9)) {
				if (m_mapPPs [idxC + 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 9);
					CheckPPDestroy (m_mapPPs [idxC + 9], ref array, ref strName);
				}
			}
		} else {	//其他
			//左边的3宫19点
			if (array.IndexOf (idxC - 1) == -1 && m_mapPPs.ContainsKey (idxC - 1)) {
				if (m_mapPPs [idxC - 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 1);
					CheckPPDestroy (m_mapPPs [idxC - 1], ref array, ref strName);
				}
			}
			//左下角的3宫20点
			if (array.IndexOf (idxC - 10) == -1 && m_mapPPs.ContainsKey (idxC - 10)) {
				if (m_mapPPs [idxC - 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 10);
					CheckPPDestroy (m_mapPPs [idxC - 10], ref array, ref strName);
				}
			}
			//右下角的2宫21点
			if (array.IndexOf (idxC - 9) == -1 && m_mapPPs.ContainsKey (idxC - 9)) {
				if (m_mapPPs [idxC - 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC - 9);
					CheckPPDestroy (m_mapPPs [idxC - 9], ref array, ref strName);
				}
			}
			//右上角的2宫22点
			if (array.IndexOf (idxC + 1) == -1 && m_mapPPs.ContainsKey (idxC + 1)) {
				if (m_mapPPs [idxC + 1].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 1);
					CheckPPDestroy (m_mapPPs [idxC + 1], ref array, ref strName);
				}
			}
			//左上角的4宫18点
			if (array.IndexOf (idxC + 10) == -1 && m_mapPPs.ContainsKey (idxC + 10)) {
				if (m_mapPPs [idxC + 10].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 10);
					CheckPPDestroy (m_mapPPs [idxC + 10], ref array, ref strName);
				}
			}
			//右上角的2宫22点
			if (array.IndexOf (idxC + 9) == -1 && m_mapPPs.ContainsKey (idxC + 9)) {
				if (m_mapPPs [idxC + 9].GetComponent<Image> ().sprite.name == strName) {
					array.Add (idxC + 9);
					CheckPPDestroy (m_mapPPs [idxC + 9], ref array, ref strName);
				}
			}
		}
	}
	//应该递归获取指定的障碍物上部正6边形的7点位置（不包含highIdx的障碍物）
	public bool CheckPPDropDestroy(ref ArrayList array, int idx, int iLowIdx){
		// Returns true as soon as the walk from idx over occupied cells reaches iLowIdx or any
		// cell in iLowIdx's row, meaning the group is still anchored. Returns false after the
		// whole reachable group is exhausted, and array then holds every cell visited.
		int nYu = idx % m_nYuShu;
		if (nYu == 0) {	//左列
			//左边的3宫19点
			if (array.IndexOf (idx - 1) == -1 && m_mapPPs.ContainsKey (idx - 1)) {
				// The key is read back from the neighbour's component rather than taken from the
				// offset.
				int m = m_mapPPs [idx - 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				// Same row means same (idx - 1) / 19 band and same half: (idx - 1) % 19 + 1 up to
				// 10 is the 10-cell row, above 10 the 9-cell row.
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				// Only cells outside the anchoring row are collected, so a false result leaves
				// array holding exactly the cut-off group.
				array.Add (idx - 1);
				if (CheckPPDropDestroy (ref array, idx - 1, iLowIdx)) {
					return true;
				}
			}
			//左下角的3宫20点
			if (array.IndexOf (idx - 10) == -1 && m_mapPPs.ContainsKey (idx - 10)) {
				int m = m_mapPPs [idx - 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 10);
				if (CheckPPDropDestroy (ref array, idx - 10, iLowIdx)) {
					return true;
				}
			}
			//右下角的2宫21点
			if (array.IndexOf (idx - 9) == -1 && m_mapPPs.ContainsKey (idx - 9)) {
				int m = m_mapPPs [idx - 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 9);
				if (CheckPPDropDestroy (ref array, idx - 9, iLowIdx)) {
					return true;
				}
			}
			//右上角的2宫22点
			if (array.IndexOf (idx + 10) == -1 && m_mapPPs.ContainsKey (idx + 10)) {
				int m = m_mapPPs [idx + 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 10);
				if (CheckPPDropDestroy (ref array, idx + 10, iLowIdx)) {
					return true;
				}
			}
			//左上角的4宫18点
			if (array.IndexOf (idx + 9) == -1 && m_mapPPs.ContainsKey (idx + 9)) {
				int m = m_mapPPs [idx + 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 9);
				if (CheckPPDropDestroy (ref array, idx + 9, iLowIdx)) {
					return true;
				}
			}
		} else if (nYu == 1) {	//左二列
			//右上角的2宫13点
			if (array.IndexOf (idx - 9) == -1 && m_mapPPs.ContainsKey (idx - 9)) {
				int m = m_mapPPs [idx - 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 9);
				if (CheckPPDropDestroy (ref array, idx - 9, iLowIdx)) {
					return true;
				}
			}
			//右边的2宫14点
			if (array.IndexOf (idx + 1) == -1 && m_mapPPs.ContainsKey (idx + 1)) {
				int m = m_mapPPs [idx + 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 1);
				if (CheckPPDropDestroy (ref array, idx + 1, iLowIdx)) {
					return true;
				}
			}
			//右下角的2宫15点
			if (array.IndexOf (idx + 10) == -1 && m_mapPPs.ContainsKey (idx + 10)) {
				int m = m_mapPPs [idx + 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 10);
				if (CheckPPDropDestroy (ref array, idx + 10, iLowIdx)) {
					return true;
				}
			}
		} else if (nYu == 10) {	//靠右第二列
			//左边的3宫10点
			if (array.IndexOf (idx - 1) == -1 && m_mapPPs.ContainsKey (idx - 1)) {
				int m = m_mapPPs [idx - 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 1);
				if (CheckPPDropDestroy (ref array, idx - 1, iLowIdx)) {
					return true;
				}
			}
			//左下角的3宫11点
			if (array.IndexOf (idx - 10) == -1 && m_mapPPs.ContainsKey (idx - 10)) {
				int m = m_mapPPs [idx - 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 10);
				if (CheckPPDropDestroy (ref array, idx - 10, iLowIdx)) {
					return true;
				}
			}
			//左上角的3宫12点
			if (array.IndexOf (idx + 9) == -1 && m_mapPPs.ContainsKey (idx + 9)) {
				int m = m_mapPPs [idx + 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 9);
				if (CheckPPDropDestroy (ref array, idx + 9, iLowIdx)) {
					return true;
				}

			}
		} else if (nYu == 11) {	//靠右第一列
			//左下角的3宫11点
			if (array.IndexOf (idx - 10) == -1 && m_mapPPs.ContainsKey (idx - 10)) {
				int m = m_mapPPs [idx - 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 10);
				if (CheckPPDropDestroy (ref array, idx - 10, iLowIdx)) {
					return true;
				}
			}
			//左上角的3宫12点
			if (array.IndexOf (idx - 9) == -1 && m_mapPPs.ContainsKey (idx - 9)) {
				int m = m_mapPPs [idx - 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 9);
				if (CheckPPDropDestroy (ref array, idx - 9, iLowIdx)) {
					return true;
				}
			}
			//右上角的2宫13点
			if (array.IndexOf (idx + 1) == -1 && m_mapPPs.ContainsKey (idx + 1)) {
				int m = m_mapPPs [idx + 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 1);
				if (CheckPPDropDestroy (ref array, idx + 1, iLowIdx)) {
					return true;
				}
			}
			//右边的2宫14点
			if (array.IndexOf (idx + 10) == -1 && m_mapPPs.ContainsKey (idx + 10)) {
				int m = m_mapPPs [idx + 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 10);
				if (CheckPPDropDestroy (ref array, idx + 10, iLowIdx)) {
					return true;
				}
			}
			//右下角的2宫15点
			if (array.IndexOf (idx + 9) == -1 && m_mapPPs.ContainsKey (idx + 9)) {
				int m = m_mapPPs [idx + 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 9);
				if (CheckPPDropDestroy (ref array, idx + 9, iLowIdx)) {
					return true;
				}
			}
		} else {	//其他
			//左边的3宫19点
			if (array.IndexOf (idx - 1) == -1 && m_mapPPs.ContainsKey (idx - 1)) {
				int m = m_mapPPs [idx - 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 1);
				if (CheckPPDropDestroy (ref array, idx - 1, iLowIdx)) {
					return true;
				}
			}
			//左下角的3宫20点
			if (array.IndexOf (idx - 10) == -1 && m_mapPPs.ContainsKey (idx - 10)) {
				int m = m_mapPPs [idx - 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 10);
				if (CheckPPDropDestroy (ref array, idx - 10, iLowIdx)) {
					return true;
				}
			}
			//右下角的2宫21点
			if (array.IndexOf (idx - 9) == -1 && m_mapPPs.ContainsKey (idx - 9)) {
				int m = m_mapPPs [idx - 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx - 9);
				if (CheckPPDropDestroy (ref array, idx - 9, iLowIdx)) {
					return true;
				}
			}
			//右上角的2宫13点
			if (array.IndexOf (idx + 1) == -1 && m_mapPPs.ContainsKey (idx + 1)) {
				int m = m_mapPPs [idx + 1].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 1);
				if (CheckPPDropDestroy (ref array, idx + 1, iLowIdx)) {
					return true;
				}
			}
			//右边的2宫14点
			if (array.IndexOf (idx + 10) == -1 && m_mapPPs.ContainsKey (idx + 10)) {
				int m = m_mapPPs [idx + 10].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 10);
				if (CheckPPDropDestroy (ref array, idx + 10, iLowIdx)) {
					return true;
				}
			}
			//右下角的2宫15点
			if (array.IndexOf (idx + 9) == -1 && m_mapPPs.ContainsKey (idx + 9)) {
				int m = m_mapPPs [idx + 9].GetComponent<PPAttribute_s> ().m_idx;
				int m1 = (m - 1) / m_nYuShu;
				int m2 = (iLowIdx - 1) / m_nYuShu;
				int m3 = (m - 1) % m_nYuShu + 1;
				int m4 = (iLowIdx - 1) % m_nYuShu + 1;
				if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
					return true;
				}
				array.Add (idx + 9);
				if (CheckPPDropDestroy (ref array, idx + 9, iLowIdx)) {
					return true;
				}
			}
		}
		// No route to the anchoring row was found from here.
		return false;
	}
	//已确定降落死亡障碍物执行函数
	public void TuoLuoChuLi(ref ArrayList array, int iLowIdx){
		//播放声音
		if (m_audioPZ) {
			m_audioPZ.Play ();
		}
		// listDiao gathers every cut-off group found; listArray holds the group being tested for
		// one neighbour.
		ArrayList listDiao = new ArrayList ();
		ArrayList listArray = new ArrayList ();
		// array holds the cells just removed. Pieces that hung from them can only be next to those
		// cells, so the search starts from their neighbours.
		for (int j = 0; j < array.Count; j++) {
			int nYu = (int)array [j] % m_nYuShu;
			for (int i = 0; i < 6; i++) {
				// Cleared for every direction, so each neighbour's group is tested from scratch.
				listArray.Clear ();
				// These skips are the same edge rules as in FindHighPoint.
				if (nYu == 0 && i == 3) {
					continue;
				}
				if (nYu == 1 && (i == 0 || i == 5 || i == 1)) {
					continue;
				}
				if (nYu == 10 && (i == 3 || i == 4 || i == 2)) {
					continue;
				}
				if (nYu == 11 && i == 0) {
					continue;
				}

				int iOff = 0;
				if (i == 0) {	//左上
					iOff = -1;
				}else if (i == 1) {	//左
					iOff = -10;
				}else if (i == 2) {	//左下
					iOff = -9;
				}else if (i == 3) {	//右下
					iOff = 1;
				}else if (i == 4) {	//右
					iOff = 10;
				}else if (i == 5) {	//右上
					iOff = 9;
				}
				if (iOff == 0) {
					continue;
				}
				// The anchoring cell itself is never a candidate to drop.
				if ((int)array [j] + iOff == iLowIdx || listArray.IndexOf ((int)array [j] + iOff) != -1) {
					continue;
				}
				// Empty or already removed slots have nothing to drop.
				if (m_mapPPs.ContainsKey ((int)array [j] + iOff)) {
					int m = m_mapPPs [(int)array [j] + iOff].GetComponent<PPAttribute_s> ().m_idx;
					int m1 = (m - 1) / m_nYuShu;
					int m2 = (iLowIdx - 1) / m_nYuShu;
					int m3 = (m - 1) % m_nYuShu + 1;
					int m4 = (iLowIdx - 1) % m_nYuShu + 1;
					// A neighbour in the anchoring row stays.
					if (m == iLowIdx || (m1 == m2 && ((m3 <= 10 && m4 <= 10) || (m3 > 10 && m4 > 10)))) {	//高低点处于一条线上
						continue;
					}
					listArray.Add ((int)array [j] + iOff);
					// A true result means the neighbour still reaches the anchoring row, so its
					// group stays.
					if (CheckPPDropDestroy (ref listArray, (int)array [j] + iOff, iLowIdx)) {
						continue;
					}
				} else {
					continue;
				}
				// The whole cut-off group is queued. A cell reached from several removed cells can
				// be queued more than once; ArrayPPDestroy ignores the repeats.
				for (int m = 0; m < listArray.Count; m++) {
					listDiao.Add (listArray [m]);
				}
			}
		}
		//销毁
		ArrayPPDestroy (ref listDiao);
	}
	/// <summary>
	/// Shrinks and destroys every piece on the board. Clearing the map makes Update take the win
	/// branch on its next frame.
	/// </summary>
	public void AllPPDestroy(){
		//			加特效并销毁
		foreach (GameObject gm in m_mapPPs.Values) {
			gm.GetComponent<Collider2D> ().enabled = false;
			Tweener twe = gm.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
			gm.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
			twe.OnComplete (() => 
				{
					Destroy (gm);
				});
		}
		// The map is cleared at once, while the tweens still hold their own references to the
		// objects they will destroy.
		m_mapPPs.Clear ();
	}
	/// <summary>
	/// Removes every listed key still on the board with the same shrink-and-destroy effect used for
	/// matches. Keys already gone, including repeats in the list, are skipped.
	/// </summary>
	public void ArrayPPDestroy(ref ArrayList array){
		for (int i = 0; i < array.Count; i++) {
			// This check makes repeated or stale keys harmless.
			if (m_mapPPs.ContainsKey ((int)array [i])) {
				int idx = (int)array [i];
				GameObject gm = m_mapPPs[idx];
				m_mapPPs.Remove (idx);
				gm.GetComponent<Collider2D> ().enabled = false;
				Tweener twe = gm.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
				gm.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
				twe.OnComplete (() => 
					{
						Destroy (gm);
					});
			}
		}
	}
	//障碍物拉下来将坐标归位到正方形画布上来
	public void TopPPPos(GameObject gm){
		// Columns are measured from the ad image's left edge at -width / 2.
		float width = m_imgAd.GetComponent<RectTransform> ().rect.width;
		// The column index comes from truncating toward zero. Example: width 480, side 48, x =
		// -200 gives (240 - 200) / 48 = 0.83, so the index is 0.
		int idxCeshu = (int)((width / 2f + gm.transform.localPosition.x) / m_fBianSize);
		float fPosLeft = idxCeshu * m_fBianSize - width/2f - m_fBianSize/2f;
		float fPosRight = (idxCeshu + 1) * m_fBianSize - width/2f - m_fBianSize/2f;
		Vector2 v2 = new Vector2 ();
		// Of the two neighbouring column centres the nearer one wins. Continuing the example, left
		// = -264 and right = -216; -200 is closer to -216, so x becomes -216 and the key becomes
		// 1.
		if (Mathf.Abs (gm.transform.localPosition.x - fPosLeft) < Mathf.Abs (gm.transform.localPosition.x - fPosRight)) {
			v2.x = fPosLeft;
		} else {
			v2.x = fPosRight;
			idxCeshu = idxCeshu + 1;
		}
		// The top-row key equals the column number, matching the 1-10 keys Start gives the first
		// row.
		gm.GetComponent<PPAttribute_s> ().m_idx = idxCeshu;
		// The piece sits half a cell below the bottom edge of the ad image.
		v2.y = m_imgAd.transform.localPosition.y - m_imgAd.GetComponent<RectTransform> ().rect.height / 2f - m_fBianSize/2f;
		gm.transform.localPosition = v2;
		gm.transform.eulerAngles = Vector3.zero;
		//检测是否死亡
		if (gm.transform.localPosition.y - m_sliderJinDu.transform.localPosition.y <= m_fBianSize / 2f) {
			m_bLose = true;
			return;
		}
		//判断附近是否有相同类型的障碍物
		ArrayList array = new ArrayList ();
		string str = gm.GetComponent<Image> ().sprite.name;
		// Matching and removal follow the same steps as in AddPPFromV, starting from the top-row
		// key.
		CheckPPDestroy (gm, ref array, ref str);
		if (array.Count + 1 >= 3) {	//1、障碍物移除
			//需要移除障碍物
			for (int i = 0; i < array.Count; i++) {
				int idx1 = (int)array [i];
				GameObject gm1 = m_mapPPs[idx1];
				m_mapPPs.Remove (idx1);
				gm1.GetComponent<Collider2D> ().enabled = false;
				Tweener twe = gm1.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
				gm1.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
				twe.OnComplete (() => 
					{
						Destroy (gm1);
					});
			}
			gm.GetComponent<Collider2D>().enabled = false;
			Tweener two = gm.transform.DOScale (new Vector3(0f, 0f, 0f), 0.5f);
			gm.GetComponent<PPAttribute_s> ().m_gmTrail.SetActive (true);
			two.OnComplete (() => 
				{
					Destroy (gm);
				});
			//寻找高点
			int iTopPoint = idxCeshu;
			ArrayList arrayTop = new ArrayList ();
			// The topmost cell reached from the new piece and from the removed cells becomes the
			// anchor for the drop check.
			FindHighPoint (idxCeshu, ref iTopPoint, ref arrayTop);
			//暂定最高点
			for (int i = 0; i < array.Count; i++) {
				iTopPoint = iTopPoint > (int)array [i] ? (int)array [i] : iTopPoint;
				FindHighPoint ((int)array [i], ref iTopPoint, ref arrayTop);
			}
			//在array上添加从该处下坠数组
			TuoLuoChuLi (ref array, iTopPoint);
		} else {	//2、增加障碍物
			// No match: the piece is registered under its column key.
			m_mapPPs.Add (idxCeshu, gm);
		}
	}
	//返回按钮
	public void BtnHome(){
		// Loads the first scene in the build order.
		SceneManager.LoadScene (0);
	}
	//再来按钮
	public void BtnRefresh(){
		// Reloads the current scene, so Start rebuilds the board for the same level index.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}
	//下一关
	public void BtnNext(){
		int idxNext = GLevelsIni.g_iActiveLevelIdx + 1;
		// On the last level nothing happens; otherwise the shared level index advances and the
		// scene reloads with the next layout.
		if (idxNext < LevelManage.MAX_LEVELS_CT) {
			GLevelsIni.g_iActiveLevelIdx = idxNext;
			SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
		}
	}
	//从暂停菜单返回
	public void BtnClosePause(){
		// Clears the same flag that Escape toggles in Update, so either one resumes the countdown.
		m_pause = false;
		m_gmPause.SetActive (false);
	}
}
