/*
 * Turning speed from cloud data, growing linearly with level: base 90 and bonus 10 at level 2 give
 * 110.
 */
using UnityEngine;

public class FlyManeuverAbility : PassiveAbility
{
    float baseRotateSpeed;
    float perLevelRotateSpeed;

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseRotateSpeed = data.baseLevel;
        perLevelRotateSpeed = data.perLevelBonus;
    }

    public override float GetScaledAbilityFloatValue()
    {
        return baseRotateSpeed + this.level * perLevelRotateSpeed;
    }
}
