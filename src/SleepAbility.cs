/*
 * Sleeps at Home or on demand. The sleep coroutine deactivates every other active ability except
 * KeepStatsMaxedAbility and fades to black. It then freezes game time for six real seconds with a
 * progress bar, restores sleepiness and full health, and reactivates only the abilities it
 * blocked. A Home contact becomes an activator, while ForcedSleep adds this ability and starts the
 * sequence itself with forcedSleepRegen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SleepAbility : ActiveAbility
{
    public Sprite sleepSprite;

    public PlayerTriggerCollider triggerCollider;

    private Sleepinness sleepiness;
    private Health health;
    private GameObject home;
    
    public float sleepTime = 5;
    public float forcedSleepRegen = 30f;

    private List<Ability> disabledAbilities;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        sleepiness = GetAbility<Sleepinness>();

        triggerCollider.itemCheckers.Add(this);

        // The ability's GameObject is hidden once setup is done.
        gameObject.SetActive(false);
    }

    public override void Act()
    {
        base.Act();
        // Voluntary sleep passes a very large regen amount.
        StartCoroutine(SleepCoroutine(10000));        
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("Home"))
        {
            home = item;
            AddActivator(home);

            return true;
        }

        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("Home"))
        {
            // The stored home is removed rather than the leaving item.
            RemoveActivator(home);
        }
    }

    public void ForcedSleep()
    {
        AddActivator(this);
        StartCoroutine(SleepCoroutine(forcedSleepRegen));
    }

    IEnumerator SleepCoroutine(float sleepinnessRegen)
    {
        button.gameObject.SetActive(false);

        disabledAbilities = new List<Ability>();

        foreach(var ability in animal.abilities)
        {
            if (ability != this && !(ability is KeepStatsMaxedAbility) && ability.gameObject.activeSelf)
            {
                disabledAbilities.Add(ability);
                ability.AddDeactivator(this);
            }
        }

        UIController.Instance.FadeTo(Color.black, 1f);

        yield return new WaitForSeconds(1.5f);

        // With timeScale 0, scaled waits stop advancing, so the following wait counts real time
        // instead. Six seconds outlasts the 5-second bar.
        Time.timeScale = 0;

        UIController.Instance.ShowProgressBar(sleepSprite, 0, 1f, 5f, true);

        float startTime = Time.realtimeSinceStartup;

        while (startTime + 6f > Time.realtimeSinceStartup)
            yield return null;

        Time.timeScale = 1;

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f);
        sleepiness.Regen(sleepinnessRegen);
        health.Value = health.maxValue;

        foreach (var ability in disabledAbilities)
            ability.RemoveDeactivator(this);

        RemoveActivator(this);
    }
}
