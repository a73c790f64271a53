/*
 * Drives the player goat's bite, animations and model swap from input and shared flags. Space
 * enables the Boca collider and the attack animation, and a timer turns both off after half a
 * second. While Arremesso sets segurando, the visible goat model is replaced by bodeinvisivel, and
 * game over restores the normal model. Touching a "death" trigger sets the global game-over flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour {

    public GameObject boca;
    float tempo;
    public Animator anima;
    public static bool segurando;
    public GameObject bode;
    bool virou;
    public GameObject bodeinvisivel;
    /// <summary>
    /// Bite length in seconds; boca is switched off once tempo passes this value.
    /// </summary>
    float tempoMordida = 0.5f;

    public AudioSource som;
    public AudioClip[] cabraSongs = new AudioClip[3];

    public static bool morto;
    Rigidbody rigi;

    // Use this for initialization
    void Start () {
        rigi = GetComponent<Rigidbody>();
        boca.SetActive(false);
        bodeinvisivel.SetActive(false);
        bode.SetActive(true);
        segurando = false;
        morto = false;
    }
	
	// Update is called once per frame
	void Update () {
        if(morto)
        {
            anima.SetTrigger("gameover");
            rigi.constraints = RigidbodyConstraints.FreezeAll;
        }

        if (!GlobalManager.gameOver)
        {
            tempo += Time.deltaTime;

            // virou records whether the swap is active, so each model change happens once per
            // change of segurando.
            if (segurando && !virou)
            {
                bodeinvisivel.SetActive(true);
                bode.SetActive(false);
                virou = true;
            }
            else if (!segurando && virou)
            {
                virou = false;
                bodeinvisivel.SetActive(false);
                bode.SetActive(true);
            }

            // tempo is reset here and on every Space frame, so holding Space keeps the mouth
            // active, and after release it closes within about half a second.
            if (tempoMordida < tempo)
            {
                boca.SetActive(false);
                tempo = 0;
                anima.SetBool("ataque", false);
            }

            if (Input.GetKey(KeyCode.Space) && !segurando)
            {
                tempo = 0;
                boca.SetActive(true);
                anima.SetBool("ataque", true);
            }

            if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("Horizontal") != 0)
            {
                anima.SetBool("correndo", true);

                //MECA DA VOZ DA CABRA
                som.clip = cabraSongs[0];
                if (!som.isPlaying)
                {
                    som.Play();
                }
            }
            else
            {
                anima.SetBool("correndo", false);
            }
        }
        else
        {
            segurando = false;
            virou = false;
            bodeinvisivel.SetActive(false);
            bode.SetActive(true);
        }
	}

    void GameOver()
    {
        anima.SetTrigger("gameover");
        morto = true;
    }

    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "death")
        {
            GlobalManager.gameOver = true;
        }
    }
}
