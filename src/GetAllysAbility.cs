/*
 * Recruits same-side animals into the player's group. CheckItem turns each valid animal in range
 * into an activator; Act picks one at random, and AddAlly binds it, counts it and saves the totals
 * in PlayerPrefs. On start, the saved count rebuilds the group by re-binding existing children and
 * instantiating the rest. The cloud-scaled value caps the group size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

public class GetAllysAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    private int alliesBase;
    private int alliesPerLevel;
    public List<AllyAbility> allies;
    public int alliesCount;
    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    List<AllyAbility> inTriggerAllies;
    MakeChildAbility makeChildAbility;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // In the menu scene the lists stay null, and nothing registers or spawns.
        if (Application.loadedLevel == 0) return;
        inTriggerAllies = new List<AllyAbility>();
        allies = new List<AllyAbility>();
        triggerCollider.itemCheckers.Add(this);
        makeChildAbility = this.GetAbility<MakeChildAbility>();
        SpawnAllies();
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        alliesBase = (int)data.baseLevel;
        alliesPerLevel = (int)data.perLevelBonus;
    }

    public override int GetScaledAbilityIntValue()
    {
        // Example: base 3, bonus 2 and level 2 give a cap of 7.
        return this.level * alliesPerLevel + alliesBase;
    }

    private void SpawnAllies()
    {
        // A missing key reads as 0, so a fresh save spawns nobody.
        alliesCount = PlayerPrefs.GetInt("alliesCount");

        if (makeChildAbility != null)
        {
            // Children already in the scene are re-bound rather than spawned again.
            var children = GameObject.FindObjectsOfType<ChildAbility>();
            foreach (var child in children)
            {
                var ally = child.GetAbility<AllyAbility>();

                if (ally != null)
                {
                    ally.SetAlly(animal);
                    allies.Add(ally);
                }
            }
        }


        int childsCount = PlayerPrefs.GetInt("childsCount");
        // Spawns alliesCount minus childsCount new allies; with 5 and 2 saved, three are
        // instantiated near the animal.
        for (int i = childsCount; i < alliesCount; i++)
        {
            var ally = GameObject.Instantiate<GameObject>(
                GamePrefabs.Instance.allys.RandomItem(), 
                animal.transform.position.RandomizeXZ(2), 
                animal.transform.rotation);

            var allyAnimal = ally.GetComponent<Animal>();
            var allyAbility = allyAnimal.GetAbility<AllyAbility>();
            // ForceStart runs before SetAlly.
            allyAbility.ForceStart();
            allyAbility.SetAlly(this.animal);
            //add list
            allies.Add(allyAbility);
        }
    }

    public override void Act()
    {
        base.Act();
        // allies holds both re-bound and spawned members, so the cap counts all of them.
        if (allies.Count >= GetScaledAbilityIntValue())
        {
            Debug.Log("Allies overflow");
            GameManager.Instance.ShowInfo("Upgrade your group ability in shop to get more animals!");
            return;
        }

        // Only AllyAbility activators are candidates, and one is taken at random.
        var ally = activators.FindAll(o => o as AllyAbility != null).RandomItem();
        if (ally != null)
        {
            AddAlly(ally as AllyAbility);

        }
    }

    public void AddAlly(AllyAbility ally)
    {
        // Already-bound animals are skipped, so the counts do not grow twice.
        if (!ally.isAlly)
        {
            ally.SetAlly(this.animal);
            alliesCount++;
            PlayerPrefs.SetInt("alliesCount", alliesCount);
            // Removing the ally as an activator stops it being offered again. If it was the last
            // activator, the ability deactivates.
            RemoveActivator(ally);
            //add list
            allies.Add(ally);
            GameManager.Instance.ShowInfo("You've got a new animal in your group!");

            var childAbility = ally.GetAbility<ChildAbility>();
            // An ally without ChildAbility counts as a found female. A child instead bumps and
            // saves childsCount, which SpawnAllies subtracts on the next start.
            if (childAbility == null)
            {
                Mission.Progress(TaskType.FindFemale, 1);
            }
            else
            {
                makeChildAbility.childsCount++;
                PlayerPrefs.SetInt("childsCount", makeChildAbility.childsCount);
                makeChildAbility.RemoveGrownChild(ally.GetAbility<ChildAbility>());
                Mission.Progress(TaskType.GetChildToAGroup, 1);
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        var animal = item.GetComponent<Animal>();

        if (animal != null && animal.side == this.animal.side)
        {
            var ally = animal.GetAbility<AllyAbility>();

            // Requires the ally component to be active and not yet bound. A missing Health counts
            // as alive.
            var validAlly = ally != null && ally.active && !ally.isAlly;

            var health = animal.GetAbility<Health>();
            var aliveAlly = health == null || health.Value > 0;

            if (validAlly && aliveAlly)
            {
                AddActivator(ally);
                return true;
            }
        }
        return false;
    }


    public override void UncheckItem(GameObject item)
    {
        // CheckItem added the animal's AllyAbility, so that is the activator that leaves.
        var animal = item.GetComponent<Animal>();
        if (animal != null) this.RemoveActivator(animal.GetAbility<AllyAbility>());
    }
}
