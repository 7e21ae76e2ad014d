/*
 * Turns pointer drags on a panel into a per-frame vector. PointerDown records the start point,
 * Drag adds the movement since the last point, and Update converts the summed delta into
 * currentVector, then clears it. The handlers take BaseEventData, the shape used by EventTrigger
 * callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControlsPanel : MonoBehaviour {

    private static ControlsPanel instance;
    public static ControlsPanel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ControlsPanel>();
            }
            return instance;
        }
    }

    public bool active { get; private set; }
    
    public float multiplier = 5;

    public Vector3 currentVector;

    public Transform moveTarget;
    public Transform moveTargetX;

    private Vector2 deltaVector2;
    private Vector2 lastPoint;

    public void PointerDown(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;

        lastPoint = ped.position;

        active = true;
    }

    public void Drag(BaseEventData eventData)
    {
        var ped = eventData as PointerEventData;

        // Previous minus current, so dragging right gives negative x. Example: 100 px right on a
        // 1000 px high screen with multiplier 5 gives -0.5.
        deltaVector2 += lastPoint - ped.position;

        lastPoint = ped.position;

        active = true;
    }

    /// <summary>
    /// A delta collected before the exit is still converted on the next Update.
    /// </summary>
    public void PointerExit(BaseEventData eventData)
    {
        active = false;

        currentVector = Vector3.zero;
    }

    public void Update()
    {
        currentVector = multiplier * deltaVector2 / Screen.height;

        deltaVector2 = Vector2.zero;
    }
}
