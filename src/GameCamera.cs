/*
 * Reads the Camera on the same object; each viewport edge is x plus or minus orthographicSize ×
 * aspect, so a size of 5.4 at 16:9 gives 9.6 units each way.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {
	public Camera Camera { get { return GetComponent<Camera>(); } }
	public Transform cameraTransform { get { return transform; } }
	public float viewportLeft { get { return transform.position.x - Camera.orthographicSize * Camera.aspect; } }
	public float viewportRight { get { return transform.position.x + Camera.orthographicSize * Camera.aspect; } }
}
