using UnityEngine;

public class AspectRatioResizer : MonoBehaviour
{
	void Start ()
	{
		dfControl ctrl = gameObject.GetComponent<dfControl> ();

		// Recalculates every nested AspectRatio on each resize of this control, including inactive
		// ones.
		ctrl.SizeChanged += delegate(dfControl control, Vector2 value) {
            RecalculateRecursive(gameObject);
		};
	}

	public static void RecalculateRecursive(GameObject go) //call this whenever child element changes size, panel element would not recalc until resized
	{
		// Passing true includes inactive children, so hidden elements keep correct proportions
		// when shown.
		AspectRatio[] childElements = go.GetComponentsInChildren<AspectRatio> (true);
		foreach (AspectRatio child in childElements) {
            child.Recalculate();
		}
	}

}
