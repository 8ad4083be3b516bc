using UnityEngine;
using UnityEngine.UI;

public class PPAttribute : MonoBehaviour {
    public Image m_imgManage;

    public GameObject m_gmTrail;
    public GameObject m_gmTrail2;
    // Use this for initialization
    void Start () {

        //随机从当前最小颜色到最大颜色中取值
        int rd = Random.Range(GLevelsIni.g_LevelImg2[GLevelsIni.g_iActiveLevelIdx, 0], GLevelsIni.g_LevelImg2[GLevelsIni.g_iActiveLevelIdx, 1]); 
        // Random.Range with ints excludes the upper bound, so the second column is never picked.
        // The sprite array is 0-based, hence rd - 1.
        GetComponent<Image>().sprite = m_imgManage.GetComponent<PPManage>().m_imgPP[rd - 1];
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
