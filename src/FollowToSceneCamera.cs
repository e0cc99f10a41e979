/*
 * Each frame copies camera_tf's world position onto this object, when camera_tf is set.
 */
using UnityEngine;

public class FollowToSceneCamera : MonoBehaviour {
	public Transform camera_tf;

	void Update () 
	{
		if (camera_tf == null) 
		{
			return;
		}
		transform.position = camera_tf.position;
	}
}
