using UnityEngine;

/// <summary>
/// How much the animal has drunk. Changes by regeneration per second (negative drains), so thirst
/// grows over time; drinking restores it.
/// </summary>
public class WaterStat : StatAbility
{
    public override void Act()
    {
        base.Act();

        Value += regeneration * refreshTime;
    }
}
