/*
 * Sets objectToScale to unit scale times the current age's scale from ageAbility, after resetting
 * this transform to unit scale. Start applies it once, and other code can call SetScale again
 * through Instance.
 */
using UnityEngine;

public class CameraRigAgeScaler : MonoBehaviour
{
    private static CameraRigAgeScaler instance;
    public static CameraRigAgeScaler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CameraRigAgeScaler>();
            }
            return instance;
        }
    }

    public AgeAbility ageAbility;


    public Transform objectToScale;


    void Start ()
    {
        SetScale();
    }

    public void SetScale()
    {
        transform.localScale = Vector3.one;

        objectToScale.localScale = Vector3.one * ageAbility.currentAge.scale;
    }
}
