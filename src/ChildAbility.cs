/*
 * Controls a newborn animal that stays near home under its mother's watch. Setup is delayed to the
 * end of the first frame, and it then suppresses the mother's ally and peaceful behaviour and
 * makes her path toward the child. Each Act sends the child to a random point near home and keeps
 * the mother following it. After 90 seconds, shown on the parent's timer bar, all children die
 * through the parent unless GrowUp has run.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChildAbility : PassiveAbility
{
    public Transform home;
    public Animal parentFemale;
    public MakeChildAbility parent;
    public float eatFoodRadius = .5f;
    public LayerMask foodLayerMask;

    private EatAbility eatAbility;
    private PathFindAbility pathFindAbility;
    private PeacefulAbility peacefulAbility;
    private AllyAbility allyAbility;
    private MoveAbility moveAbility;
    private Transform runTargetTransform;

    private PeacefulAbility parentPeacefulAbility;
    private AllyAbility parentAllyAbility;
    private PathFindAbility parentPathFindAbility;

    private Health healthAbility;

    public float childsBirthTime;

    public override void AbilityStart()
    {
        base.AbilityStart();
        StartCoroutine(DelayedStart());
    }

    private IEnumerator DelayedStart()
    {
        // Waits until the end of the frame so the other abilities on this animal and on the mother
        // are ready to be looked up.
        yield return new WaitForEndOfFrame();
        pathFindAbility = GetAbility<PathFindAbility>();
        peacefulAbility = GetAbility<PeacefulAbility>();
        allyAbility = GetAbility<AllyAbility>();
        moveAbility = GetAbility<MoveAbility>();

        healthAbility = GetAbility<Health>();

        if (parentFemale != null)
        {
            parentAllyAbility = parentFemale.GetAbility<AllyAbility>();
            // The child is the deactivator key on the mother's abilities, so only this child's own
            // removal lifts it.
            parentAllyAbility.AddDeactivator(this);

            parentPeacefulAbility = parentFemale.GetAbility<PeacefulAbility>();
            parentPeacefulAbility.AddDeactivator(this);

            parentPathFindAbility = parentFemale.GetAbility<PathFindAbility>();
            parentPathFindAbility.target = transform;

        }
        peacefulAbility.AddDeactivator(this);
        allyAbility.AddDeactivator(this);

        if(home != null)
        {
            runTargetTransform = new GameObject("childRunTarget").transform;
            runTargetTransform.position = home.position;
        }

        // The child moves at a quarter of normal speed until it grows up.
        moveAbility.speedMultiplyer = 0.25f;
        childsBirthTime = Time.time;
    }

    public void ForceStart()
    {
        AbilityStart();
    }

    public override void Act()
    {
        base.Act();

        // This stays null until DelayedStart has run with a mother, so Act does nothing before
        // that or when there is no mother.
        if(parentPathFindAbility == null)
        {
            return;
        }

        // Picks an offset within a square of half-width eatFoodRadius; with the default 0.5, each
        // axis lands between -0.5 and 0.5 units from home.
        float randomX = UnityEngine.Random.Range(-1f, 1f) * eatFoodRadius;
        float randomZ = UnityEngine.Random.Range(-1f, 1f) * eatFoodRadius;

        if (home != null && runTargetTransform == null)
        {
            runTargetTransform = new GameObject("childRunTarget").transform;
            runTargetTransform.position = home.position;
        }
        runTargetTransform.position = home.position + new Vector3(randomX, 0f, randomZ);

        parentPathFindAbility.target = transform;
        pathFindAbility.target = runTargetTransform;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Counts only a child that is inactive and at exactly zero health as dead. The new count
        // is saved under "childsCount".
        if(!gameObject.activeInHierarchy && healthAbility.Value == 0f)
        {
            parent.childsCount--;
            PlayerPrefs.SetInt("childsCount", parent.childsCount);
        }

        if (runTargetTransform != null)
            Destroy(runTargetTransform.gameObject);
    }

    public void GrowUp()
    {
        // Children restored at load grow up before DelayedStart has looked these abilities up.
        parent.RemoveDeactivator(this);
        GetAbility<AllyAbility>().RemoveDeactivator(this);
        GetAbility<PeacefulAbility>().RemoveDeactivator(this);
        // Adds itself as its own deactivator, so the child's behaviour in Act stops after growing
        // up.
        AddDeactivator(this);

        GetAbility<MoveAbility>().speedMultiplyer = 1f;
        animal.transform.localScale = Vector3.one * 0.75f;

        if (parentFemale != null)
        {
            Instantiate(GamePrefabs.Instance.childGrowUpParticles, animal.transform.position, Quaternion.identity);
            // The short delay lets the particle spawn go ahead before the mother object is
            // removed.
            Destroy(parentFemale.gameObject, 0.1f);
        }
    }

    private void Update()
    {
        // The bar drains linearly over 90 seconds; for example, 45 seconds after birth it reads 1
        // - 45/90 = 0.5.
        parent.childsTimerBar.fillAmount = 1f - (Time.time - childsBirthTime) / 90f;
        if (childsBirthTime + 90f < Time.time)
        {
            parent.AllDie();
        }
    }
}
