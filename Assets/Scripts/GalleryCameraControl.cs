/*
 * Orbits the gallery camera around this object. Mouse or one-finger drags add to a rotation
 * velocity that loses a share each frame, and pitch is held between MinYAngle and MaxYAngle. A
 * two-finger pinch changes a 0–1 zoom, which places TheCamera between -DistanceMin and
 * -DistanceMax on its local z. Drag input is zeroed while two touches are active.
 */
using UnityEngine;

public class GalleryCameraControl : MonoBehaviour 
{
    public float MinYAngle = 10.0f;
    public float MaxYAngle = 30.0f;

    private float zoom = 1.0f;

    private float touch_distance;
    public float DistanceMin = 5.0f;
    public float DistanceMax = 15.0f;
    public float DistanceChangeSpeed = 3.0f;

    private bool mouse_pressed;
    private Vector3 prev_mouse_point;


    public Vector3 CamRotation;
    [HideInInspector]
    public Vector3 CamRotationDelta;

    private float distance;
    private float distance_target;
    public GameObject TheCamera;

    private bool twoTouches;

	// Use this for initialization
	void Start () 
    {
        distance = TheCamera.transform.localPosition.z;
        distance_target = -DistanceMax;

        // Starts at a random pitch in the upper half of the allowed range and a random yaw. It
        // also starts with a 2–5 degree per frame spin in a random direction, which then slows
        // down.
        CamRotation.x = Random.Range(MaxYAngle*0.5f,MaxYAngle);
        CamRotation.y = Random.Range(0.0f,360);

        CamRotationDelta.x = 1.0f;
        CamRotationDelta.y = Random.Range(2.0f, 5.0f)*Mathf.Sign(Random.Range(-1.0f, 1.0f));
	}
	
    public Vector3 mouse_delta;

	// Update is called once per frame
	void Update () 
	{
        if(!twoTouches)   
        {
       
            if (Input.GetMouseButtonDown(0))
            {
                prev_mouse_point = Input.mousePosition;
                mouse_pressed = true;
			
           
            }

            if (Input.GetMouseButton(0) && mouse_pressed)
            {
                mouse_delta =  Input.mousePosition - prev_mouse_point;
                prev_mouse_point = Input.mousePosition;
            }
            else
            {
                // With no drag in progress, the previous delta is kept only while
                // Hand.instance.touched is set; otherwise it is cleared.
                if(!Hand.instance.touched) mouse_delta = Vector3.zero;
            }

            if (Input.GetMouseButtonUp(0))
            {
                mouse_pressed = false;

               
                    	
            }
        }
        else mouse_delta = Vector3.zero;
        CamRotationDelta.x += -mouse_delta.y * 0.01f;
        CamRotationDelta.y += mouse_delta.x * 0.01f;

        CamRotation += CamRotationDelta;
        CamRotation.x = Mathf.Clamp(CamRotation.x, MinYAngle, MaxYAngle);
        // Velocity loses 5% per frame, so a flick slows down gradually instead of stopping.
        CamRotationDelta = Vector3.Lerp(CamRotationDelta, Vector3.zero, 0.05f);

        transform.localRotation = Quaternion.identity;
        transform.Rotate(CamRotation);


        if (twoTouches && Input.touchCount == 2)
        {
            float d = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
            // Spreading the fingers lowers zoom, which brings the camera closer. A 10-pixel spread
            // aims 1.2 lower, and the 0.03 lerp moves zoom by 0.036 this frame.
            zoom = Mathf.Lerp(zoom, zoom - (d - touch_distance) * 0.12f,0.03f);

            touch_distance = d;
        }
        if ((Input.touchCount == 2) && !twoTouches)
        {
            twoTouches = true;
            // The finger distance is recorded when the pinch begins, so the zoom block above
            // starts comparing against it on the next frame.
            touch_distance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
        } 
        if (Input.touchCount != 2 && twoTouches)
        {
            twoTouches = false;
        }

        zoom = Mathf.Clamp01(zoom);

        // Zoom 0 gives -DistanceMin and zoom 1 gives -DistanceMax. With the default values, 0.5
        // places the camera at -10.
        distance = Mathf.Lerp(-DistanceMin, -DistanceMax,zoom);


        Vector3 pos = TheCamera.transform.localPosition;
        pos.z = distance;
        TheCamera.transform.localPosition = pos;
	}
}
