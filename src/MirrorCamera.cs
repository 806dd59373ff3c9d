/*
 * Flips the camera's rendered image left to right, and reverses backface culling while it renders.
 */
using UnityEngine;

public class MirrorCamera : MonoBehaviour {
 
	Camera camera;
 
 	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
	}
	
	void OnPreCull() {
		camera.ResetWorldToCameraMatrix();
		camera.ResetProjectionMatrix();
		// Negating x reverses triangle winding, which is why culling is flipped below.
		camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(new Vector3(-1,1,1));
	}
	
	 void OnPreRender () {
       GL.SetRevertBackfacing (true);
    }

    void OnPostRender () {
       GL.SetRevertBackfacing (false);
    }
}
