/*
 * Refills an animal's stats once it is fully grown. It is active only for the player at its last
 * age, and Act sets health, and for the player the other stats, to their maximum.
 */
using UnityEngine;

public class KeepStatsMaxedAbility : PassiveAbility
{
    Health health;
    Satiety satiety;
    Endurance endurance;
    Sleepinness sleepinness;
    WaterStat waterStat;
    AgeAbility ageAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = this.GetAbility<Health>();
        satiety = this.GetAbility<Satiety>();
        endurance = this.GetAbility<Endurance>();
        sleepinness = this.GetAbility<Sleepinness>();
        waterStat = this.GetAbility<WaterStat>();
        ageAbility = GetAbility<AgeAbility>();

        // A currentAge equal to the last entry of ages means fully grown; non-player animals stay
        // inactive.
        active = playerAbility && ageAbility.currentAge == ageAbility.ages.LastItem();
    }

    private void Update()
    {
        var was = active;
        active = playerAbility && ageAbility.currentAge == ageAbility.ages.LastItem();
        // The loop starts when the last age is reached, not again every frame.
        if (active && !was)
        {
            base.AbilityStart();
        }
    }

    public override void Act()
    {
        base.Act();
        health.UpdateToMaxValue();
        // Health is maxed for any animal; the other four stats only for the player.
        if (playerAbility)
        {
            satiety.UpdateToMaxValue();
            endurance.UpdateToMaxValue();
            sleepinness.UpdateToMaxValue();
            waterStat.UpdateToMaxValue();
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
    }
}
