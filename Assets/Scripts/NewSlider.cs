/*
 * Keeps a vertical list that snaps to one item. Items are stacked at multiples of Delta under
 * SliderParent, and dragging on this object's collider moves SliderParent up or down. Once
 * Activate(true) has been called, Update turns mouse drags into a target offset and snaps it on
 * release to the nearest item index. It then eases the parent and every item toward their targets
 * each frame. The snapped index is what GetSelectedItemID returns and what the removal methods act
 * on. Clean resets everything to the parent position captured in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewSlider : MonoBehaviour {
    /// <summary>
    /// Vertical spacing between items: item i sits at y = i * Delta, and the parent snaps to
    /// multiples of -Delta.
    /// </summary>
    public float Delta;
    public Transform SliderParent;
    private List<Transform> slider_items = new List<Transform>();

    private Vector3 slider_parent_org_position;
    private bool grabbed;
    private RaycastHit hit = new RaycastHit();
    /// <summary>
    /// Local position that SliderParent eases toward; only its y is ever changed.
    /// </summary>
    private Vector3 slider_target;

    private Vector3 grab_point;
    private float slider_velocity;
    /// <summary>
    /// Index of the snapped item, or -1 while a drag is in progress.
    /// </summary>
    private int selected_item_id;
    private bool activated = false;

	// Use this for initialization
	void Start () {
	    slider_parent_org_position = SliderParent.localPosition;	
	}
	
	// Update is called once per frame
	void Update () {
        if (!activated) return;
        #region Grab
        if (Input.GetMouseButtonDown(0))
        {

            if (GetComponent<Collider>().Raycast(Commons.instance.GUICamera.ScreenPointToRay(Input.mousePosition), out hit, 100.0F))
            {
                grabbed = true;
                float distance_to_screen = Mathf.Abs(Commons.instance.GUICamera.transform.position.z - SliderParent.position.y);
                Vector3 pos = Input.mousePosition;
                pos.z = distance_to_screen; 
                grab_point = Commons.instance.GUICamera.ScreenToWorldPoint(pos);
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (grabbed)
            {
                // Clearing the selection during a drag makes every item ease back to x = 0 until
                // the release picks a new one.
                selected_item_id = -1;
                float distance_to_screen = Mathf.Abs(Commons.instance.GUICamera.transform.position.z - SliderParent.position.y);
                Vector3 pos = Input.mousePosition;
                pos.z = distance_to_screen;
                Vector3 grab_position = Commons.instance.GUICamera.ScreenToWorldPoint(pos);
                // Vertical world distance the pointer moved since the last frame; grab_point then
                // advances, so each frame adds only its own movement.
                slider_velocity= (grab_position.y-grab_point.y);
                slider_target += Vector3.up*slider_velocity;
                grab_point = grab_position;
            }
        }
        #endregion

        if (Input.GetMouseButtonUp(0))
        {
            grabbed = false;
            float offsetY=slider_target.y;
            offsetY/=Delta;
            // Snap example: with Delta 0.5 and a target y of -1.2, offsetY is -2.4, rounding 2.4
            // gives item 2, and the target becomes y = -1.0. The index is clamped to the last
            // valid item.
            selected_item_id=Mathf.Clamp(Mathf.RoundToInt(-offsetY),0,slider_items.Count-1);
            slider_target.y = -selected_item_id*Delta;
        }

        //interpolujemy wewnetrzna pozycje do target position
        if (Vector3.Distance(slider_target,SliderParent.localPosition)>0.001f)
        {
            SliderParent.localPosition = Vector3.Lerp(SliderParent.localPosition,slider_target,10.0F*Time.deltaTime);
        }

        #region Sliding
        if (slider_items.Count > 0)
        {
            for (int i = 0; i != slider_items.Count; i++)
            {
                Vector3 pos = slider_items[i].localPosition;
                // Items are laid out upward from the parent, so a parent offset of -selected *
                // Delta brings the selected item to the parent's origin.
                pos.y = i * Delta;
                if (i == selected_item_id)
                {
                    pos.x = 0.2F;
                }
                else
                {
                    pos.x = 0.0F;
                }
                slider_items[i].localPosition = Vector3.Lerp(slider_items[i].localPosition,pos,11.0F*Time.deltaTime);
            }
        }
        #endregion

	}

    public void AppendItem(Transform new_item)
    {
        slider_items.Add(new_item);
        new_item.parent = SliderParent;
        // This is only a starting position; Update then eases the item into its slot at index *
        // Delta.
        new_item.localPosition = new Vector3(0.0F, Delta * slider_items.Count - 1.0F, 0.0F);
        new_item.localScale = Vector3.one; 
    }

    public void RemoveSelectedItem()
    {
        #region Destroy
        Destroy(slider_items[selected_item_id].gameObject);
        #endregion
        #region Remove
        slider_items.RemoveAt(selected_item_id);
        #endregion
    }

    public void RemoveAt(int i)
    {
        if (slider_items.Count > 0 && slider_items.Count > i)
        {
            #region Destroy
            Destroy(slider_items[i].gameObject);
            #endregion
            #region Remove
            slider_items.RemoveAt(i);
            #endregion
            // After a removal the selection is re-clamped to the shorter list and the target
            // re-snapped, so removing the last item moves the selection to the new last index.
            selected_item_id = Mathf.Clamp(selected_item_id,0,slider_items.Count-1);
            slider_target.y = -selected_item_id * Delta;
        }

    }

    public void Clean()
    {
        for (int i = 0; i != slider_items.Count; i++)
        {
            Destroy(slider_items[i].gameObject);
        }
        slider_items.Clear();
        selected_item_id = 0;
        // Restores the position captured in Start and zeroes the target, so new items start from
        // an unscrolled list.
        SliderParent.localPosition = slider_parent_org_position;
        slider_target = Vector3.zero;
    }
    public bool isGrabbed()
    {
        return grabbed;
    }
    public void Activate(bool flag)
    {
        activated = flag;
    }
    public int GetSelectedItemID()
    {
        return selected_item_id;
    }
}
