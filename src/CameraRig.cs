/*
 * Detaches the camera from its parent in Awake and leaves an empty "rigReplacer" at the camera's
 * old pose under that parent. Each frame the camera copies the replacer's position. With hardRig
 * it also copies the rotation; otherwise it averages the replacer's pitch with the starting pitch.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour {

    public bool hardRig;
    
    private Transform rigReplacer;

    private Vector3 originRotation;

    private void Awake()
    {
        rigReplacer = new GameObject("rigReplacer").transform;
        rigReplacer.Set(transform);
        rigReplacer.SetParent(transform.parent);

        originRotation = transform.eulerAngles;

        transform.SetParent(null);
    }

    private void Update()
    {
        transform.position = rigReplacer.position;

        if(hardRig)
        {
            transform.rotation = rigReplacer.rotation;
        }
        else
        {
            // Adding 360 keeps the average on the short side of the wrap. Example: replacer 350
            // and origin 10 give Lerp(350, 370, 0.5) = 360, which is 0 degrees, where the plain
            // average would be 180.
            float vertical = Mathf.Lerp(rigReplacer.eulerAngles.x, originRotation.x, 0.5f);
            if(rigReplacer.eulerAngles.x < 180f && originRotation.x > 180f)
            {
                vertical = Mathf.Lerp(rigReplacer.eulerAngles.x + 360, originRotation.x, 0.5f);
            }
            else if(rigReplacer.eulerAngles.x > 180f && originRotation.x < 180f)
            {
                vertical = Mathf.Lerp(rigReplacer.eulerAngles.x, originRotation.x + 360, 0.5f);
            }

            transform.rotation = Quaternion.Euler(rigReplacer.eulerAngles.Y(vertical));
        }
    }
}
