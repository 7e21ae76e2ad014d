/*
 * Howling plays an animation, spawns particles at the mouth, refills endurance and sets the button
 * cooldown from cloud data.
 */
using UnityEngine;

public class HowlAbility : ActiveAbility
{
    private Endurance endurance;
    private MoveAbility move;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    float baseCooldownSec;
    float perLevelCooldownSec;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = this.GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseCooldownSec = data.baseLevel;
        perLevelCooldownSec = data.perLevelBonus;
    }

    public override float GetScaledAbilityFloatValue()
    {
        return baseCooldownSec + this.perLevelCooldownSec * this.level;
    }

    public override void Act()
    {
        base.Act();
        // Cooldown seconds divided by 60: base 30, bonus 5 and level 2 give 40, and a multiplier
        // near 0.67.
        this.buttonCoolDown.CD_multiplier = GetScaledAbilityFloatValue() / 60f;

        move.delay++;
        // A sleeping animal skips the howl animation.
        if (animal.animator.GetInteger("moveType") != (int)Animal.EMoveType.Sleep)
        {
            animal.animator.SetTrigger("howl");
        }
        // Parented to the mouth and placed by local position, not by world position.
        Instantiate(GamePrefabs.Instance.howlParticles, mouth, false);
        endurance.Value += 9999999f;
    }
}
