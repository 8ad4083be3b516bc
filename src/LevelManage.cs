/*
 * Builds the level-select screen and handles its paging and level launch. Start reads saved
 * progress from PlayerPrefs and clones the template button once per level into a paged grid of 4
 * by 4 per page, with pages side by side. Each unlocked level gets its number and any saved star
 * sprite, and each locked one gets a lock sprite. Start then centres the panel on the page holding
 * the current level. Drag, scrollbar and click callbacks change m_iPageOld, snap the panel or
 * scrollbar to that page, or load the chosen level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class LevelManage : MonoBehaviour {

    public static int MAX_LEVELS_CT = 92;                 //关卡总数，每添加一关，需要修改这里。
    public Button m_btnLevel;
    public GameObject m_panel;
    public Scrollbar m_scrollBar;

    /// <summary>
    /// Number of unlocked levels: level n (1-based) is playable when n-1 is below this value.
    /// </summary>
    private static int g_iCurLevel = 1; //当前进度
    public static string g_strLevel = "current_level";   //PlayerPrefs记录当前进度的key
    /// <summary>
    /// Cached panel rect, which spans six page widths; rt.width / 6 is used as one page width
    /// throughout.
    /// </summary>
    private Rect rt;
    /// <summary>
    /// Panel position captured at drag start and compared in UserEndDrag.
    /// </summary>
    private Vector3 m_v3Old;
    /// <summary>
    /// Index of the page shown, kept between 0 and 5 by the callbacks.
    /// </summary>
    int m_iPageOld;
    /// <summary>
    /// Scrollbar value matching m_iPageOld, stepping 0.2 per page.
    /// </summary>
    float m_vSBar;
    bool m_bDoTween = false;
	// Use this for initialization
	void Start () {
        g_iCurLevel = PlayerPrefs.GetInt(g_strLevel, 1);
        rt = m_panel.GetComponent<RectTransform>().rect;

        int page = 0;

        Rect rtBTN = m_btnLevel.GetComponent<RectTransform>().rect;
        // Splits one page width into four button widths and five equal gaps.
        float fGap = ((rt.width / 6) - rtBTN.width * 4) / 5;
        Vector2 v2Cur = new Vector2(-(rt.width / 2) + fGap + rtBTN.width / 2, rt.height / 2 - fGap - rtBTN.height / 2);
        Vector2 v2Old = v2Cur;
        for (int it = 0; it < LevelManage.MAX_LEVELS_CT; it++)
        {
            // Each 16th level starts a new page. The step 2*gap+width moves from column 4 to
            // column 1 of the next page, because one page equals 5 gaps plus 4 widths.
            if (it % 16 == 0 && it != 0)
            {
                page++;
                v2Cur.x += fGap * 2 + rtBTN.width;
                v2Cur.y = v2Old.y;
                v2Old.x = v2Cur.x;
            }
            else if(it % 4 == 0 && it != 0)
            {
                v2Cur.y -= fGap + rtBTN.height;
                v2Cur.x = v2Old.x;
            }
            else if(it != 0)
            {
                v2Cur.x += fGap + rtBTN.width;
            }

            Button go = GameObject.Instantiate<Button>(m_btnLevel);
            go.transform.SetParent(m_btnLevel.transform.parent);
            go.transform.localPosition = new Vector3(v2Cur.x, v2Cur.y, m_btnLevel.transform.localPosition.z);
            go.transform.localScale = new Vector3(m_btnLevel.transform.localScale.x, m_btnLevel.transform.localScale.y, m_btnLevel.transform.localScale.z);
            if (it < g_iCurLevel)
            {
                // Star count is stored under the 1-based level number. Only 1 to 3 selects a star
                // sprite.
                int nStar = PlayerPrefs.GetInt((it + 1).ToString(), 0);
                if(nStar <= 3 && nStar >= 1)
                {
                    go.GetComponent<btnLevels>().m_img.sprite = go.GetComponent<btnLevels>().m_imgStar[nStar - 1];
                    go.GetComponent<btnLevels>().m_img.gameObject.SetActive(true);
                }
                go.GetComponent<btnLevels>().m_text.text = (it + 1).ToString();
            }
            else
            {
                // Locked buttons are disabled and get empty text, so UserBtnLevelClick never
                // parses them.
                go.GetComponent<Button>().enabled = false;
                go.image.sprite = go.GetComponent<btnLevels>().m_imgLock;
                go.GetComponent<btnLevels>().m_text.text = string.Empty;
            }
            go.gameObject.SetActive(true);
        }
        // For example, progress 20 gives page (20-1)/16 = 1, so the panel shifts one page width
        // left and the scrollbar value becomes 0.2.
        m_iPageOld = (g_iCurLevel - 1) / 16;
        float fWidth = rt.width / 6;
        m_panel.transform.localPosition = new Vector3(rt.width / 2 - fWidth / 2 - m_iPageOld * fWidth, m_panel.transform.localPosition.y, m_panel.transform.localPosition.z);
        m_vSBar += m_iPageOld * 0.2f;
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("0");
        }
    }

    public void UserStartDrag()
    {
        m_panel.transform.DOKill();
        m_v3Old = m_panel.transform.localPosition;
    }

    public void UserEndDrag()
    {
        m_panel.transform.DOKill();
        GetComponent<ScrollRect>().enabled = false;
        GetComponent<ScrollRect>().enabled = true;
        // A drag of at least 10 units to the left advances one page, up to 5. One of at least 10
        // to the right goes back one page.
        if (m_v3Old.x - m_panel.transform.localPosition.x >= 10.0f)
        {            
            if (m_iPageOld < 5)
                m_iPageOld++;
        }
        else if (m_v3Old.x - m_panel.transform.localPosition.x <= -10.0f && m_iPageOld > 0)
            m_iPageOld--;

        float fWidth = rt.width / 6;
        // Snaps the panel with the same centring formula as Start.
        m_panel.transform.DOLocalMoveX(rt.width / 2 - fWidth / 2 - m_iPageOld * fWidth, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void UserSBarPos()
    {
        m_panel.transform.DOKill();
        float fVal = (m_scrollBar.value - m_vSBar);
        // Movements within 0.01 revert to the stored page value.
        if (Mathf.Abs(fVal) >= 0 && Mathf.Abs(fVal) <= 0.01f)
        {
            m_scrollBar.value = m_vSBar;
            return;
        }
        {
            // Rounds steps up: moving from 0.2 to 0.45 gives |0.25|/0.2 = 1 with a remainder, so
            // idx is 2. The page rises by 2 and the value becomes 0.6.
            int idx = (int)(Mathf.Abs(fVal) / 0.2f); 
            if (Mathf.Abs(fVal) % 0.2f != 0)
                idx += 1;
            if (fVal > 0)
            {
                m_iPageOld = m_iPageOld + idx > 5 ? 5 : m_iPageOld + idx;
                m_scrollBar.value = m_vSBar + idx * 0.2f > 1 ? 1 : m_vSBar + idx * 0.2f;
            }
            else if (fVal < 0)
            {
                m_iPageOld = m_iPageOld - idx < 0 ? 0 : m_iPageOld - idx;
                m_scrollBar.value = m_vSBar - idx * 0.2f < 0 ? 0 : m_vSBar - idx * 0.2f;
            }
        }
        m_vSBar = m_scrollBar.value;
    }

    public void UserBtnLevelClick(Text t)
    {
        // The button label is the 1-based level number, while the stored index is 0-based.
        GLevelsIni.g_iActiveLevelIdx = int.Parse(t.text) - 1; //levle从0开始存的
        SceneManager.LoadScene("2");
    }
}
