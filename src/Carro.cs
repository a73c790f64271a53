/*
 * Drives a NavMesh agent among ten preset destinations and picks a new random one whenever it
 * comes within 3 units of the current target. It logs a message when it touches the Player object.
 */
using UnityEngine;

public class Carro : MonoBehaviour {

    NavMeshAgent agent;
    public float velocidade;
    public GameObject player;
    public GameObject[] destino = new GameObject[10];

    int randestino;
    float distanciaPath;
    float distanciaPlayer;

    // Use this for initialization
    void Start () {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = velocidade;

        // Integer Random.Range excludes its upper bound, so indices run from 0 to 9, which matches
        // the ten-slot destino array.
        randestino = Random.Range(0, 10);
    }

    // Update is called once per frame
    void Update () {
        distanciaPath = Vector3.Distance(transform.position, destino[randestino].transform.position);
        distanciaPlayer = Vector3.Distance(transform.position, player.transform.position);

        agent.SetDestination(destino[randestino].transform.position);

        if (distanciaPath < 3)
        {
            SetDestino();
        }

    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Player")
        {
            print("Atropelou");
        }
    }

    void SetDestino()
    {
        randestino = Random.Range(0, 10);
    }
}
