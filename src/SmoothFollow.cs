/*
 * Moves the camera toward the object tagged Player each frame. It eases x and y with SmoothDamp
 * and holds z at a fixed offset.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour {

    GameObject cameraTarget;
    Vector2 velocity;
    Transform thisTransform;
    public float smoothTime = 0.1f;
    public float offset = -15;
    // Use this for initialization
    void Start () {
        cameraTarget = GameObject.FindGameObjectWithTag("Player");
        thisTransform = transform;
            }
	
	// Update is called once per frame
	void Update () {
        // Y eases twice as slowly toward target y - offset + 2; with offset -15 that is 17 above
        // the target, and z sits at target z - 15.
        thisTransform.position = new Vector3(Mathf.SmoothDamp(thisTransform.position.x, cameraTarget.transform.position.x, ref velocity.x, smoothTime), Mathf.SmoothDamp(thisTransform.position.y, cameraTarget.transform.position.y- offset+2, ref velocity.y, smoothTime*2), cameraTarget.transform.position.z + offset);
    }
}
