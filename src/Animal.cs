/*
 * Acts as the hub for the Ability components under an object. Awake caches the animator, audio
 * source and rigidbody, and computes size if none is set. It then collects the abilities and
 * points each one back at this animal. Before abilities are indexed by exact type, it can
 * overwrite their values from a cloud sheet, then runs every AbilityAwake before any AbilityStart.
 * Lookups try the type dictionary first and fall back to a scan that caches any hit. Physics
 * callbacks are relayed to collisionCheckers, which abilities join themselves, and Update keeps an
 * optional map mark floating above the animal.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

public class Animal : MonoBehaviour
{
    public enum Side
    {
        Ally,
        Neutral,
        Enemie
    };

    /// <summary>
    /// The animator's "moveType" values: walking 0 (MoveAbility), flying 1 (FlyAbility), sleeping 2.
    /// </summary>
    public enum EMoveType
    {
        Walk,
        Fly,
        Sleep
    }

    [Header("Использовать данные из облака (лист по имени + Abilities)")]
    public bool useCloudData;
    
    public Side side;
    [HideInInspector]
    public List<Ability> abilities;
    public AudioSource audioSource;
    public float size;
    /// <summary>
    /// Keyed by exact runtime type, so the first ability of each type wins. GetAbility later adds
    /// base-type and nested-type keys as lookups succeed.
    /// </summary>
    protected Dictionary<Type,Ability> abilitiesDictionary;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public Animator animator;
    [HideInInspector]
    public Rigidbody rb;
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public List<Ability> collisionCheckers;
    public GameObject mapMark;

    protected virtual void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        audioSource = GetComponentInChildren<AudioSource>();
        rb = GetComponentInChildren<Rigidbody>();

        // Size is computed before abilities initialize, so it is already set when their
        // AbilityAwake and AbilityStart run.
        CalculateSize();

        InitializeAbilities();
    }

    protected virtual void CalculateSize()
    {
        // Only a zero size is computed; a nonzero inspector value is kept. Example: renderers with
        // bounds diagonals 2 and 3 and an animator scale x of 0.5 give (2 + 3) × 0.5 = 2.5.
        if(size == 0)
        {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach(var item in renderers)
            {
                size += item.bounds.size.magnitude;
            }
            size *= animator.transform.localScale.x;
        }
    }

    protected virtual void InitializeAbilities()
    {
        collisionCheckers = new List<Ability>();

        // Called without includeInactive, so abilities on inactive children are not collected.
        abilities = new List<Ability>(GetComponentsInChildren<Ability>());

        foreach (var item in abilities)
        {
            item.animal = this;
        }
        // Cloud values are applied only outside build index 0, and before the awake and start
        // passes, so abilities initialize with the overwritten values.
        if (Application.loadedLevel != 0 && useCloudData)
        {
            LoadCloudData();
        }

        abilitiesDictionary = new Dictionary<Type, Ability>();

        foreach (var item in abilities)
        {
            // When several abilities share a type, the first in hierarchy order keeps the key.
            if (!abilitiesDictionary.ContainsKey(item.GetType()))
                abilitiesDictionary.Add(item.GetType(), item);
        }
        // Separate loops ensure every ability has finished AbilityAwake before any AbilityStart
        // runs, so start code can rely on siblings being awake.
        foreach (var item in abilities)
        {
            item.AbilityAwake();
        }
        foreach (var item in abilities)
        {
            item.AbilityStart();
        }
    }

    [Serializable]
    public class CloudAbilitiesData
    {
        public string name;
        public float baseLevel;
        public float perLevelBonus;
        public float regeneration;
        public float perLevelRegenerationBonus;
    }

    /// <summary>
    /// An exact-type hit returns at once. Otherwise the hard cast throws for non-matching
    /// abilities, and the exception is swallowed so the scan moves on. The first subclass instance
    /// found is cached under typeof(T), e.g. asking for MoveAbility returns a WallMoveAbility and
    /// stores it under MoveAbility. Misses are not cached, so each miss rescans the list.
    /// </summary>
    public T GetAbility<T> () where T : Ability
    {
        Ability check;
        if (abilitiesDictionary.TryGetValue(typeof(T), out check))
        {
            return check as T;
        }

        foreach (var item in abilities)
        {
            try
            {
                T ability = (T)item;

                if (ability != null)
                {
                    abilitiesDictionary.Add(typeof(T), ability);
                    return ability;
                }

            }
            catch (Exception) { }
        }

        return null;
    }

    /// <summary>
    /// Matches only an exact key, or an ability whose class declares abilityType as a nested type;
    /// subclasses of abilityType are not searched. A match is cached under abilityType.
    /// </summary>
    public Ability GetAbility(Type abilityType)
    {
        Ability check;
        if (abilitiesDictionary.TryGetValue(abilityType, out check))
        {
            return check;
        }

        foreach (var item in abilities)
        {
            try
            {
                var nestedTypes = new List<Type>(item.GetType().GetNestedTypes());
                if (nestedTypes.Contains(abilityType))
                {
                    abilitiesDictionary.Add(abilityType, item);
                    return item;
                }
            }
            catch (Exception) { }
        }

        return null;
    }

    /// <summary>
    /// Returns every ability castable to T, subclasses included, in list order, without reading or
    /// writing the dictionary.
    /// </summary>
    public List<T> GetAbilities<T>() where T : Ability
    {
        List<T> result = new List<T>();

        foreach (var item in abilities)
        {
            try
            {
                T ability = (T)item;

                if (ability != null)
                {
                    result.Add(ability);
                }

            }
            catch (Exception) { }
        }

        return result;
    }



    protected virtual void Update()
    {
        if(mapMark != null)
        {
            // The mark sits 12 units above the animal and follows its rotation through the Y()
            // helper.
            mapMark.transform.position = transform.position + Vector3.up * 12;
            mapMark.transform.eulerAngles = transform.eulerAngles.Y();
        }
    }

    protected virtual void LoadCloudData()
    {
        // No balance sheet id means there is nothing to load, so the method returns without
        // logging.
        if (LANRIDOR.GameManager.balanceSheetId == null)
        {
            return;
        }
        // The sheet name is the object name without " (Clone)" plus "Abilities", e.g. "Wolf
        // (Clone)" reads "WolfAbilities". Each row goes to the first ability whose GameObject name
        // equals the row name; rows with no match are ignored.
        var cloudData = LANRIDORCloud.ReadSheet<CloudAbilitiesData>(LANRIDOR.GameManager.balanceSheetId, name.Replace(" (Clone)", string.Empty) + "Abilities");
        if (cloudData != null)
        {

            Debug.Log("Гружу абилки для "+name);
            foreach (var cloudAbilityData in cloudData)
            {
                var ability = abilities.Find(o => o.name.Equals(cloudAbilityData.name));
                if (ability != null)
                {
                    ability.ApplyCloudData(cloudAbilityData);
                }
            }
        }
        else
        {
            Debug.Log("Ошибка загрузки абилок из облака");
        }
    }

    protected virtual void OnDestroy()
    {
        // The mark is a separate object (Bot parents it to a shared container), so it has to be
        // destroyed along with the animal.
        Destroy(mapMark);
    }

    protected virtual void OnCollisionEnter(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionEnter(col);
            }
        }
    }
    protected virtual void OnCollisionStay(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionStay(col);
            }
        }
    }
    protected virtual void OnCollisionExit(Collision col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnCollisionExit(col);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerEnter(col);
            }
        }
    }
    protected virtual void OnTriggerStay(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerStay(col);
            }
        }
    }
    protected virtual void OnTriggerExit(Collider col)
    {
        for (int i = 0; i < collisionCheckers.Count; i++)
        {
            if (collisionCheckers[i] != null)
            {
                collisionCheckers[i].AnimalOnTriggerExit(col);
            }
        }
    }
}
