/*
 * Lets a predator feed on animals of another side met through its trigger. Living ones are watched
 * in itemsToCheck, and once their Health reads 0 they are tagged food and handed to EatAbility,
 * and to GrabAbility when present. Contacts that are already dead are handed to EatAbility at
 * once. Leaving the trigger drops the eat target and the watch entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PredatorAbility : PassiveAbility
{
    public PlayerTriggerCollider triggerCollider;

    private EatAbility eatAbility;
    private GrabAbility grabAbility;

    private List<Health> itemsToCheck;

    public bool playerCanMoveAnimals;

    public override void AbilityStart()
    {
        base.AbilityStart();
        eatAbility = animal.GetAbility<EatAbility>();
        grabAbility = GetAbility<GrabAbility>();

        triggerCollider.itemCheckers.Add(this);
        itemsToCheck = new List<Health>();
    }

    public override void Act()
    {
        base.Act();

        // A dead entry stays in the list and is handed over again on every Act until it leaves the
        // trigger.
        foreach (var item in itemsToCheck)
        {
            if (item != null)
            {
                // An exact 0 check works because the StatAbility setter clamps health at 0.
                if (item.Value == 0)
                {
                    var deadAnimal = item.animal;

                    deadAnimal.tag = "food";
                    eatAbility.food = Food.Check(deadAnimal.gameObject);
                    eatAbility.CheckItem(deadAnimal.gameObject);

                    if (grabAbility != null)
                        grabAbility.CheckItem(deadAnimal.gameObject);
                }
            }
            else
            {
                // A destroyed entry is removed, and the loop stops because the list changed during
                // foreach. Only one such entry is cleared per Act.
                itemsToCheck.Remove(item);
                break;
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // The true argument includes inactive children in the search.
        var itemAnimal = item.GetComponentInChildren<Animal>(true);

        if (itemAnimal != null && itemAnimal.side != this.animal.side)
        {
            var itemHealth = itemAnimal.GetAbility<Health>();

            if (itemHealth != null)
            {
                if (itemHealth.Value == 0)
                {
                    itemAnimal.tag = "food";

                    eatAbility.food = Food.Check(item);
                    eatAbility.CheckItem(item);

                    return true;
                }
                else
                {
                    itemsToCheck.Add(itemHealth);
                }
            }
        }

        return false;
    }



    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);

        // The food reference is cleared only if the leaving item was really an EatAbility
        // activator.
        if (eatAbility.RemoveActivator(item))
        {
            eatAbility.food = null;
        }

        var itemAnimal = item.GetComponentInChildren<Animal>(true);

        if (itemAnimal != null && itemAnimal.side != this.animal.side)
        {
            var itemHealth = itemAnimal.GetAbility<Health>();

            if (itemHealth != null)
            {
                itemsToCheck.Remove(itemHealth);
            }
        }        
    }
}
