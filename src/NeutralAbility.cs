/*
 * Keeps an animal passive until it takes damage. It starts with aggression switched off. Once
 * health falls below maximum, it turns off peaceful behaviour, turns aggression on and adds itself
 * as its own deactivator.
 */
using UnityEngine;

public class NeutralAbility : PassiveAbility
{
    private Health health;
    private PeacefulAbility peacefulAbility;
    private AgressiveAbility agressiveAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        agressiveAbility = GetAbility<AgressiveAbility>();

        // Aggression is off from the start, using this ability as the deactivator key that Act
        // later removes.
        agressiveAbility.AddDeactivator(this);
    }

    public override void Act()
    {
        base.Act();

        if (health.Value < health.maxValue)
        {
            peacefulAbility.AddDeactivator(this);

            agressiveAbility.RemoveDeactivator(this);
            AddDeactivator(this);
        }
    }
}
