using UnityEngine;

/// <summary>
/// Ambient sound source that switches to the second clip when an "Enemy" enters.
/// </summary>
public class Fogo : MonoBehaviour {

    public AudioSource audios;
    public AudioClip[] sons = new AudioClip[2];

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Resets to the first clip only once playback has stopped.
        if(!audios.isPlaying)
        {
            audios.clip = sons[0];
        }
	}

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Enemy")
        {
            audios.clip = sons[1];
            audios.Play();
        }
    }
}
