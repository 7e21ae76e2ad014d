/*
 * On a level update, sets currentDistance to perLevelStats at the current level index.
 */
using UnityEngine;

public class FlightDistanceAbility : Ability
{
    public float[] perLevelStats;
    public float currentDistance = 0.25f;

    public override void UpdateLevel()
    {
        currentDistance = perLevelStats[this.level];
    }
}
