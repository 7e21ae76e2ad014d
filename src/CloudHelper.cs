/*
 * Reads balance values from a spreadsheet with LANRIDORCloud.ReadSheet and writes them into the
 * game. The "Food" sheet optionally updates food prefabs, "ShopParameters" sets the GameManager's
 * REWARD and AMAZON values, and "Rewards" updates GameRewardsController. LoadData returns at once
 * when balanceSheetId is null; otherwise it ends by calling LoadGameRewards.
 */
using UnityEngine;
using GoogleSpreadsheetsApi;
using System.Collections.Generic;
using System;

/// <summary>
/// One sheet row, matched to game data by its name.
/// </summary>
[System.Serializable]
public class BaseCloudData
{
    public string name;
    public int value;
}

public class CloudHelper : MonoBehaviour {

    private static CloudHelper instance;
    public static CloudHelper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CloudHelper>();
            }
            return instance;
        }
    }

    [Serializable]
    public class FoodCloudData
    {
        public string name;
        public float health;
        public float satiety;
        public bool isSpecial;
    }

    [Header("Подгрузка значений еды из облака в префабы. Меняет префабы!")]
    public bool loadFoodParameters;
    public List<Food> foodPrefabs;

    public void LoadData()
    {
        if (LANRIDOR.GameManager.balanceSheetId == null)
        {
            return;
        }

        if (loadFoodParameters)
        {
            var foodData = LANRIDORCloud.ReadSheet<FoodCloudData>(LANRIDOR.GameManager.balanceSheetId, "Food");
            if (foodData != null)
            {
                foreach (var item in foodData)
                {
                    // The match is exact and case-sensitive, and the first prefab found wins. Rows
                    // with no matching prefab are ignored.
                    var food = foodPrefabs.Find(o => o.name.Equals(item.name));

                    if (food != null)
                    {
                        food.healthRestore = item.health;
                        food.satietyRestore = item.satiety;
                        food.isSpecial = item.isSpecial;
                    }
                }
            }
        }

        // Only the REWARD and AMAZON rows are used; all other rows are ignored.
        var parametersData = LANRIDORCloud.ReadSheet<BaseCloudData>(LANRIDOR.GameManager.balanceSheetId, "ShopParameters");
        if (parametersData != null)
        {
            var list = new List<BaseCloudData>(parametersData);
            if (list != null)
            {
                var reward = list.Find(o => o.name.Equals("REWARD"));
                if (reward != null)
                {
                    LANRIDOR.GameManager.Instance.standartReward = reward.value;
                }

                var amazon = list.Find(o => o.name.Equals("AMAZON"));
                if (amazon != null)
                {
                    LANRIDOR.GameManager.Instance.paidVersionStartMoney = amazon.value;
                }
            }
        }

        LoadGameRewards();
    }

    /// <summary>
    /// Updates rewards with a matching name and appends the rest. A name repeated in the sheet
    /// updates the entry added for its first row, and the last value wins.
    /// </summary>
    public void LoadGameRewards()
    {
        var rewardsData = LANRIDORCloud.ReadSheet<BaseCloudData>(LANRIDOR.GameManager.balanceSheetId, "Rewards");
        if (rewardsData != null)
        {
            var list = GameRewardsController.Instance.rewards;

            foreach (var item in rewardsData)
            {
                var reward = list.Find(o => o.name.Equals(item.name));

                if (reward != null)
                {
                    reward.value = item.value;
                }
                else
                {
                    list.Add(new GameRewardsController.Reward(item.name, item.value));
                }
            }
        }
    }
}
