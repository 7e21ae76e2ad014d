using UnityEngine;

/// <summary>
/// How fed the animal is. Changes by regeneration per second (negative drains), so hunger grows
/// over time; eating restores it.
/// </summary>
public class Satiety : StatAbility
{
    public override void Act()
    {
        base.Act();

        Value += regeneration * refreshTime;
    }
}
