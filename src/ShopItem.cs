using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop item with a mannequin preview rendered by its own camera into skinImage.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public Mannequin mannequin;
    public Transform mannequinTarget;
    public Camera camera;
    public RawImage skinImage;
}
