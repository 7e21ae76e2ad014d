/*
 * Sprint toggled by Enable and Disable. Enabling multiplies speedMultiplyer on every MoveAbility
 * by a level-scaled factor and shows haste particles, and disabling divides by the factor again.
 * While active, Act drains Endurance per second; at 0 it sends a pointer-up to the button's
 * EventTrigger, and Update keeps the button non-interactable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SprintAbility : PassiveAbility
{
    public Button button;

    public float enduranceDecrease = 10f;

    private float baseSpeedMultiplier;
    private float incPerLevelSpeedMultiplier;

    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public GameObject[] hasteParticles;

    List<MoveAbility> moveAbilities;

    private Endurance endurance;

    private float startTime;

    public override void AbilityStart()
    {
        base.AbilityStart();
        moveAbilities = GetAbilities<MoveAbility>();
        endurance = GetAbility<Endurance>();

        // Starts blocked by its own deactivator, and Enable and Disable remove and re-add it.
        AddDeactivator(this);
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Percent values: baseLevel 20 and perLevelBonus 5 at level 2 give 1.2 + 2 × 0.05 = 1.3.
        baseSpeedMultiplier = 1 + data.baseLevel / 100f;
        incPerLevelSpeedMultiplier = data.perLevelBonus / 100f;
    }

    public override float GetScaledAbilityFloatValue()
    {
        return baseSpeedMultiplier + level * incPerLevelSpeedMultiplier;
    }

    public void Enable()
    {
        if (!active && endurance.Value > 0)
        {
            RemoveDeactivator(this);

            foreach (var moveAbility in moveAbilities)
                moveAbility.speedMultiplyer *= GetScaledAbilityFloatValue();

            foreach (var particles in hasteParticles)
                particles.SetActive(true);
        }
    }

    public void Disable()
    {
        if (active)
        {
            AddDeactivator(this);

            // The division restores the old speed only if the factor is the same as at Enable, so
            // level must not change in between.
            foreach (var moveAbility in moveAbilities)
                moveAbility.speedMultiplyer /= GetScaledAbilityFloatValue();

            foreach (var particles in hasteParticles)
                particles.SetActive(false);
        }
    }

    public override void Act()
    {
        base.Act();

        if (inMenu) return;

        if (active)
        {
            endurance.Value -= enduranceDecrease * refreshTime;
        }

        if (endurance.Value <= 0)
            button.GetComponent<EventTrigger>().OnPointerUp(null);
    }

    void Update()
    {
        button.interactable = endurance.Value > 0;
    }
}
