/*
 * Serves as one shop row for upgrading a player ability. Awake rebinds it to the player's ability
 * whose full type name matches the name stored from the inspector, and sizes its bar to the number
 * of level prices. The upgrade button forwards the row index to the owning AbilitiesShop.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UpgradableAbility : MonoBehaviour
{
    public string abilityTypeName;
    public Ability ability;
    public GameObject buyButton;
    public int[] levelsPrices;
    public Bar bar;
    public Text priceText;
    public Text nameText;
    [HideInInspector]
    public int index;
    [HideInInspector]
    public AbilitiesShop shop;

    void OnValidate()
    {
        if (ability != null)
        {
            abilityTypeName = ability.GetType().FullName;
        }
    }

    public void Awake()
    {
        // Runs in Awake, so Player.Instance must already have its abilities collected; with no
        // match, the inspector reference is kept.
        foreach (var item in Player.Instance.abilities)
        {
            if (item == null)
                continue;
            string itemName = item.GetType().FullName;
            if (String.Equals(itemName, abilityTypeName))
            {
                ability = item;
                break;
            }
        }

        // Each entry in levelsPrices is one level, so the bar's total is the number of purchasable
        // levels.
        bar.total = levelsPrices.Length;
        bar.Initialize();
    }

    public void Upgrade()
    {
        shop.Upgrade(index);
    }

}
