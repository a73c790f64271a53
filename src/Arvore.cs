/*
 * Turns the object toward the camera, closing about a sixth of the gap each frame at 60 fps.
 */
using UnityEngine;

public class Arvore : MonoBehaviour {
    public Transform cam;

    void Start () {

    }

    void Update () {
        Vector3 target = cam.position - transform.position;
        Quaternion rotation = Quaternion.LookRotation(target);

        transform.rotation = Quaternion.Lerp(transform.rotation, rotation, 10 * Time.deltaTime);
    }
}
