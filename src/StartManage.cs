using UnityEngine;
using UnityEngine.SceneManagement;

public class StartManage : MonoBehaviour {
	// Start button: opens the level select.
	public void BtnStart(){
		SceneManager.LoadScene ("1");
	}
}
