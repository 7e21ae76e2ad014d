/*
 * Heals Health by regenSpeed per second while Satiety is above 0.1. The rate per level comes from
 * perLevelRegenerationSpeed.
 */
using UnityEngine;

public class RegenerationAbility : PassiveAbility
{
    public float regenSpeed = 0.5f;

    private Health health;
    private Satiety satiety;

    public float[] perLevelRegenerationSpeed;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
    }

    public override void Act()
    {
        base.Act();

        bool hungry = satiety.Value <= 0.1f;

        if (!hungry)
            health.Value += regenSpeed * refreshTime;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // level indexes the array directly, so it needs an entry for every level reached.
        regenSpeed = perLevelRegenerationSpeed[level];
    }
}
