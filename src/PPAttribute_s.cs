/*
 * Turns a moving bubble into a fixed board bubble when it touches one already on the board, then
 * reports it to the background's PPManage. The conversion swaps its physics and components so the
 * new piece can catch later bubbles the same way. tagAddPPPos pairs a position with an index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PPAttribute_s : MonoBehaviour {

    public Image m_imgBG;
    public int m_idx;
    public GameObject m_gmTrail;
    void Start () {
		
	}
	
    // Update is called once per frame
    void Update () {
		
	}
 
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders with these names are converted. Renaming in ToBoardPP stops a converted
        // bubble from matching again.
        if (other.name.Contains("paopao_xia") || other.name.Contains("SuiJiPP"))
        {
            ToBoardPP(other, m_imgBG);

            m_imgBG.GetComponent<PPManage>().AddPPFromV(m_idx, transform.localPosition, other.gameObject);
        }
    }

    // Turns a flying bubble into a board piece.
    public static void ToBoardPP(Collider2D other, Image imgBG)
    {
            other.name = "paopao_s";
            // Removing the Rigidbody2D stops physics motion. The trigger collider still detects
            // later arrivals through the added PPAttribute_s.
            Destroy(other.GetComponent<Rigidbody2D>());

            other.GetComponent<Collider2D>().isTrigger = true;
            other.gameObject.AddComponent<PPAttribute_s>().m_imgBG = imgBG;

            CanvasGroup cg =  other.gameObject.AddComponent<CanvasGroup>();
            cg.interactable = true;
            // The bubble stays visible but no longer blocks UI raycasts.
            cg.blocksRaycasts = false;

            // Reads the second trail before PPAttribute is destroyed. The first trail is
            // discarded.
            other.GetComponent<PPAttribute_s>().m_gmTrail = other.GetComponent<PPAttribute>().m_gmTrail2;
            Destroy(other.GetComponent<PPAttribute>().m_gmTrail);
            Destroy(other.GetComponent<PPAttribute>());
    }
}

public struct tagAddPPPos
{
    public Vector2 v2;
    public int idx;
    public tagAddPPPos(Vector2 v2e, int idxe)
    {
        v2 = v2e;
        idx = idxe;
    }
}
