/*
 * Keeps audio state across scenes: Start restores music and effect state from PlayerPrefs, and
 * each toggle handler flips the stored flag, the audio sources and the button sprite together.
 */
using UnityEngine;

public class SoundManage : MonoBehaviour {

	public AudioSource m_audioBgMusic;
	public AudioSource m_audioSoundPZ;
	public AudioSource m_audioSoundFS;
	/// <summary>
	/// Index 0 holds the sprite for the on state and index 1 the one for off, matching the stored
	/// flag value.
	/// </summary>
	public Sprite[] m_imgBgMusic = new Sprite[2];
	public Sprite[] m_imgSound = new Sprite[2];

	/// <summary>
	/// PlayerPrefs keys: a stored 0 or a missing key means on, and 1 means off.
	/// </summary>
	public static string m_strBgMusic = "BgMusicIni";
	public static string m_strSound = "SoundIni";
	// Use this for initialization
	void Start () {
		// Keeps this object alive across scene loads, so other scenes find it by tag instead of
		// creating another.
		DontDestroyOnLoad (gameObject);
		int ret = PlayerPrefs.GetInt (m_strBgMusic, 0);
		if (ret == 0) {
			m_audioBgMusic.Play ();
		}
		else {
			m_audioBgMusic.Stop ();
		}
		ret = PlayerPrefs.GetInt (m_strSound, 0);
		if (ret == 0) {
			m_audioSoundFS.mute = false;
			m_audioSoundPZ.mute = false;
		}
		else {
			m_audioSoundFS.mute = true;
			m_audioSoundPZ.mute = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void UserBtnBgMusic(UnityEngine.UI.Button btn)
	{
		int ret = PlayerPrefs.GetInt (m_strBgMusic, 0);
		if (ret == 0) {
			PlayerPrefs.SetInt (m_strBgMusic, 1);
			m_audioBgMusic.Stop ();
			btn.GetComponent<UnityEngine.UI.Image> ().sprite = m_imgBgMusic [1];
		} else {
			PlayerPrefs.SetInt (m_strBgMusic, 0);
			m_audioBgMusic.Play ();
			btn.GetComponent<UnityEngine.UI.Image> ().sprite = m_imgBgMusic [0];
		}
	}

	public void UserBtnSound(UnityEngine.UI.Button btn)
	{
		int ret = PlayerPrefs.GetInt (m_strSound, 0);
		// For example, a stored 0 becomes 1, both effect sources mute, and the button shows
		// m_imgSound[1].
		if (ret == 0) {
			PlayerPrefs.SetInt (m_strSound, 1);
			m_audioSoundFS.mute = true;
			m_audioSoundPZ.mute = true;
			btn.GetComponent<UnityEngine.UI.Image> ().sprite = m_imgSound [1];
		} else {
			PlayerPrefs.SetInt (m_strSound, 0);
			m_audioSoundFS.mute = false;
			m_audioSoundPZ.mute = false;
			btn.GetComponent<UnityEngine.UI.Image> ().sprite = m_imgSound [0];
		}
	}
}
