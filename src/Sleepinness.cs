using UnityEngine;

/// <summary>
/// How rested the animal is. Changes by regeneration per second (negative drains), so tiredness
/// grows over time; running low puts the animal to sleep by force.
/// </summary>
public class Sleepinness : StatAbility
{
    public override void Act()
    {
        base.Act();

        Value += regeneration * refreshTime;
    }

    /// <summary>
    /// Sleep's restore: adds amount, clamped to maxValue like any write.
    /// </summary>
    public void Regen(float amount)
    {
        Value += amount;
    }

    protected override void OnLowValue()
    {
        base.OnLowValue();

        // The only caller of ForcedSleep. A blocked SleepAbility (flying, dead) cannot sleep, since
        // its object stays inactive and could not run the sleep.
        var sleep = GetAbility<SleepAbility>();
        if (sleep != null && sleep.deactivators.Count == 0)
        {
            sleep.ForcedSleep();
        }
    }
}
