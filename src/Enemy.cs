/*
 * Moves a NavMesh agent among the objects tagged "target" and picks a new destination through
 * SetDestino when it arrives within 3 units. While the player is within 50 units, it switches to a
 * faster scared run and plays a voice clip. When the mouth trigger touches it, it spawns the
 * thrown object at the mouth, clones itself at its current destination and destroys itself.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

    NavMeshAgent agent;
    float velocidade;
    public float velocidadeNormal;
    public float velocidadeAssustado;
    public GameObject player;
    public GameObject[] destino = new GameObject[25];
    public float forcaLancamento;
    Animator anima;

    int randestino;
    float distanciaPath;
    float distanciaPlayer;
    bool assustado;
    bool caido;
    int assustadoDestino = 4;
    int[] oldestino = new int[5];

    public GameObject iniremesso;

    //Sons
    public AudioSource sons;
    public AudioClip[] enemySongs = new AudioClip[4];

    // Use this for initialization
    void Start () {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = velocidade;
        anima = GetComponent<Animator>();
        randestino = Random.Range(0, 24);
        // The targets are replaced by the tagged objects found in the scene; the random indices
        // from 0 to 23 need at least 24 of them.
        destino = GameObject.FindGameObjectsWithTag("target");


    }

    void Update () {
        if (!GlobalManager.gameOver)
        {
            if (caido)
            {
                velocidade = 0;
            }
            else
            {
                distanciaPath = Vector3.Distance(transform.position, destino[randestino].transform.position);
                distanciaPlayer = Vector3.Distance(transform.position, player.transform.position);

                agent.SetDestination(destino[randestino].transform.position);

                if (distanciaPath < 3)
                {
                    SetDestino();
                }

                if (distanciaPlayer < 50)
                {
                    assustado = true;
                    velocidade = velocidadeAssustado;
                    agent.speed = velocidade;
                    anima.SetBool("corre", true);
                    if (!sons.isPlaying)
                    {
                        // Integer Random.Range excludes 3, so only the first three of the four
                        // clips are ever picked.
                        sons.clip = enemySongs[Random.Range(0, 3)];
                        sons.Play();
                    }
                }
                else
                {
                    assustado = false;
                    anima.SetBool("corre", false);
                    velocidade = velocidadeNormal;
                    agent.speed = velocidade;
                }
            }
        }
    }

    void SetDestino()
    {
        // While scared, arrivals step through the fixed indices 4, 3, 2 and 1. The next arrival
        // finds the counter at 0, resets it to 4 and picks a random index.
        if(assustado && assustadoDestino > 0)
        {
            randestino = assustadoDestino;
            assustadoDestino -= 1;
        }
        else
        {
            assustadoDestino = 4;
            randestino = Random.Range(0, 24);
            OldDestino();
        }
    }

    void OldDestino()
    {
        // Shifts the five-entry history left, dropping the oldest entry, and stores the new pick
        // in the last slot.
        for(int i = 0; i < 4; i++)
        {
            oldestino[i] = oldestino[i + 1];
        }
        oldestino[4] = randestino;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Boca")
        {
            caido = true;
            Instantiate(iniremesso, col.transform.position, col.transform.rotation);
            Instantiate(gameObject, destino[randestino].transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
