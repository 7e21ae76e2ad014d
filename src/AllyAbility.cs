/*
 * Makes an animal follow and defend an ally animal. SetAlly binds the animal to an ally, turns off
 * its peaceful behaviour and registers it with the trigger collider. CheckItem and UncheckItem
 * keep a list of hostile animals nearby. Each Act then either attacks those enemies or scans the
 * area to choose a path target.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllyAbility : PassiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public bool isAlly;
    public bool iFuckedWithYou;
    public float maxPlayerDistance = 30f;
    public float allyDefenseRadius;
    public LayerMask allyDefenseMask;

    private PathFindAbility pathFindAbility;
    private PeacefulAbility peacefulAbility;
    private AttackAbility attackAbility;
    private Animal ally;

    /// <summary>
    /// Active aggressive abilities reported by CheckItem; the same ability can be added more than
    /// once, and UncheckItem removes one occurrence.
    /// </summary>
    private List<AgressiveAbility> enemies;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        enemies = new List<AgressiveAbility>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        attackAbility = GetAbility<AttackAbility>();
    }

    /// <summary>
    /// SetAlly needs AbilityStart to have filled pathFindAbility and peacefulAbility; this runs it
    /// on demand.
    /// </summary>
    public void ForceStart()
    {
        AbilityStart();
    }

    public override void Act()
    {
        base.Act();

        if (!isAlly) return;

        if(enemies.Count > 0)
        {
            // Measures the distance between the ally and this animal; if they drift more than
            // maxPlayerDistance apart, the fight is dropped so the animal can return.
            float distance = Vector3.Distance(ally.transform.position, transform.position);
            if(distance > maxPlayerDistance)
            {
                enemies.Clear();
                return;
            }

            // Walking the list forwards while removing items, the index steps back after each
            // removal so the next entry is not skipped. Only health of exactly zero counts as
            // dead.
            for(int i = 0; i < enemies.Count; i++)
            {
                if(enemies[i].GetAbility<Health>().Value == 0f)
                {
                    enemies.RemoveAt(i);
                    i--;
                }
            }
            attackAbility.Act();
        }
        else
        {
            bool set = false;
            // A zero-radius distance sweep of allyDefenseRadius along up, so it mostly finds
            // colliders overlapping the sphere around the animal.
            var cols = Physics.SphereCastAll(animal.transform.position, allyDefenseRadius, Vector3.up, allyDefenseRadius, allyDefenseMask);
            
            for(int i = 0; i < cols.Length; i++)
            {
                var colAlly = cols[i].collider.GetComponent<Animal>();
                if(colAlly != null)
                {
                    AgressiveAbility agressiveable = colAlly.GetAbility<AgressiveAbility>();
                    // A living animal with an active aggressive ability becomes the path target.
                    // If several are found, the last one wins.
                    if (agressiveable != null && agressiveable.activated && colAlly.GetAbility<Health>().Value > 0f)
                        pathFindAbility.target = colAlly.transform;
                    else if (colAlly == ally)
                        set = true;
                }
            }

            // If the ally was not among the hits, the target is reset to the ally, even when an
            // enemy was picked above; the animal only heads for enemies while its ally is within
            // the radius.
            if (!set)
                pathFindAbility.target = ally.transform;
        }
    }

    public override bool CheckItem(GameObject item)
    {
        var animal = item.GetComponent<Animal>();
        if (animal != null)
        {
            var agr = animal.GetAbility<AgressiveAbility>();
            if (agr != null && agr.activated)
                enemies.Add(agr);
        }
        return base.CheckItem(item);
    }

    public override void UncheckItem(GameObject item)
    {
        var animal = item.GetComponent<Animal>();
        if (animal != null)
        {
            var agr = animal.GetAbility<AgressiveAbility>();
            if (agr != null)
                enemies.Remove(agr);
        }
        base.UncheckItem(item);
    }

    public void SetAlly(Animal animal)
    {
        // The animal stops being counted as a managed bot once it becomes an ally.
        if (BotManager.Instance.bots.Contains(animal as Bot))
        {
            BotManager.Instance.bots.Remove(animal as Bot);
        }
        peacefulAbility.AddDeactivator(this);

        isAlly = true;
        ally = animal;
        this.animal.side = Animal.Side.Ally;

        pathFindAbility.target = ally.transform;
        // From here on the trigger collider reports items to CheckItem and UncheckItem.
        triggerCollider.itemCheckers.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if(ally != null)
        {
            // Unregisters from the ally's list so it holds no destroyed entries.
            ally.GetAbility<GetAllysAbility>().allies.Remove(this);
        }
    }
}
