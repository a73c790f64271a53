using UnityEngine;

/// <summary>
/// Any key press loads the gameplay scene.
/// </summary>
public class mENU2 : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.anyKeyDown)
        {
            Application.LoadLevel("gameplay");
        }
	}
}
