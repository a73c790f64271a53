/*
 * Controls an object that is launched by one impulse when it appears and that the player's mouth
 * can grab once two seconds have passed. While held, it snaps to the "spot" transform each frame
 * and sets the shared Player.segurando flag, and pressing Space drops it and restarts that wait.
 * Agarrar starts the shared 15-second countdown if it is idle. Touching a "cabragrama" trigger
 * scores a point and stops the countdown.
 */
using UnityEngine;

public class Arremesso : MonoBehaviour {
    Rigidbody rigi;
    public float forcaX;
    public float forcaY;
    public Rigidbody player;
    float tempo;
    public Animator anima;
    bool preso;
    GameObject boca;
    public Animator anim;
    public Transform spot;
    float distancia;
    public GlobalManager manager;
    /// <summary>
    /// Seconds the impact image stays visible after Start; together with sumiu, it hides the image
    /// once.
    /// </summary>
    float sumirImagem = 0.25f;
    bool sumiu;

    //Sons
    public AudioSource sons;
    public AudioClip[] enemySongs = new AudioClip[2];


    void Start () {
        rigi = GetComponent<Rigidbody>();
        rigi.AddForce(transform.forward * forcaX);
        rigi.AddForce(transform.up * forcaY);
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        manager = GameObject.FindGameObjectWithTag("manager").GetComponent<GlobalManager>();
        manager.AparecerImagem();
    }

	void Update () {
        if (!GlobalManager.gameOver)
        {
            distancia = Vector3.Distance(transform.position, player.transform.position);
            // tempo counts the seconds since spawn or since the last release, and both grab checks
            // need it above 2, so a dropped object cannot be caught again for two seconds.
            tempo += Time.deltaTime;

            sumirImagem -= Time.deltaTime;
            if (sumirImagem <= 0 && !sumiu)
            {
                manager.DesaparecerImagem();
                sumiu = true;
            }

            spot = GameObject.FindGameObjectWithTag("spot").transform;

            if(preso)
            {
                transform.position = spot.transform.position;
                transform.rotation = spot.transform.rotation;
                // Checking the flag first makes "pegou" fire only on the first held frame, not on
                // every frame.
                if(!Player.segurando)
                {
                    Player.segurando = true;
                    anim.SetTrigger("pegou");
                }
            }

            if (distancia < 2f && !preso && tempo > 2f)
            {
                Agarrar();
            }

            if (Input.GetKeyDown(KeyCode.Space) && preso)
            {
                preso = false;
                Player.segurando = false;
                anima = GameObject.FindGameObjectWithTag("bode").GetComponent<Animator>();
                anima.SetBool("arrasta", false);
                anim.SetTrigger("soltou");
                // Resetting tempo restarts the two-second wait before the next grab.
                tempo = 0;
            }
        }
        
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Boca" && tempo > 2f)
        {
            boca = col.gameObject;
            Agarrar();
        } else if(col.gameObject.tag=="cabragrama")
        {
            anima.SetBool("arrasta", false);
            GlobalManager.contar = false;
            preso = false;
            Player.segurando = false;
            GlobalManager.pontos++;
            Destroy(this.gameObject);
        }
    }

    void Agarrar()
    {
        // Only an idle timer is set to 15, so a grab made while counting keeps the time that
        // remains.
        if (!GlobalManager.contar)
        {
            GlobalManager.tempo = 15f;
            GlobalManager.contar = true;
        }
        anima = GameObject.FindGameObjectWithTag("bode").GetComponent<Animator>();
        preso = true;
        anima.SetBool("arrasta", true);
    }
}
