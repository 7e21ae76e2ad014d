using UnityEngine;

/// <summary>
/// Bites the food in the trigger (items tagged "food"; PredatorAbility tags corpses so). Each bite
/// restores the eaten part of the food's satietyRestore and healthRestore.
/// </summary>
public class EatAbility : ActiveAbility
{
    [Header("Eat")]
    public Food food;
    public float biteSize = 10f;
    public PlayerTriggerCollider trigger;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Food entering the trigger comes through CheckItem; corpses also come from PredatorAbility.
        if (trigger != null)
        {
            trigger.itemCheckers.Add(this);
        }
    }

    public override void Act()
    {
        base.Act();

        if (food == null)
        {
            food = NextFood();
        }
        if (food == null)
        {
            return;
        }

        // Eat can call Ate, which drops the food, so the values are read from a local copy.
        var bitten = food;
        float part = bitten.Eat(this, biteSize);

        var satiety = GetAbility<Satiety>();
        if (satiety != null)
        {
            satiety.Value += part * bitten.satietyRestore;
        }
        var health = GetAbility<Health>();
        if (health != null)
        {
            health.Value += part * bitten.healthRestore;
        }

        if (animal.animator != null)
        {
            animal.animator.SetTrigger("eat");
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("food"))
        {
            if (food == null)
            {
                food = Food.Check(item);
            }
            // The item stays an activator while it is in the trigger.
            AddActivator(item);
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        RemoveActivator(item);

        if (food != null && (food.gameObject == item || item.GetComponentInParent<Food>() == food))
        {
            food = null;
        }
    }

    /// <summary>
    /// Food's call when the food is finished: it stops being an activator and is dropped.
    /// </summary>
    public void Ate(float size)
    {
        if (food != null)
        {
            RemoveActivator(food.gameObject);
        }
        food = null;
    }

    /// <summary>
    /// Another food still in the trigger, once the tracked one is gone.
    /// </summary>
    private Food NextFood()
    {
        foreach (var item in activators)
        {
            var go = item as GameObject;
            if (go != null && go.CompareTag("food"))
            {
                var next = Food.Check(go);
                if (next.progress < 1)
                {
                    return next;
                }
            }
        }
        return null;
    }
}
