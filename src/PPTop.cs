using UnityEngine;
using UnityEngine.UI;

public class PPTop : MonoBehaviour {
	public Image m_imgBG;

	// A flying bubble reaching the top edge snaps into the top row, like any other.
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.name.Contains("paopao_xia") || other.name.Contains("SuiJiPP"))
		{
			PPAttribute_s.ToBoardPP(other, m_imgBG);
			m_imgBG.GetComponent<PPManage>().TopPPPos(other.gameObject);
		}
	}
}
