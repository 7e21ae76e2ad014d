using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a trigger collider of an animal: keeps the GameObjects now inside it and asks each item
/// checker CheckItem when one enters and UncheckItem when it leaves.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    // Initialized here, because abilities add themselves in AbilityStart, before this Awake.
    public List<GameObject> collidedObjects = new List<GameObject>();
    public List<Ability> itemCheckers = new List<Ability>();

    private void OnTriggerEnter(Collider other)
    {
        var item = other.gameObject;

        // Destroyed objects never send an exit, so they are dropped here.
        collidedObjects.RemoveAll(o => o == null);

        if (collidedObjects.Contains(item))
        {
            return;
        }
        collidedObjects.Add(item);

        // A copy, since checkers add or remove themselves during the calls.
        foreach (var checker in new List<Ability>(itemCheckers))
        {
            if (checker != null)
            {
                checker.CheckItem(item);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var item = other.gameObject;

        collidedObjects.RemoveAll(o => o == null);

        if (!collidedObjects.Remove(item))
        {
            return;
        }

        foreach (var checker in new List<Ability>(itemCheckers))
        {
            if (checker != null)
            {
                checker.UncheckItem(item);
            }
        }
    }
}
