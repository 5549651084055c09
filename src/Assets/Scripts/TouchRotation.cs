/*
 * Turns touch input into camera control: one finger drags to orbit the camera, two fingers pinch
 * to change its field of view. Each drag is measured from an anchor point against the angles saved
 * there, so rotation carries over between drags, and its speed is set at the anchor from the
 * current zoom.
 */
using UnityEngine;

public class TouchRotation : MonoBehaviour
{
    private Vector3 firstpoint; //change type on Vector3
    private Vector3 secondpoint;
    private float xAngle = 0.0f; //angle for axes x for rotation
    private float yAngle = 0.0f;
    private float xAngleStart;
    private float yAngleStart;
    private bool wasZooming = false;
    public Camera camera;

    public float minFOV = 10;
    public float maxFOV = 60;
    public float zoomSpeed = 0.25f;

    public float roationMinSpeed = 0.17f;
    public float rotationMaxSpeed = 1f;
    private float fovSpeed = 1f;

    void Start()
    {
        // Falls back to any camera in the scene when none is assigned.
        if (camera == null) {
            camera = FindObjectOfType<Camera>();
            if (camera == null) {
                Debug.LogError("No Camera found!");
            }
        }
    }
    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.touchCount == 1)
            {
                // When a pinch ends, the remaining finger is re-anchored, so the view does not
                // jump by how far that finger moved during the pinch.
                if (Input.GetTouch(0).phase == TouchPhase.Began || wasZooming)
                {
                    //getting the first point
                    firstpoint = Input.GetTouch(0).position;
                    xAngleStart = xAngle;
                    yAngleStart = yAngle;
                    // Maps the FOV onto the speed range; with the defaults, FOV 35 gives t 0.5 and
                    // a speed of about 0.585, so zoomed-in drags turn slower.
                    fovSpeed = Mathf.Lerp(roationMinSpeed, rotationMaxSpeed, (camera.fieldOfView - minFOV) / (maxFOV - minFOV));
                    wasZooming = false;
                }
                else
                {
                    //gets the second point
                    secondpoint = Input.GetTouch(0).position;
                    //calculates the angle for x axes
                    xAngle = xAngleStart + (secondpoint.x - firstpoint.x) * 180 / Screen.width * 0.5f * fovSpeed;
                    // Vertical drag uses 90 degrees per screen height, against 180 for horizontal,
                    // and pitch is kept within 75 degrees up or down.
                    yAngle = Mathf.Clamp(yAngleStart - (secondpoint.y - firstpoint.y) * 90 / Screen.height * 0.5f * fovSpeed*1.2f, -75, 75);
                    //rotates the object
                    camera.transform.rotation = Quaternion.Euler(-yAngle, -xAngle, 0);
                }
            }

            else if (Input.touchCount > 1)
            {
                wasZooming = true;

                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // This is positive when the fingers move together, which widens the FOV.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                float projectedFov = camera.fieldOfView + deltaMagnitudeDiff * zoomSpeed;
                camera.fieldOfView = Mathf.Clamp(projectedFov, minFOV, maxFOV);
            }
        }
    }

}
