/*
 * Drives idle wandering for an animal that is not hurt and flight once it is. Each Act either
 * keeps the animal standing in place or sends it to a random waypoint. Update notices damage,
 * marks the animal scared and keeps choosing new random waypoints as each one is reached.
 */
using UnityEngine;

public class PeacefulAbility : PassiveAbility
{
    public float standPossibility = 0.5f;

    private PathFindAbility pathFinder;
    private Health health;

    private bool scared;

    public override void AbilityStart()
    {
        base.AbilityStart();
        pathFinder = GetAbility<PathFindAbility>();
        health = GetAbility<Health>();
    }

    public override void Act()
    {
        base.Act();

        // Standing is chosen with chance 1 - standPossibility, and only at full health; with the
        // default 0.5 that is about half the time.
        if(Random.value > standPossibility && health.Value == health.maxValue)
        {
            pathFinder.target = animal.transform;
        }
        else
        {
            pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
        }
    }

    private void Update()
    {
        // While scared, a new waypoint is chosen only after the current one is reached.
        if (scared && !pathFinder.TargetReached)
            return;

        if (health.Value < health.maxValue)
        {
            scared = true;
            pathFinder.target = BotManager.Instance.wayPoints.RandomItem();
        }
    }
}
