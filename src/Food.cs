/*
 * Edible object. Eat advances progress by damage / size; at 1 it calls the eater's Ate(size) and
 * either removes the object or, when infinite, starts over. Check finds or adds a Food on any
 * object, taking size and the special flag from an Animal. Awake estimates size from renderers and
 * keeps the non-trigger colliders for SetTrigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour {

    public bool infinite;

    public float size;
    public float progress;
    public List<Collider> colliders;

    public bool isSpecial;
    public bool needToDestroyParent;

    public float healthRestore = 15;
    public float satietyRestore = 15;

    /// <summary>
    /// Looks on the object, then its parents, and adds a new Food only when neither has one. A null
    /// target returns null.
    /// </summary>
    public static Food Check(GameObject target)
    {
        if(target == null)
        {
            return null;
        }

        Food food = target.GetComponent<Food>();
        if(food == null)
        {
            food = target.GetComponentInParent<Food>();
        }

        if(food == null)
        {
            // On an active object, AddComponent runs Awake here, so size may first be computed
            // from renderers and then replaced by the Animal's size.
            food = target.AddComponent<Food>();

            var anim = target.GetComponent<Animal>();
            if(anim != null)
            {
                food.size = anim.size;
                if(anim.GetAbility<BossAbility>() != null)
                {
                    food.isSpecial = true;
                }
            }
        }

        return food;
    }

    private void Awake()
    {
        if(size == 0)
        {
            // Without a preset size, size is the sum of the renderers' bounds diagonals.
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var item in renderers)
            {
                size += item.bounds.size.magnitude;
            }
        }

        colliders = new List<Collider>(GetComponentsInChildren<Collider>());

        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i].isTrigger)
            {
                colliders.RemoveAt(i);
                // Stepping back rechecks the collider that shifted into slot i.
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the share eaten by this call, capped at 1. Example: size 10, progress 0.8 and damage
    /// 5 give progress 1.3, call Ate(10) and return 1 - 0.8 = 0.2.
    /// </summary>
    public float Eat(EatAbility target, float damage)
    { 
        float curr = (progress >= 1) ? 1 : progress;

        if (progress < 1)
        {
            progress += damage / size;

            if (progress >= 1)
            {
                target.Ate(size);

                if (!infinite)
                {
                    // Moves the object far away at once and destroys it one second later.
                    transform.position = Vector3.down * -999999f;
                    Destroy(gameObject, 1f);

                    // The parent is destroyed only if this is its last child, 0.1 s after the
                    // child.
                    if (needToDestroyParent && transform.parent.childCount == 1)
                    {
                        Destroy(transform.parent.gameObject, 1.1f);
                    }
                }
                else
                {
                    // Infinite food resets its progress and can be eaten again; this bite finished it.
                    progress = 0;
                    return 1 - curr;
                }
            }
        }

        float next = (progress >= 1) ? 1 : progress;
        
        return next - curr;
    }

    public void SetTrigger(bool isTrigger)
    {
        foreach (var item in colliders)
        {
            item.isTrigger = isTrigger;
        }
    }
}
