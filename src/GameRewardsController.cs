/*
 * Holds an inspector-editable list of name and value pairs, reached through a static Instance
 * found lazily in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The named rewards; a completed mission pays the reward with its name.
/// </summary>
public class GameRewardsController : MonoBehaviour
{
    private static GameRewardsController instance;
    public static GameRewardsController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameRewardsController>();
            }
            return instance;
        }
    }

    public List<Reward> rewards = new List<Reward>();

    /// <summary>
    /// Serializable lets Unity show and save each Reward inside the rewards list, while the
    /// constructor lets code add entries too.
    /// </summary>
    [Serializable]
    public class Reward
    {
        public string name;
        public int value;

        public Reward(string name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }
}
