/*
 * Extends Ability so an ability is active only when it has at least one activator and no
 * deactivator; callers add and remove activators as things come into range. For the player outside
 * the menu, state changes also toggle the canvas button and its cooldown overlay. Update drops
 * activators that have been destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ActiveAbility : Ability
{
    [Header("Active")]

    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    protected List<UnityEngine.Object> activators;
    [Tooltip("Кнопка на канвасе. Только для игрока.")]
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Button button;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public Sprite buttonSprite;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    protected btnCd buttonCoolDown;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool disableButtonOnDeactivate = true;
    [ColorBackground(ColorBackground.ColorType.GUI)]
    public bool changeInteractableValue = true;
    public AudioClip [] actionSound;

    /// <summary>
    /// With several clips, orders them by a random key and takes the first, so each clip has an
    /// equal chance. Null or empty gives null.
    /// </summary>
    public AudioClip randomActionSound {
        get {
            if (actionSound == null || actionSound.Length == 0) return null;
            if (actionSound.Length == 1) return actionSound [0];
            return actionSound.OrderBy (random => { return UnityEngine.Random.Range (0.0f, 1.0f); }).First ();
        }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        activators = new List<UnityEngine.Object>();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();

        if (playerAbility && !inMenu)
        {
            // Looked up here, after base.AbilityStart has already applied the first state, so that
            // first ChangeState leaves the overlay alone. The true argument includes inactive
            // children.
            buttonCoolDown = button.GetComponentInChildren<btnCd>(true);
        }
    }

    protected virtual void Update()
    {
        for (int i = 0; i < activators.Count; i++)
        {
            // Unity's == reports destroyed objects as null. The i-- revisits the index that the
            // removal shifted down.
            if (activators[i] == null)
            {
                activators.RemoveAt(i);
                UpdateState();
                i--;
            }
        }
    }

    public override void Act()
    {
        base.Act();

        if (animal.audioSource != null && randomActionSound != null) animal.audioSource.PlayOneShot (randomActionSound);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        // Changes the button only for the player outside the menu. OnDeactivate also checks for a
        // missing button and logs the ability's name.
        if (animal == Player.Instance && !inMenu)
        {
            if (changeInteractableValue)
            {
                button.interactable = true;
            }
            if (disableButtonOnDeactivate)
            {
                button.gameObject.SetActive(true);
            }
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (animal == Player.Instance && !inMenu)
        {
            if (button != null)
            {
                if (changeInteractableValue)
                {
                    button.interactable = false;
                }
                if (disableButtonOnDeactivate)
                {
                    button.gameObject.SetActive(false);
                }
            }
            else
            {
                Debug.Log("Button missing! " + this.name);
            }
        }
    }

    protected override void CheckState()
    {
        // Example: no deactivators but no activators yet gives false.
        active = deactivators.Count == 0 && activators.Count > 0;
    }

    protected override void ChangeState()
    {
        if (disableAbilityItself)
        {
            gameObject.SetActive(active);
        }

        base.ChangeState();
        if (buttonCoolDown != null && changeInteractableValue)
        {
            // The overlay follows active, so it shows only while the ability is usable.
            buttonCoolDown.gameObject.SetActive(active);
        }
    }

    public void AddActivator(UnityEngine.Object activator)
    {
        if (!activators.Contains(activator))
        {
            activators.Add(activator);
            UpdateState();
        }
    }

    public bool RemoveActivator(UnityEngine.Object activator)
    {
        bool foundAny = false;
        // Removes every copy, not just one, and re-evaluates even when none was found.
        while (activators.Remove(activator))
        {
            foundAny = true;
        }
        UpdateState();
        return foundAny;
    }

    public virtual void ClearActivators()
    {
        // Emptying the list always leaves the ability inactive after re-evaluation.
        activators.Clear();
        UpdateState();
    }
}
