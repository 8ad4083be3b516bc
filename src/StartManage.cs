using UnityEngine;
using UnityEngine.SceneManagement;

public class StartManage : MonoBehaviour {
	//开始按钮
	public void BtnStart(){
		SceneManager.LoadScene ("1");
	}
}
