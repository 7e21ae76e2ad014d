/*
 * Lets the animal pick up food and carry it in its mouth, or feed it to its children. CheckItem
 * takes the first food in range that is not larger than the animal as the candidate and makes
 * items in range activators. Act grabs the candidate or releases what is held. While something is
 * held the attack ability is blocked. Releasing rescans collidedObjects for a new candidate, and
 * UncheckItem clears the candidate when an activator leaves. The button sprite shows grab, release
 * or feed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrabAbility : ActiveAbility
{
    [Header("Grab")]
    public PlayerTriggerCollider triggerCollider;
    [ColorBackground(ColorBackground.ColorType.ModelDependent)]
    public Transform mouth;
    public UnityEngine.UI.Image buttonImage;
    public Sprite grabSprite;
    public Sprite releaseSprite;
    public Sprite feedSprite;

    EatAbility eatAbility;
    AttackAbility attackAbility;
    MakeChildAbility makeChildAbility;
    List<ChildAbility> childs;

    /// <summary>
    /// food is the candidate in range; foodInMouth is what is held, and null when the mouth is
    /// empty.
    /// </summary>
    Food food;
    public Food foodInMouth;

    public override void AbilityStart()
    {
        base.AbilityStart();
        eatAbility = this.GetAbility<EatAbility>();
        attackAbility = this.GetAbility<AttackAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = this.GetAbility<MakeChildAbility>();
        if (makeChildAbility != null)
        {
            childs = new List<ChildAbility>();
        }
    }

    public override void Act()
    {
        base.Act();
        if (!foodInMouth)
        {
            if (food)
            {
                foodInMouth = food;
                // Blocks attacking while holding; Update lifts this block once the mouth is empty.
                attackAbility.AddDeactivator(this);
                if (attackAbility.enemyHealthBar != null)
                {
                    attackAbility.enemyHealthBar.gameObject.SetActive(false);
                }
                foodInMouth.transform.parent = mouth;
                foodInMouth.transform.localPosition = Vector3.zero;
                // Names containing "Fish" keep the mouth's orientation; other food is flipped 180
                // degrees about X.
                foodInMouth.transform.localRotation = food.name.Contains("Fish") ? Quaternion.identity :  Quaternion.Euler(180, 0, 0);
                foodInMouth.SetTrigger(true);
                if (playerAbility)
                {
                    buttonImage.sprite = releaseSprite;
                }
            }
        }
        else
        {
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;

                if (makeChildAbility != null && childs.Count > 0)
                {
                    // With children in range, the food is moved far below the scene before Fed is
                    // called.
                    foodInMouth.transform.position = Vector3.down * 9999;
                    makeChildAbility.Fed();
                }
            }
            foodInMouth.SetTrigger(false);
            foodInMouth.transform.parent = null;
            // The grab added this, not the food, as the deactivator; the Update step removes it.
            attackAbility.RemoveDeactivator(foodInMouth);
            foodInMouth = null;
            // Stops at the first item CheckItem accepts.
            foreach (var item in triggerCollider.collidedObjects)
            {
                var allowed = CheckItem(item);
                if (allowed) { break; }
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!foodInMouth)
        {
            // Runs every frame. RemoveDeactivator re-evaluates, but nothing changes when this is
            // absent.
            attackAbility.RemoveDeactivator(this);
        }
        else
        {
            if (makeChildAbility != null && childs.Count > 0)
            {
                buttonImage.sprite = feedSprite;
            }
            else
            {
                buttonImage.sprite = releaseSprite;
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("food"))
        {
            // Only the first food is assessed; later food items become activators without changing
            // the candidate.
            if (!food)
            {
                food = Food.Check(item);
                // Example: food of size 3 against an animal of size 2 is rejected, returns false
                // and is not added.
                if (food.size > animal.size)
                {
                    food = null;
                    return false;
                }
            }
            AddActivator(item);
        }
        else if (item.CompareTag("ally"))
        {
            var animal = item.GetComponent<Animal>();
            if (animal != null)
            {
                var child = animal.GetAbility<ChildAbility>();
                if (child != null && child.gameObject.activeSelf && makeChildAbility != null && !childs.Contains(child))
                {
                    // Children are tracked only when makeChildAbility exists, since childs is null
                    // otherwise, and once each, as the release checks what is in range again.
                    // Active children in range enable feeding.
                    childs.Add(child);
                }
            }
        }
        // The base returns true, so any item not rejected above counts as accepted.
        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("ally"))
        {
            var animal = item.GetComponent<Animal>();
            if (animal != null)
            {
                var child = animal.GetAbility<ChildAbility>();
                if (child != null && makeChildAbility != null)
                {
                    childs.Remove(child);
                }
            }
        }

        var wasActivator = this.RemoveActivator(item);
        if (wasActivator)
        {
            // Returning here skips clearing the attack block and the base call below.
            if (food == null) return;
            if (playerAbility)
            {
                buttonImage.sprite = grabSprite;
            }
            // Any leaving activator clears the candidate, not only the candidate itself, and the
            // rescan picks the next one.
            food = null;
            foreach (var o in triggerCollider.collidedObjects)
            {
                var allowed = CheckItem(o);
                if (allowed) { break; }
            }
        }
        if (foodInMouth == null)
        {
            attackAbility.RemoveDeactivator(this);
        }
        base.UncheckItem(item);
    }
}
