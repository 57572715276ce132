/*
 * Makes an object bob forever on its local Y axis, easing by dist and back over one second each
 * way, with each tween finishing before the next starts.
 */
using UnityEngine;
using System.Collections;


public class MoveUpDown : MonoBehaviour{
	public float dist = -25f;

	// Use this for initialization
	void Start () {
		StartCoroutine( Move() );
	}

	IEnumerator Move () {
		// Captured once, so every cycle returns to the starting position instead of drifting.
		Vector3 p = transform.localPosition;
		
		while( true ) {
			// With the default of -25, the object moves 25 units down.
			yield return StartCoroutine( Go.to( transform, 1f, new GoTweenConfig().localPosition( new Vector3( p.x, p.y + dist,  p.z ) ).setEaseType( GoEaseType.SineInOut) ).waitForCompletion() );
			yield return StartCoroutine( Go.to( transform, 1f, new GoTweenConfig().localPosition( new Vector3( p.x, p.y,  p.z ) ).setEaseType( GoEaseType.SineInOut) ).waitForCompletion() );
		}
	}
}
