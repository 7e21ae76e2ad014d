using UnityEngine;
using LANRIDOR;

/// <summary>
/// The abilities shop: each UpgradableAbility row under it buys its ability's next level. Levels are
/// kept in PlayerPrefs and applied when the shop is initialized at game start.
/// </summary>
public class AbilitiesShop : ShopPanel
{
    private UpgradableAbility[] rows;

    /// <summary>
    /// Wakes each row itself (rows under a hidden panel have not woken yet, and Awake finds the
    /// row's ability on the player), then applies its saved level.
    /// </summary>
    public override void Initialize()
    {
        if (initialized)
        {
            return;
        }

        rows = GetComponentsInChildren<UpgradableAbility>(true);

        for (int i = 0; i < rows.Length; i++)
        {
            UpgradableAbility row = rows[i];
            row.index = i;
            row.shop = this;
            row.Awake();

            if (row.ability != null)
            {
                row.ability.level = PlayerPrefs.GetInt(LevelKey(row), row.ability.level);
                row.ability.UpdateLevel();
            }

            ShowRow(row);
        }

        initialized = true;
    }

    public override void OnOpen()
    {
        foreach (var row in rows)
        {
            ShowRow(row);
        }
    }

    public override void OnClose()
    {

    }

    /// <summary>
    /// Buys the row's next level at levelsPrices[level]; refused at the last level or without
    /// enough crystals.
    /// </summary>
    public void Upgrade(int index)
    {
        UpgradableAbility row = rows[index];
        if (row.ability == null)
        {
            return;
        }

        int level = row.ability.level;
        if (level >= row.levelsPrices.Length)
        {
            Debug.Log(row.abilityTypeName + " is at its last level");
            return;
        }

        if (GameManager.Instance.Buy(row.levelsPrices[level]))
        {
            row.ability.level = level + 1;
            row.ability.UpdateLevel();
            PlayerPrefs.SetInt(LevelKey(row), row.ability.level);
            ShowRow(row);
        }
    }

    /// <summary>
    /// Shows the level on the row's bar and the next level's price, or MAX.
    /// </summary>
    void ShowRow(UpgradableAbility row)
    {
        if (row.ability == null)
        {
            return;
        }

        int level = row.ability.level;
        row.bar.SetValue(level);
        if (row.priceText != null)
        {
            row.priceText.text = level < row.levelsPrices.Length ? row.levelsPrices[level].ToString() : "MAX";
        }
    }

    static string LevelKey(UpgradableAbility row)
    {
        return "AbilityLevel_" + row.abilityTypeName;
    }
}
