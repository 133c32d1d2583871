/*
 * Turns left-button mouse drags into an orbit rotation of this pivot. Each frame, the drag
 * movement feeds a clamped rotation velocity, and that velocity is added to the accumulated
 * angles. The velocity then eases toward a small constant yaw, so the view keeps drifting after
 * release.
 */
using UnityEngine;

public class CameraPivotPrintShop : MonoBehaviour {
    private float touch_distance;
    private bool mouse_pressed = false;
    private Vector3 prev_mouse_point;

    [HideInInspector]
    public Vector3 CamRotation;
    [HideInInspector]
    public Vector3 CamRotationDelta;
    public Vector3 mouse_delta = Vector3.zero;

    void Start ()
    {
		CamRotation.x = 0f;
		CamRotation.y = 40f;
		
		CamRotationDelta.x = 0f;
		CamRotationDelta.y = 0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetMouseButtonDown(0))
        {
            prev_mouse_point = Input.mousePosition;
            mouse_pressed = true;
        }
        if (Input.GetMouseButton(0) && mouse_pressed)
        {
            mouse_delta = Input.mousePosition - prev_mouse_point;
            prev_mouse_point = Input.mousePosition;
            
        }

        if (Input.GetMouseButtonUp(0))
        {
            mouse_delta = Vector3.zero;
            mouse_pressed = false;
        }
        // Pixels become velocity: a 10-pixel rightward drag adds 0.2 to yaw velocity, up to the
        // 1.4 clamp below.
        CamRotationDelta.x += -mouse_delta.y * 0.01f;
        CamRotationDelta.y += mouse_delta.x * 0.02f;

		
        CamRotationDelta.x = Mathf.Clamp(CamRotationDelta.x, -0.5f, 0.5f);
        CamRotationDelta.y = Mathf.Clamp(CamRotationDelta.y, -1.4f, 1.4f);
		
		
		
        CamRotation += CamRotationDelta;
        CamRotation.x = Mathf.Clamp(CamRotation.x, -0.5f, 15);
        // Each frame the velocity moves 5% of the way toward 0.05 yaw, so pitch motion dies out
        // and yaw settles into a slow spin.
        CamRotationDelta = Vector3.Lerp(CamRotationDelta, Vector3.up * 0.05f, 0.05f);
		
		
		transform.localRotation = Quaternion.AngleAxis(CamRotation.y, Vector3.up) 
									* Quaternion.AngleAxis(CamRotation.x, Vector3.right);
		
	}
}
