using UnityEngine;

/// <summary>
/// A shop panel: showing it initializes it once and calls OnOpen; hiding it calls OnClose.
/// </summary>
public abstract class ShopPanel : MonoBehaviour
{
    protected bool initialized;

    public abstract void Initialize();
    public abstract void OnOpen();
    public abstract void OnClose();

    protected virtual void OnEnable()
    {
        if (!initialized)
        {
            Initialize();
        }
        OnOpen();
    }

    protected virtual void OnDisable()
    {
        OnClose();
    }
}
