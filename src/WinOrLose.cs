using UnityEngine;

public class WinOrLose : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		// Moving the panel last among its siblings draws it above them each time it is enabled.
		transform.SetAsLastSibling ();
	}
}
