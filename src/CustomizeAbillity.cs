/*
 * Base for abilities that choose one of totalObjects cosmetic variants by index. At start, a
 * non-player ability with no preset choice picks a random index. SetCustom stores the index and
 * calls the virtual Set, which subclasses override to apply it.
 */
using UnityEngine;

public class CustomizeAbillity : Ability
{
    public int totalObjects;
    [Header("Customize")]
    public int selected = -1;

    public override void AbilityStart()
    {
        base.AbilityStart();

        if (selected < 0 && !playerAbility)
        {
            // Random.Range with int bounds excludes the maximum, so the result is 0 to
            // totalObjects - 1.
            selected = Random.Range(0, totalObjects);
        }

        SetCustom(selected);
    }

    public void SetCustom(int set)
    {
        // Out-of-range indices fall back to the first variant; for example, set 5 with 3 objects
        // becomes 0. Negative values pass through unchanged.
        if (set >= totalObjects)
        {
            set = 0;
        }

        selected = set;

        Set();
    }

    public void SetCustom()
    {
        Set();
    }

    protected virtual void Set()
    {
        
    }
}
