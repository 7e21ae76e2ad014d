using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skin in a skins shop. It shows the skin's price until bought, and its button asks the shop
/// to select the skin.
/// </summary>
public class SkinShopItem : ShopItem
{
    public SkinsShop.Skin skin;
    public int price;
    public int index;
    public Text priceText;
    public Text stateText;

    public bool Bought
    {
        get
        {
            return skin != null && skin.bought;
        }
        set
        {
            if (skin != null)
            {
                skin.bought = value;
            }
            ShowPrice();
        }
    }

    /// <summary>
    /// Items are clones whose index is set after they wake, so the listener reads index and finds
    /// the shop only when clicked.
    /// </summary>
    void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Select);
        }
    }

    void OnEnable()
    {
        ShowPrice();
    }

    void Select()
    {
        var shop = GetComponentInParent<SkinsShop>();
        if (shop != null)
        {
            shop.SelectSkin(index);
        }
    }

    void ShowPrice()
    {
        if (skin != null)
        {
            price = skin.price;
        }
        if (priceText != null)
        {
            priceText.text = price.ToString();
            priceText.gameObject.SetActive(!Bought);
        }
    }
}
