using UnityEngine;

public class ad_cy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Does nothing until global_admob.InitAd has run.
		global_admob.ShowCy ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
