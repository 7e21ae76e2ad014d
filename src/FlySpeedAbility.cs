/*
 * Builds a speed multiplier from percentages in cloud data.
 */
using UnityEngine;

public class FlySpeedAbility : PassiveAbility
{
    float baseSpeedModifier;
    float incPerLevelSpeedModifier;

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Example: base 20 and bonus 5 give 1.2 and 0.05, so level 3 yields 1.35.
        this.baseSpeedModifier = 1f + data.baseLevel / 100f;
        this.incPerLevelSpeedModifier = data.perLevelBonus / 100f;
    }

    public override float GetScaledAbilityFloatValue()
    {
        return baseSpeedModifier + this.level * incPerLevelSpeedModifier;
    }
}
