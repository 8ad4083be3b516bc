using UnityEngine;
using UnityEngine.UI;

public class PPTop : MonoBehaviour {
	public Image m_imgBG;

	//飞行的泡泡碰到顶边
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.name.Contains("paopao_xia") || other.name.Contains("SuiJiPP"))
		{
			PPAttribute_s.ToBoardPP(other, m_imgBG);
			m_imgBG.GetComponent<PPManage>().TopPPPos(other.gameObject);
		}
	}
}
