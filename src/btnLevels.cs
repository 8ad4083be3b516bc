using UnityEngine;

public class btnLevels : MonoBehaviour {

	public UnityEngine.UI.Text	m_text;
	public Sprite m_imgLock;
	public Sprite m_imgUnLock;
	public UnityEngine.UI.Image	m_img;
	public Sprite[] m_imgStar = new Sprite[3];
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
