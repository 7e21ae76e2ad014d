/*
 * Sells and equips skins for one CustomizeAbillity of the player, matched by its type name.
 * Initialize runs once. It finds that ability, overwrites skin data from a cloud sheet and loads
 * bought and selected flags from PlayerPrefs. It then clones the template item per skin, each with
 * a mannequin showing its skin, and applies the saved selection. SelectSkin buys if needed,
 * equips, saves, and mirrors the choice onto the mannequins of the other shop items. The customize
 * ability must be found before prefs load, because the prefs keys are built from its type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class SkinsShop : ShopPanel
{
    /// <summary>
    /// Filled lazily by Instance; a shop with mainShop set replaces it during Initialize.
    /// </summary>
    private static SkinsShop instance;

    [Header("Подгружать значения из облака (лист по имени gameObject'а")]
    public bool useCloudData;
    public bool mainShop;
    [HideInInspector]
    public string customizeName;
    public CustomizeAbillity customize;
    public SkinShopItem templateSkin;
    public List<ShopItem> otherItems;
    public List<CustomizeAbillity> otherCustomizeAbillities;
    public Skin[] skins;

    [HideInInspector]
    public int selectedSkin;
    SkinShopItem[] skinsItems;

    public static SkinsShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SkinsShop>();
            }
            return instance;
        }
    }

    void OnValidate()
    {
        if (customize != null)
        {
            customizeName = customize.GetType().FullName;
        }
    }

    public override void Initialize()
    {
        if (!initialized)
        {
            if (mainShop && instance != this)
            {
                instance = this;
            }
            FindCustomize();
            LoadCloudData();
            LoadPlayerPrefs();
            // The template serves as item 0, and its parent holds the clones.
            Transform shopItemsContainer = templateSkin.transform.parent;
            templateSkin.skin = skins[0];
            templateSkin.price = skins[0].price;
            Mannequin.CreateMannequin(templateSkin);
            CustomizeAbillity[] templateCustomize = templateSkin.GetComponentsInChildren<CustomizeAbillity>(true);
            foreach(var item in templateCustomize)
            {
                // The mannequin's component whose type name matches becomes its main customize and
                // shows skin 0.
                if (item.GetType().ToString().Equals(customizeName))
                {
                    templateSkin.mannequin.mainCustomize = item;
                    item.SetCustom(0);
                }
            }
            skinsItems = new SkinShopItem[skins.Length];
            skinsItems[0] = templateSkin;
            for(int i = 1;i< skins.Length;i++)
            {
                // Each clone copies the template's current state, then gets its own skin, index
                // and mannequin showing skin i.
                skinsItems[i] = Instantiate(templateSkin);
                skinsItems[i].transform.parent = shopItemsContainer;
                skinsItems[i].transform.localScale = templateSkin.transform.localScale;
                skinsItems[i].skin = skins[i];
                skinsItems[i].index = i;
                Mannequin.CreateMannequin(skinsItems[i]);
                skinsItems[i].mannequin.mainCustomize.SetCustom(i);
            }
            SelectSkin(customize.selected);
            otherItems = new List<ShopItem>(LANRIDOR.GameManager.Instance.GetComponentsInChildren<ShopItem>(true));
            // Leaves only non-skin items, whose mannequins UpdateOtherItems dresses in the
            // selected skin.
            otherItems.RemoveAll(o => skinsItems.Contains(o));
            initialized = true;
        }
    }

    private void LoadCloudData()
    {
        SkinCloudData[] cloudData = null;
        if (useCloudData)
        {
            if (LANRIDOR.GameManager.balanceSheetId != null)
            {
                cloudData = LANRIDORCloud.ReadSheet<SkinCloudData>(LANRIDOR.GameManager.balanceSheetId, this.name);
            }
            if (cloudData != null)
            {
                // Rows map to skins by position, and only when the counts match. For example, row
                // 2 sets skins[2].minValue from bonusStats and maxValue from maxStats.
                if (cloudData.Length == skins.Length)
                {
                    for (int i = 0; i < cloudData.Length; i++)
                    {
                        skins[i].name = cloudData[i].name;
                        skins[i].minValue = cloudData[i].bonusStats;
                        skins[i].maxValue = cloudData[i].maxStats;
                        skins[i].price = cloudData[i].price;
                    }
                }
                else
                {
                    Debug.LogError("Количество скинов в магазине и в облаке не совпадает! "+skins.Length+" в магазине и "+cloudData.Length+" в таблице");
                }
            }
        }
    }

    /// <summary>
    /// Selecting an unbought skin tries to buy it; on success it recurses once, now taking the
    /// bought branch. On a failed purchase selectedSkin stays as it was, and so does the item
    /// labelled "Selected".
    /// </summary>
    public void SelectSkin(int index)
    {
        if (skins[index].bought)
        {
            selectedSkin = index;
            customize.SetCustom(selectedSkin);
        }
        else if(BuyCustom(index))
        {
            skinsItems[index].Bought = true;
            skinsItems[index].priceText.gameObject.SetActive(false);
            selectedSkin = index;
            customize.SetCustom(selectedSkin);
            SelectSkin(index);
        }
        // Prefs are written and labels refreshed even after a failed purchase, so the previous
        // selection is saved again.
        SavePlayerPrefs();
        UpdateOtherItems(selectedSkin);

        foreach(var item in skinsItems)
        {
            item.stateText.text = "Select";
        }
        skinsItems[selectedSkin].stateText.text = "Selected";
    }

    public override void OnOpen()
    {
        UpdateOtherItems(selectedSkin);
    }
    public override void OnClose()
    {
        
    }

    void UpdateOtherItems(int index)
    {
        // Built on first use. Mannequins are created for items that lack one, and items whose
        // mannequin has no component of the customize's type are left out. An empty result
        // triggers a rebuild on the next call.
        if (otherCustomizeAbillities == null || otherCustomizeAbillities.Count==0)
        {
            otherCustomizeAbillities = new List<CustomizeAbillity>();
            foreach(var item in otherItems)
            {
                if (item.mannequin == null)
                {
                    Mannequin.CreateMannequin(item);
                }
                CustomizeAbillity itemCustomize = item.mannequin.GetComponentInChildren(customize.GetType(), true) as CustomizeAbillity;
                if (itemCustomize)
                {
                    otherCustomizeAbillities.Add(itemCustomize);
                }
            }
        }

        foreach(var item in otherCustomizeAbillities)
        {
            item.SetCustom(index);
        }
    }

    public virtual bool BuyCustom(int index)
    {
        Skin skin = skins[index];
        // The game manager is asked to charge the price only for unbought skins. Success marks the
        // skin bought, records it as selected and reports the purchase.
        if (!skin.bought && LANRIDOR.GameManager.Instance.Buy(skin.price))
        {
            skin.bought = true;
            customize.selected = index;
            GBNHZshow.Instance.Show("buyskin");
            LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", "Skin "+index);
            return true;
        }
        // On failure the customize ability is reset through its parameterless SetCustom.
        customize.SetCustom();
        return false;

    }

    void SavePlayerPrefs()
    {
        // Keys combine the customize type name, e.g. type Foo gives "Customizable_Foo_selected"
        // and "Customizable_Foo_2_bought" for skin 2.
        PlayerPrefs.SetInt("Customizable_" + customize.GetType() + "_selected", selectedSkin);
        for(int i = 1;i < skins.Length; i++)
        {
            PlayerPrefs.SetInt("Customizable_" + customize.GetType() + "_" + i + "_bought", skins[i].bought ? 1 : 0);
        }
    }
    void LoadPlayerPrefs()
    {
        customize.selected = PlayerPrefs.GetInt("Customizable_" + customize.GetType() + "_selected");
        // Skin 0 is always owned and never saved. A missing selected key reads as 0, so a new
        // player starts on skin 0.
        skins[0].bought = true;
        for (int i = 1; i < skins.Length; i++)
        {
            skins[i].bought = PlayerPrefs.GetInt("Customizable_" + customize.GetType() + "_" + i + "_bought") != 0;
        }
    }





    private void FindCustomize()
    {
        // Takes the first player ability whose full type name equals customizeName; with no match,
        // the inspector reference stays.
        foreach(var item in Player.Instance.abilities)
        {
            if (item != null)
            {
                string itemName = item.GetType().FullName;
                if (String.Equals(itemName, customizeName))
                {
                    customize = item as CustomizeAbillity;
                    break;
                }
            }

        }
    }






    [Serializable]
    public class Skin
    {
        public string name;
        public int price;
        public bool bought;
        public string description;
        public int minValue;
        public int maxValue;
    }
}
