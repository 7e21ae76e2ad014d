/*
 * On a level update, sets currentVector to perLevelStats at the current level index.
 */
using UnityEngine;

public class FlightVectorAbility : Ability
{
    public float[] perLevelStats;
    public float currentVector = 45f;

    public override void UpdateLevel()
    {
        currentVector = this.perLevelStats[level];
    }
}
