/*
 * Moves the camera toward the player every frame while their two colliders are apart. Each step
 * goes along the line between their nearest points and covers at most camSpeed world units, so the
 * camera eases in without overshooting.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Collider2D cameraCollider;
    public Collider2D playerCollider;
    public float camSpeed;

    private Transform cameraTransform;


	// Use this for initialization
	void Start () {
        cameraTransform = GetComponent<Transform>();
    }
	
	// Update is called once per frame
	void Update () {

        // ColliderDistance2D.distance is positive only when the colliders are separated, so while
        // the player is inside the camera's collider the camera stays still.
        ColliderDistance2D minDistance = cameraCollider.Distance(playerCollider);


        if (minDistance.distance > 0)
        {
            // pointA lies on the camera collider and pointB on the player collider, so this vector
            // points from the camera toward the player.
            Vector3 translationVector = minDistance.pointB - minDistance.pointA;
            Vector3 movePerFrame = translationVector.normalized * camSpeed;

            // If the gap is shorter than one step, the camera moves exactly the gap. For example,
            // with a gap of 0.3 and camSpeed 0.5 it moves 0.3 and lands on the edge.
            if (translationVector.sqrMagnitude > movePerFrame.sqrMagnitude)
            {
                cameraTransform.Translate(movePerFrame);
            } else
            {
                cameraTransform.Translate(translationVector);
            }
        }
    }
}
