/*
 * Publishes this object as Chunk.mainCamera once, when the component starts.
 */
using UnityEngine;
public class CameraRegisteration : MonoBehaviour {
	void Start()
	{
		Chunk.mainCamera = gameObject;
	}
}
