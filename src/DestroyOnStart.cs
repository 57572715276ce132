/*
 * Removes its game object as soon as this component starts.
 */
using UnityEngine;

public class DestroyOnStart : MonoBehaviour {

    void Start ()
    {
        Destroy(gameObject);
    }
}
