/*
 * Lets an animal drink while it is touching water. Water-layer objects reported by the trigger
 * collider become activators of this ability. Each Act adds 20 to the water stat and plays a
 * drinking animation with a 2-second movement delay, unless moveType is 1.
 */
using UnityEngine;

public class DrinkAbility : ActiveAbility
{
    public PlayerTriggerCollider trigger;
    private WaterStat stat;

    private LayerMask waterLayer;

    public override void AbilityStart()
    {
        base.AbilityStart();
        trigger.itemCheckers.Add(this);
        // Stores the layer index, not a bitmask, so it can be compared directly with
        // GameObject.layer.
        waterLayer = LayerMask.NameToLayer("Water");
        stat = GetAbility<WaterStat>();
    }

    public override void Act()
    {
        base.Act();

        if (animal.animator.GetInteger("moveType") != 1)
        {
            animal.animator.SetTrigger("drinking");
            GetAbility<MoveAbility>().delay = 2f;
        }
        // Water is added on every Act, whether or not the animation played.
        stat.Value += 20f;
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.layer == waterLayer)
        {
            AddActivator(item);
            // Returning true claims the item; other objects are left for other checkers.
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.layer == waterLayer)
        {
            RemoveActivator(item);
        }
    }
}
