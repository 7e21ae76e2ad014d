/*
 * On a level update, sets currentSpeed to perLevelStats at the current level index.
 */
using UnityEngine;

public class FlightSpeedAbility : Ability
{
    public float[] perLevelStats;
    public float currentSpeed = 0.2f;

    public override void UpdateLevel()
    {
        currentSpeed = this.perLevelStats[level];
    }
}
