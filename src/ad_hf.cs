/*
 * Downloads an INI of ad unit IDs, picks one banner ID and one interstitial ID at random, falls
 * back to fixed IDs on any failure, then starts the ads.
 */
using UnityEngine;
using System.Collections;

public class ad_hf : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		bool bRet = true;
		string url = "https://adconfig.example/game_ad_id/admob1";
		WWW www = new WWW(url);
		yield return www;//等待网络读取结束
		if (www.size > 0) {
			INIParser ini = new INIParser ();
			ini.OpenFromString (www.text);
			ArrayList ay = new ArrayList ();
			int nKey = 1;
			string strRet;
			// Reads keys 1, 2, 3 and so on until the first missing or empty one; if keys 1 to 3
			// are present, Count is 3 and idx runs from 0 to 2.
			while ((strRet = ini.ReadValue("HFID",(nKey).ToString(),string.Empty)) != string.Empty) {
				ay.Add (strRet);
				nKey++;
			}
			if(ay.Count > 0)
			{
				int idx = Random.Range(0,ay.Count);
				global_admob.g_strHFID = (string)ay[idx];
			}
			else{
				bRet = false;
			}
			ay.Clear ();
			nKey = 1;
			while ((strRet = ini.ReadValue("CYID",(nKey).ToString(),string.Empty)) != string.Empty) {
				ay.Add (strRet);
				nKey++;
			}
			if(ay.Count > 0)
			{
				int idx = Random.Range(0,ay.Count);
				global_admob.g_strCYID = (string)ay[idx];
			}
			else{
				bRet = false;
			}
			ini.Close ();
		} else {
			bRet = false;
		}
		www.Dispose ();
		// If the download or either section comes back empty, both IDs are replaced, even one that
		// was already chosen.
		if (bRet == false) {
			global_admob.g_strHFID = "YOUR_BANNER_AD_UNIT_ID";
			global_admob.g_strCYID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		}
		global_admob.InitAd ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
