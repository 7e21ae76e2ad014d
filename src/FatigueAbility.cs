/*
 * On a level update, sets currentFatigue to perLevelStats at the current level index.
 */
using UnityEngine;

public class FatigueAbility : Ability
{
    public float[] perLevelStats;
    public float currentFatigue = 100;

    public override void UpdateLevel()
    {
        currentFatigue = perLevelStats[this.level];
    }
}
