/*
 * Bridges a scene to the persistent audio manager: Start finds the tagged manager object or
 * creates one from the prefab, and both button handlers forward to its SoundManage.
 */
using UnityEngine;

public class SoundInit : MonoBehaviour {

	public GameObject m_audio;
	GameObject	m_audioManage = null;
	// Use this for initialization
	void Start () {
		// Both handlers use m_audioManage, so they work only after Start has run.
		m_audioManage = GameObject.FindGameObjectWithTag ("AudioManage");
		if (m_audioManage == null) {
			m_audioManage = Instantiate (m_audio);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void UserBtnBgMusic(UnityEngine.UI.Button btn)
	{
		m_audioManage.GetComponent<SoundManage> ().UserBtnBgMusic (btn);
	}

	public void UserBtnSound(UnityEngine.UI.Button btn)
	{
		m_audioManage.GetComponent<SoundManage> ().UserBtnSound (btn);
	}
}
