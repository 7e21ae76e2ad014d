/*
 * Keeps a stamina stat regenerating each tick. Forward or backward movement reduces the
 * regeneration and sprinting stops it, and move speed is halved while the stat is low.
 */
using UnityEngine;

public class Endurance : StatAbility
{
    public float regenRate = 10f;

    private MoveAbility moveAbility;
    private AttackAbility attackAbility;
    private SprintAbility sprintAbility;

    public override void AbilityStart()
    {
        moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        sprintAbility = GetAbility<SprintAbility>();
        base.AbilityStart();
    }

    public override void Act()
    {
        base.Act();

        float change = regenRate;

        float forward = Mathf.Abs(moveAbility.moveDirection.z);

        // Absolute z is used, so backing up counts like walking. With regenRate 10, |z| of 0.3
        // gives 5 per second, and |z| of 0.6 or an active sprint gives 0.
        if (forward > 0 || sprintAbility.active)
        {
            if (forward > 0.5f || sprintAbility.active)
            {
                change = 0;
            }
            else
                change /= 2;
        }

        Value += change * refreshTime;
    }

    /// <summary>
    /// The amount is applied as given, not scaled by refreshTime. The Value setter clamps the
    /// result.
    /// </summary>
    public void Change(float change)
    {
        Value += change;
    }

    protected override void OnLowValue()
    {
        base.OnLowValue();
        // This halving is undone by the doubling in OnNormalValue, so the two must stay paired one
        // to one.
        moveAbility.speedMultiplyer *=0.5f;
    }

    protected override void OnNormalValue()
    {
        base.OnNormalValue();

        if (moveAbility != null)
            moveAbility.speedMultiplyer *= 2;
    }
}
