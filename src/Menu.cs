/*
 * Switches between the menu and credits views by toggling two cameras, and Iniciar loads the
 * "gameplay" scene.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

    public GameObject cam1;
    public GameObject cam2;
    
    void Start () {
        // Only cam1 starts active.
        cam2.gameObject.SetActive(false);
    }
	
	
	void Update () {
		
	}

    public void Iniciar()
    {
        Application.LoadLevel("gameplay");
    }

    public void Creditos()
    {
        cam1.gameObject.SetActive(false);
        cam2.gameObject.SetActive(true);
    }

    public void Voltar()
    {
        cam1.gameObject.SetActive(true);
        cam2.gameObject.SetActive(false);
    }
}
