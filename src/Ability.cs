/*
 * Base component for an animal's abilities. It keeps a list of deactivators and keeps the active
 * flag, and optionally the GameObject's own active state, in step with that list. AbilityAwake
 * must run first, since it creates the list and sets playerAbility and inMenu. AbilityStart then
 * marks the ability initialized and applies the first state. After that, each AddDeactivator or
 * RemoveDeactivator call re-evaluates the state and fires OnActivate or OnDeactivate only when the
 * flag flips. Subclasses override CheckState, these hooks, and the cloud-data and scaled-value
 * methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Ability : MonoBehaviour
{
    [HideInInspector]
    public Animal animal;

    [HideInInspector]
    public bool playerAbility;
    [HideInInspector]
    public bool inMenu;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public bool active;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<UnityEngine.Object> deactivators;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public int level;
    private delegate void AbilityEvent();
    private event AbilityEvent OnUpdateLevel;
    /// <summary>
    /// Stays false until AbilityStart, so OnEnable and OnDisable do nothing before the list and the
    /// first state exist.
    /// </summary>
    bool initialized;


    [Header("Ability")]
    public bool disableAbilityItself = true;

    public virtual void AbilityAwake()
    {
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }
        // Needs animal assigned beforehand; otherwise this compares null with Player.Instance.
        playerAbility = this.animal == Player.Instance;
        deactivators = new List<UnityEngine.Object>();
    }

    public virtual void AbilityStart()
    {
        initialized = true;
        CheckState();
        ChangeState();
    }

    protected virtual void OnEnable()
    {
        if (initialized)
        {
            CheckState();
            ChangeState();
        }
    }

    protected virtual void OnDisable()
    {
        if (initialized)
        {
            active = false;
            OnDeactivate();
        }
    }

    protected virtual void OnActivate()
    {
        // Scene index 0 counts as the menu. There the hooks return early, and ActiveAbility calls
        // base first and then tests inMenu itself.
        if (Application.loadedLevel == 0)
        {
            inMenu = true;
        }

        if (inMenu)
        {
            return;
        }

    }

    protected virtual void OnDeactivate()
    {
        if (inMenu)
        {
            return;
        }
    }

    protected virtual void CheckState()
    {
        // Active only when there are no deactivators, so an empty list gives true.
        active = deactivators.Count == 0;
    }

    protected virtual void UpdateState()
    {
        var was = active;
        CheckState();
        // Only a flip calls ChangeState, so adding a second deactivator to an already inactive
        // ability fires no hook.
        if (active != was)
        {
            ChangeState();
        }
    }

    protected virtual void ChangeState()
    {
        if (disableAbilityItself)
        {
            // Hiding the object makes Unity call OnDisable, which also sets active to false and
            // calls OnDeactivate. Showing it calls OnEnable, which re-runs CheckState and
            // ChangeState.
            gameObject.SetActive(active);
        }
        if (active)
        {
            OnActivate();
        }
        else
        {
            OnDeactivate();
        }
    }

    public void AddDeactivator(UnityEngine.Object deactivator)
    {
        // Duplicates are ignored, so one source counts once. RemoveDeactivator removes one entry,
        // always re-evaluates, and returns whether the entry was present.
        if (!deactivators.Contains(deactivator))
        {
            deactivators.Add(deactivator);
            UpdateState();
        }
    }

    public bool RemoveDeactivator(UnityEngine.Object deactivator)
    {
        var has = deactivators.Remove(deactivator);
        UpdateState();
        return has;
    }

    public virtual void Act() { }

    public T GetAbility<T>() where T : Ability
    {
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    public virtual bool CheckItem(GameObject item)
    {
        return true;
    }

    public virtual void UncheckItem(GameObject item) { }

    public virtual void UpdateLevel()
    {
        // Runs every UpdateLevel subscribed through SubscribeForLevelUpdate, so a level change on
        // the source spreads to its listeners.
        if (OnUpdateLevel != null) OnUpdateLevel();
    }

    public void SubscribeForLevelUpdate(Ability source)
    {
        // Hooks this ability's UpdateLevel onto the source's event.
        source.OnUpdateLevel += UpdateLevel;
    }

    public virtual void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        // Fallbacks for subclasses without an override: each logs an error, and the two getters
        // return a fixed number.
        Debug.LogError("Подгрузка данных для " + this.GetType() + " еще не готова! Может напишешь? ;)");
    }

    public virtual float GetScaledAbilityFloatValue()
    {
        Debug.LogError("Некорректная попытка получения вещественных данных о " + this.GetType() + ". Необходима перегрузка!");
        return 42;
    }

    public virtual int GetScaledAbilityIntValue()
    {
        Debug.LogError("Некорректная попытка получения целочисленных данных о " + this.GetType() + ". Необходима перегрузка!");
        return 42;
    }

    protected virtual void OnDestroy()
    {

    }

    //ANIMAL
    //collider
    public virtual void AnimalOnCollisionEnter(Collision col)
    {

    }
    public virtual void AnimalOnCollisionStay(Collision col)
    {

    }
    public virtual void AnimalOnCollisionExit(Collision col)
    {

    }
    //trigger
    public virtual void AnimalOnTriggerEnter(Collider col)
    {

    }
    public virtual void AnimalOnTriggerStay(Collider col)
    {

    }
    public virtual void AnimalOnTriggerExit(Collider col)
    {

    }
}
