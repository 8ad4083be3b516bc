/*
 * Shows the star count saved for the active level, and on the last level swaps the next button for
 * replay.
 */
using UnityEngine;

public class WinShowStar : MonoBehaviour {
	public UnityEngine.UI.Image m_img;
	public UnityEngine.UI.Button m_btnReplay;
	public UnityEngine.UI.Button m_btnNext;
	public Sprite[]	m_star = new Sprite[3];
	// Use this for initialization
	void Start () {
		int ret;
		// The key is the 1-based level number: level index 4 reads key "5", and a stored 2 selects
		// m_star[1].
		ret = PlayerPrefs.GetInt ((GLevelsIni.g_iActiveLevelIdx + 1).ToString (), 0);
		if (ret >= 1 && ret <= 3) {
			m_img.GetComponent<UnityEngine.UI.Image> ().sprite = m_star [ret - 1];
			m_img.gameObject.SetActive (true);
		}

		if ((GLevelsIni.g_iActiveLevelIdx + 1) >= LevelManage.MAX_LEVELS_CT) {
			m_btnNext.gameObject.SetActive (false);
			m_btnReplay.gameObject.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
