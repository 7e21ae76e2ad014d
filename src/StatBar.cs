using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar on the HUD: fillAmount (0 to 1) shows on the Image's fill.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image image;

    public float fillAmount
    {
        get
        {
            return image != null ? image.fillAmount : 0;
        }
        set
        {
            if (image != null)
            {
                image.fillAmount = value;
            }
        }
    }
}
