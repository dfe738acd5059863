/*
 * Scales this object to fill an orthographic camera's view: twice the size high, times the aspect
 * ratio wide, plus 0.01. For example, size 5 at 16:9 gives 17.79 by 10.01.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ImageEffectFitter : MonoBehaviour
{
	public Camera imgCamera;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		if (this.imgCamera != null)
		{
			float aspect = (float)Screen.width / Screen.height;
			base.transform.localScale = new Vector3(this.imgCamera.orthographicSize * 2f * aspect + 0.01f, this.imgCamera.orthographicSize * 2f + 0.01f, 1f);
		}
	}
}
