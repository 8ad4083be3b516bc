/*
 * Forwards music and sound button clicks to an existing tagged audio manager without ever creating
 * one, so both handlers do nothing if Start found none.
 */
using UnityEngine;

public class SoundMain2 : MonoBehaviour {

	GameObject	m_audioManage = null;
	// Use this for initialization
	void Start () {
		m_audioManage = GameObject.FindGameObjectWithTag ("AudioManage");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UserBtnBgMusic(UnityEngine.UI.Button btn)
	{
		if (m_audioManage != null) {
			m_audioManage.GetComponent<SoundManage> ().UserBtnBgMusic (btn);
		}
	}

	public void UserBtnSound(UnityEngine.UI.Button btn)
	{
		if (m_audioManage != null) {
			m_audioManage.GetComponent<SoundManage> ().UserBtnSound (btn);
		}
	}
}
