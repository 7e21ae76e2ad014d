/*
 * Keeps a boss near where it started. At start it leaves a marker object at its spawn position.
 * Whenever it is not aggressive and has wandered more than 20 units from that marker, its path
 * target is set back to the marker.
 */
using LANRIDOR;
using UnityEngine;

public class BossAbility : PassiveAbility
{
    private Transform startPos;
    private AgressiveAbility agressiveAbility;
    private PathFindAbility pathFindAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();

        // A separate object is needed because the path target is a Transform, and the boss's own
        // transform moves.
        startPos = new GameObject("BossStartPos").transform;
        startPos.position = transform.position;
        startPos.SetParent(GameManager.Instance.mapMarksContainer);
        agressiveAbility = GetAbility<AgressiveAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();
    }

    public override void Act()
    {
        base.Act();

        if (!agressiveAbility.activated)
        {
            float dist = Vector3.Distance(animal.transform.position, startPos.position);
            if (dist > 20f)
            {
                pathFindAbility.target = startPos;
                agressiveAbility.activated = false;
            }
        }
    }
}
