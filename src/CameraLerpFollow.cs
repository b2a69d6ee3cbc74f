/*
 * Each frame, eases this object's x and z toward the target's position plus offset; y stays
 * unchanged.
 */
using UnityEngine;

public class CameraLerpFollow : MonoBehaviour
{
	public GameObject objectToFollow;

	public Vector3 offset;

	public float speed = 0.5f;

	private void Update()
	{
		if (objectToFollow)
		{
			// Share of the remaining gap closed this frame, e.g. 0.5 × 0.02 s = 1%.
			float t = speed * Time.deltaTime;
			Vector3 position = transform.position;
			position.z = Mathf.Lerp(transform.position.z, objectToFollow.transform.position.z + offset.z, t);
			position.x = Mathf.Lerp(transform.position.x, objectToFollow.transform.position.x + offset.x, t);
			transform.position = position;
		}
	}
}
