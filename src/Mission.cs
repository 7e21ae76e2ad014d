using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public enum TaskType
{
    GrowToAdult,
    GrowUp,
    KillPeacefulAnimal,
    KillPredator,
    KillBoss,
    FindFemale,
    GetChildToAGroup,
    MoveFemaleToHome,
    MakeAChild,
    GrowAChild
}

/// <summary>
/// One mission: count tasks of a type complete it.
/// </summary>
[Serializable]
public class Mission
{
    public string name;
    public TaskType type;
    public int count;

    /// <summary>
    /// Counts amount tasks of type toward the current mission; does nothing where there is no
    /// MissionManager (the menu).
    /// </summary>
    public static void Progress(TaskType type, int amount = 1)
    {
        if (MissionManager.Instance != null)
        {
            MissionManager.Instance.AddProgress(type, amount);
        }
    }
}

/// <summary>
/// Runs the missions in order; the current one and its progress are kept in PlayerPrefs.
/// </summary>
public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public List<Mission> missions = new List<Mission>();
    public int current;
    public int progress;

    /// <summary>
    /// Null once every mission is done.
    /// </summary>
    public Mission CurrentMission
    {
        get
        {
            if (current >= 0 && current < missions.Count)
            {
                return missions[current];
            }
            return null;
        }
    }

    void Awake()
    {
        current = PlayerPrefs.GetInt("missionCurrent");
        progress = PlayerPrefs.GetInt("missionProgress");
    }

    /// <summary>
    /// Only tasks of the current mission's type count. On completion the reward of the same name,
    /// if any, is paid and the next mission starts from 0.
    /// </summary>
    public void AddProgress(TaskType type, int amount)
    {
        Mission mission = CurrentMission;
        if (mission == null || mission.type != type)
        {
            return;
        }

        progress += amount;

        if (progress >= mission.count)
        {
            if (GameRewardsController.Instance != null)
            {
                var reward = GameRewardsController.Instance.rewards.Find(o => o.name == mission.name);
                if (reward != null)
                {
                    GameManager.Instance.AddMoney(reward.value);
                }
            }

            Debug.Log("Mission " + mission.name + " completed");

            current++;
            progress = 0;
        }

        Save();
    }

    /// <summary>
    /// Starts the current mission over.
    /// </summary>
    public void Reset()
    {
        progress = 0;
        Save();
    }

    void Save()
    {
        PlayerPrefs.SetInt("missionCurrent", current);
        PlayerPrefs.SetInt("missionProgress", progress);
    }
}
