/*
 * Lets the player drag an object vertically when a mouse press starts on this collider, then lets
 * it coast on its release speed. It springs the object back inside minY..maxY, while a drag may
 * overshoot that range by granica. The object moved is ObjectsToSlide[0], or [1] when the first is
 * inactive. SetMaxLen sets the range and puts the object back at minY.
 */
using UnityEngine;

public class UniversalSlider : MonoBehaviour
{
    public GameObject[] ObjectsToSlide;
    

    public Camera camera;
    public float speedFactor = 1.0f;
    public float granica = 1.0f;

    private Vector3 oPosition;
    private Vector3 touchPoint;
    private float velocity;
    private float maxY;
    private float minY;

    private bool grabed;

    GameObject ObjectToSlide
    {
        get
        {
            // Falls back to the second entry only when the first is inactive and a second exists.
            GameObject ret = ObjectsToSlide[0];

            if (ret.activeSelf == false && ObjectsToSlide.Length > 1)
            {
                ret = ObjectsToSlide[1];
            }

            return ret;
        }
    }

    void Awake()
    {
        // minY comes from this slider's own local y, not from the object being slid.
        minY = transform.localPosition.y;
    }

    void Update()
    {
        // Grab
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit = new RaycastHit();
            // Only a press whose ray hits this collider within 100 units starts a drag.
            if (GetComponent<Collider>().Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100)) 
            {
                touchPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                grabed = true;
            }
        }

        // Drag
        if (Input.GetMouseButton(0) && grabed)
        {
            Vector3 touchDelta = camera.ScreenToWorldPoint(Input.mousePosition);
            // The pointer's world-space y movement since the last frame is scaled and kept as
            // velocity, so a release carries the last frame's speed.
            float deltaY = (touchDelta.y - touchPoint.y) * speedFactor;
            touchPoint = touchDelta;

            Vector3 pos = ObjectToSlide.transform.localPosition;

            pos.y += deltaY * speedFactor;
            pos.y = Mathf.Clamp(pos.y, minY - granica, maxY + granica);

            velocity = deltaY;
            ObjectToSlide.transform.localPosition = pos;
        }

        // Release
        if (Input.GetMouseButtonUp(0) && grabed)
        {
            grabed = false;
        }

        // Inertia
        if (!grabed)
        {
            // Velocity loses 8% per frame, e.g. 0.5, 0.46, 0.423… Outside the range the position
            // is first pulled 20% toward the nearer bound, then the velocity is added.
            float deltaY = velocity;

            Vector3 pos = ObjectToSlide.transform.localPosition;
            if (pos.y > maxY || pos.y < minY)
            {
                if (pos.y > maxY)
                {
                    pos.y = Mathf.Lerp(pos.y, maxY, 0.2f);    
                }

                if (pos.y < minY)
                {
                    pos.y = Mathf.Lerp(pos.y, minY, 0.2f);            
                }

            }

            velocity *= 0.92f;
            pos.y += deltaY * speedFactor;
            ObjectToSlide.transform.localPosition = pos;

        }
    }

    public void Rewind()
    {
        Vector3 pos = ObjectToSlide.transform.localPosition;

        pos.y = minY;

        ObjectToSlide.transform.localPosition = pos;
    }

    /// <summary>
    /// Negative lengths become 0. maxY is set to the length itself as a local y.
    /// </summary>
    public void SetMaxLen(float aLength)
    {
        aLength = Mathf.Max(aLength, 0.0f);
        
        minY = transform.localPosition.y;
        maxY = aLength;

        Vector3 pos = ObjectToSlide.transform.localPosition;

        pos.y = minY;
        ObjectToSlide.transform.localPosition = pos;
    }
}
