using UnityEngine;

/// <summary>
/// Keeps its dfControl's width-to-height ratio. AspectRatioResizer calls Recalculate after a resize.
/// </summary>
public class AspectRatio : MonoBehaviour
{
	public float ratio = 1f;

	public void Recalculate ()
	{
		dfControl ctrl = gameObject.GetComponent<dfControl> ();
		ctrl.Height = ctrl.Width / ratio;
	}
}
