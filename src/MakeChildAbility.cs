/*
 * Handles breeding and child rearing. When the trigger touches a Home object while an active adult
 * ally exists, the home becomes an activator. Act then picks an adult ally as partner and runs a
 * timed fade sequence, which spawns 1 to childsPerBirth children and removes the partner from the
 * allies. Children wait in childs until three Fed calls grow them, StartGrowUp grows them, or
 * AllDie kills them. Child counts and grown-child positions are stored in PlayerPrefs, and
 * AbilityStart rebuilds both groups from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIDOR;

public class MakeChildAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public GameObject effectCamera;

    public StatBar childsTimerBar;

    private GetAllysAbility getAllysAbility;
    private MoveAbility moveAbility;
    private Transform home;

    private List<ChildAbility> childs;
    private List<GrownChild> grownChilds;

    public int childsPerBirth = 1;
    private int feedTimes;
    public int childsCount;

    public override void AbilityStart()
    {
        base.AbilityStart();

        // In the scene with build index 0 nothing below runs: no lists, no trigger registration
        // and no restored children.
        if (Application.loadedLevel == 0)
            return;

        childs = new List<ChildAbility>();
        grownChilds = new List<GrownChild>();

        triggerCollider.itemCheckers.Add(this);

        getAllysAbility = GetAbility<GetAllysAbility>();
        moveAbility = GetAbility<MoveAbility>();

        childsCount = PlayerPrefs.GetInt("childsCount");

        for(int i = 0; i < childsCount; i++)
        {
            var newChild = MakeChild(null);
            // Saved ungrown children are rebuilt at this animal's position with no partner. They
            // get a second 1-unit XZ jitter on top of the one MakeChild applies.
            newChild.animal.transform.position = newChild.animal.transform.position.RandomizeXZ(1f);
        }

        foreach (var child in childs)            
            child.ForceStart();

        LoadGrownsChilds();

        // LoadGrownsChilds also puts its children into childs through MakeChild. So this grows
        // every restored child, grown entries included, and empties the list.
        if (childs.Count > 0)
            StartGrowUp();
    }

    public override void Act()
    {
        base.Act();

        // The first activator is expected to be the Home object added in CheckItem.
        home = (activators[0] as GameObject).transform;

        // The partner is chosen as CheckItem counts one: an active ally that is not a child.
        var female = getAllysAbility.allies.FindAll(o => o.gameObject.activeSelf && o.GetAbility<ChildAbility>() == null).RandomItem();

        // Without a partner or a home, all activators are dropped and no sequence starts.
        if (female == null || home == null)
        {
            ClearActivators();
            return;
        }

        female.animal.transform.position = home.position;

        // This ability counts as an activator during the sequence. The coroutine removes every
        // activator when it ends.
        AddActivator(this);

        Debug.Log("<color=purple>АКТ ЧАЕПИТИЯ</color>");

        StartCoroutine(MakeChildCoroutine(female));
    }

    /// <summary>
    /// Always returns false. A Home contact becomes an activator, and advances MoveFemaleToHome by
    /// 1, only when some ally has an AllyAbility, is active and has no ChildAbility.
    /// </summary>
    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("Home") && getAllysAbility.allies.Count > 0)
        {
            bool thereIsAFemale = false;

            foreach (var ally in getAllysAbility.allies)
            {
                var allyAbility = ally.GetAbility<AllyAbility>();
                var childAbility = ally.GetAbility<ChildAbility>();

                if (allyAbility == null || !allyAbility.gameObject.activeSelf || childAbility != null)
                    continue;

                thereIsAFemale = true;
                break;
            }
            
            if (thereIsAFemale)
            {
                Mission.Progress(TaskType.MoveFemaleToHome, 1);
                AddActivator(item);
            }
        }

        return false;
    }

    /// <summary>
    /// Only the three saved counters are zeroed. Old grownChild_ position strings stay stored but
    /// are not read while the count is 0.
    /// </summary>
    public void Restart()
    {
        PlayerPrefs.SetInt("alliesCount", 0);
        PlayerPrefs.SetInt("childsCount", 0);
        PlayerPrefs.SetInt("grownChildsCount", 0);
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        if (item.CompareTag("Home"))
        {
            RemoveActivator(item);
        }
    }

    /// <summary>
    /// Sequence: face the partner on the horizontal plane, then block movement, the button and the
    /// partner. Wait 2 seconds, fade to black over 1 second, hold 4 seconds, fade back, and then
    /// spawn the children.
    /// </summary>
    IEnumerator MakeChildCoroutine(AllyAbility female)
    {
        animal.transform.LookAt(female.transform.position.XZ(animal.transform.position));

        moveAbility.AddDeactivator(this);
        button.gameObject.SetActive(false);
        female.AddDeactivator(this);

        effectCamera.SetActive(true);

        Instantiate(GamePrefabs.Instance.makeChildParticles, female.animal.transform.position, Quaternion.identity);

        float t = Time.time + 2f;

        // The loop polls scaled game time until the 2 seconds have passed.
        while (t > Time.time)
            yield return null;        

        UIController.Instance.FadeTo(Color.black, 1f);

        yield return new WaitForSeconds(4);        

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f);

        // Random.Range with int bounds excludes the maximum, hence the + 1: childsPerBirth of 1
        // always yields 1 child and 3 yields 1 to 3.
        int childsCount = Random.Range(1, childsPerBirth + 1);

        for (int i = 0; i < childsCount; i++)
        {
            MakeChild(female);
        }

        // The partner leaves the allies list, and the lowered alliesCount is saved.
        if(female != null)
        {
            getAllysAbility.allies.Remove(female);
            --getAllysAbility.alliesCount;
            PlayerPrefs.SetInt("alliesCount", getAllysAbility.alliesCount);
        }

        GameManager.Instance.AddMoney(100);

        moveAbility.RemoveDeactivator(this);
        // Removing index 0 until the list is empty clears the Home item and this ability alike.
        while (activators.Count > 0)
            RemoveActivator(activators[0]);
        effectCamera.SetActive(false);

        childsTimerBar.gameObject.SetActive(true);

        Mission.Progress(TaskType.MakeAChild, 1);
    }

    public void LoadGrownsChilds()
    {
        int count = PlayerPrefs.GetInt("grownChildsCount");

        for (int i = 0; i < count; i++)
        {
            // Each entry was written by Vector3.ToString in AddGrownChild and is parsed back here.
            string childPositionString = PlayerPrefs.GetString("grownChild_" + i);

            Vector3 childPosition = childPositionString.Vector3FromString();

            var child = MakeChild(null);
            child.ForceStart();
            child.animal.transform.position = childPosition;

            var grownChild = new GrownChild(child, childPosition);

            grownChilds.Add(grownChild);

            child.GrowUp();
        }
    }

    /// <summary>
    /// Adds one to the saved count and rewrites every position string from the list. The saved
    /// position is where the child stood when it grew.
    /// </summary>
    public void AddGrownChild(ChildAbility grownChild)
    {
        int count = PlayerPrefs.GetInt("grownChildsCount");

        var child = new GrownChild(grownChild, grownChild.animal.transform.position);

        grownChilds.Add(child);

        PlayerPrefs.SetInt("grownChildsCount", count + 1);

        for (int i = 0; i < grownChilds.Count; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
        }
    }

    public void RemoveGrownChild(ChildAbility grownChild)
    {
        for (int i = 0; i < grownChilds.Count; i++)
        {
            if (grownChilds[i].child == grownChild)
            {
                grownChilds.RemoveAt(i);
                break;
            }
        }

        // After a removal, later entries shift down one index and are rewritten. The old last key
        // stays stored but falls outside the saved count.
        PlayerPrefs.SetInt("grownChildsCount", grownChilds.Count);

        for (int i = 0; i < grownChilds.Count; i++)
        {
            PlayerPrefs.SetString("grownChild_" + i, grownChilds[i].position.ToString());
        }
    }

    ChildAbility MakeChild(AllyAbility female)
    {
        var spawnPosition = female != null ? female.animal.transform.position : animal.transform.position;
        // Spawns near the partner, or near this animal when there is none, jittered 1 unit on XZ
        // and raised 0.1. home is whatever Act last set, and it is unset while AbilityStart
        // restores children.
        var childBot = Instantiate(GamePrefabs.Instance.childBot,
                    spawnPosition.RandomizeXZ(1f) + 0.1f * Vector3.up, Quaternion.identity);
        var child = childBot.GetComponent<Animal>();
        var childAbility = child.GetAbility<ChildAbility>();
        childs.Add(childAbility);
        childAbility.home = home;

        if (female != null)
            childAbility.parentFemale = female.animal;

        childAbility.parent = this;
        // Each child is registered as a deactivator of this ability.
        AddDeactivator(childAbility);

        return childAbility;
    }

    /// <summary>
    /// Every call resets each child's birth time to now. Calls one and two only count, and the
    /// third makes feedTimes 3, which is greater than 2, so the counter resets and all children
    /// grow.
    /// </summary>
    public void Fed()
    {
        feedTimes++;

        foreach (var child in childs)
            child.childsBirthTime = Time.time;

        if (feedTimes > 2)
        {
            feedTimes = 0;
            AllGrowUp();
        }
    }

    /// <summary>
    /// Each child is grown and saved as a grown child. The mission advances by 1 however many
    /// children there were.
    /// </summary>
    public void AllGrowUp()
    {
        foreach (var child in childs)
        {
            child.GrowUp();
            AddGrownChild(child);
        }

        childs.Clear();

        Mission.Progress(TaskType.GrowAChild, 1);
        childsTimerBar.gameObject.SetActive(false);
    }

    public void StartGrowUp()
    {
        foreach(var child in childs)
        {
            child.GrowUp();

            var allyAbility = child.GetAbility<AllyAbility>();

            if(allyAbility != null)
            {
                allyAbility.ForceStart();

                // Restored grown children are in childs too. This check keeps them from being made
                // allies of this animal.
                if (grownChilds.Exists(o => o.child == child) == false)
                {
                    allyAbility.SetAlly(animal);
                    getAllysAbility.allies.Add(allyAbility);
                }
            }
        }

        childs.Clear();

        childsTimerBar.gameObject.SetActive(false);
    }

    public void AllDie()
    {        
        // The first child's partner stands for all of them. It is removed from the allies and
        // destroyed.
        getAllysAbility.allies.Remove(childs[0].parentFemale.GetAbility<AllyAbility>());

        Destroy(childs[0].parentFemale.gameObject);

        foreach(var child in childs)
        {
            // Damage far above any normal health is applied before the child's map mark and object
            // are destroyed.
            child.animal.GetAbility<Health>().ApplyDamage(100000, true, true);

            Destroy(child.animal.mapMark);
            Destroy(child.gameObject);            
        }
            
        childs.Clear();

        GameManager.Instance.ShowInfo("All your childs starved to death.");

        MissionManager.Instance.Reset();
        childsTimerBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pairs a grown child with the position saved for it. The position is set once and not updated
    /// later.
    /// </summary>
    public class GrownChild
    {
        public ChildAbility child;
        public Vector3 position;

        public GrownChild(ChildAbility _child, Vector3 _position)
        {
            child = _child;
            position = _position;
        }
    }
}
