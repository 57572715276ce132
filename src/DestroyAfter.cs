/*
 * Removes its game object once delay seconds of game time have passed since Start.
 */
using UnityEngine;

public class DestroyAfter : MonoBehaviour
{
	private float startTime;
	public float delay = 0.3f;

	void Start ()
	{
		startTime = Time.time;
	}

	void Update ()
	{
		if (Time.time - startTime >= delay) {
			Destroy (gameObject);
		}
	}
}
