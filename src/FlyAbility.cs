/*
 * Flight movement for an animal. While active it turns off gravity and blocks the regular move
 * ability (unless that ability is this one) and each listed ability by adding itself as their
 * deactivator. It then drives the rigidbody velocity and body tilt from the move ability's input.
 * Activate and Deactivate toggle its own deactivator entry. A player trigger reports ground and
 * water objects through CheckItem and UncheckItem, and that list decides which of the land and fly
 * buttons is shown. Level updates rescale fly and turn speed from two passive abilities.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FlyAbility : MoveAbility 
{
	[Header("Fly")]
	public bool activeAtStart;
	public PlayerTriggerCollider trigger;

    public GameObject flyButton;
    public GameObject landButton;
    public GameObject controls;
    
    public float baseFlySpeed = 3;
    public float flySpeed = 3;
    public float rotateAngles = 30;

    public Ability passiveFlySpeedAbility;
    public Ability passiveManeuverAbility;
    public List<Ability> abilitiesToDeactivate;

    /// <summary>
    /// Ability returned by GetAbility&lt;MoveAbility&gt;(), which may be this same instance; that
    /// is why activation and deactivation compare it with this.
    /// </summary>
    MoveAbility move;

    int groundLayer;
    int waterLayer;
    /// <summary>
    /// Ground and water objects currently reported by the trigger while flying; a non-empty list
    /// shows the land button.
    /// </summary>
    [SerializeField]List<GameObject> grounds;

    float currentFlySpeed = 0;
    bool flyForward;

    public override void AbilityAwake()
    {
		base.AbilityAwake();

        if (playerAbility)
        {
            SubscribeForLevelUpdate(passiveFlySpeedAbility);
            SubscribeForLevelUpdate(passiveManeuverAbility);
        }

        grounds = new List<GameObject>();
    }

    public override void AbilityStart()
    {
        move = GetAbility<MoveAbility>();

        // Without activeAtStart, its own deactivator entry keeps flight off until Activate removes
        // it.
        if (!activeAtStart)
            AddDeactivator(this);

		base.AbilityStart();

        groundLayer = LayerMask.NameToLayer("Ground");
        waterLayer = LayerMask.NameToLayer("Water");
    }

    protected override void OnActivate()
    {
        base.OnActivate();

		// The Contains check keeps repeated activations from registering this checker twice.
		if (trigger != null && !trigger.itemCheckers.Contains(this))
			trigger.itemCheckers.Add(this);

        animal.rb.useGravity = false;

        if (move != this)
        {
            move.AddDeactivator(this);
        }

        foreach (Ability a in abilitiesToDeactivate)
        {
            a.AddDeactivator(this);
        }

		CheckLandButtons();

		animal.animator.SetInteger("moveType", 1);
	}

    protected override void Move()
    {
        if(playerAbility)
        {
            // Player input is remapped: move x turns, move z becomes climb, and forward is
            // flySpeed while flyForward is set plus move y; move (1, 0, 0.5) with flyForward and
            // flySpeed 3 gives (1, 0.5, 3).
            moveDirection = new Vector3(move.moveDirection.x, move.moveDirection.z, (flyForward ? flySpeed : 0) + move.moveDirection.y);
        }
        else
        {
            moveDirection = move.moveDirection;
        }

        // forward move
        currentFlySpeed = Mathf.Lerp(currentFlySpeed, moveDirection.z, refreshTime * 4);

        // currentFlySpeed closes refreshTime * 4 of the gap to the target each call (20% at
        // refreshTime 0.05), and only the flattened forward is used, so tilting never changes
        // horizontal travel.
        Vector3 walk = animal.transform.forward.XZ().normalized * currentFlySpeed * moveSpeed;
        Vector3 fly = Vector3.up * moveDirection.y * flySpeed;

        Vector3 velocity = (walk + fly) * speedMultiplyer;



        // Rotation
        animal.transform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;

        // Euler angles come back in 0..360, so pitch and roll are unwrapped to -180..180 (350
        // becomes -10) to let the lerp take the short way to the small target tilt.
        var rotation = animal.transform.eulerAngles;
        if (rotation.x > 180)
            rotation.x -= 360;
        if (rotation.z > 180)
            rotation.z -= 360;

        // The target keeps yaw and tilts by rotateAngles per unit of input; climbing at 1 with
        // rotateAngles 30 aims for a pitch of -30, and turning at 1 for a roll of -30.
        rotation = Vector3.Lerp(rotation, animal.transform.eulerAngles.Y() - Vector3.right * moveDirection.y * rotateAngles - Vector3.forward * moveDirection.x * rotateAngles, refreshTime * 4);

        animal.transform.eulerAngles = rotation;


        // Fly up/down
        animal.rb.velocity = velocity;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

		if (trigger != null)
			trigger.itemCheckers.Remove(this);
        // Unregistered, it sees nothing leave, so the next take-off starts from an empty list.
        grounds.Clear();

        // Speed and forward thrust are reset so the next take-off starts from rest.
        animal.rb.useGravity = true;
        flyForward = false;

        currentFlySpeed = 0;

        if (move != this)
        {
            move.RemoveDeactivator(this);
        }

        foreach (Ability a in abilitiesToDeactivate)
        {
            a.RemoveDeactivator(this);
        }

        CheckLandButtons();
    }

    protected override void UpdateState()
    {
		base.UpdateState();

        CheckLandButtons();

	}

    void CheckLandButtons()
    {
        if (inMenu)
            return;

        if (playerAbility)
        {
            controls.SetActive(active);
            if (active)
            {
                if (grounds.Count > 0)
                {
                    landButton.SetActive(true);
                    flyButton.SetActive(false);
                }
                else
                {
                    landButton.SetActive(false);
                    flyButton.SetActive(false);
                }
            }
            else
            {
                // A deactivator other than this means something else blocks flight, so both
                // buttons are hidden.
                if (deactivators.Find(o => o != this) != null)
                {
                    flyButton.SetActive(false);
                    landButton.SetActive(false);
                }
                else
                {
                    flyButton.SetActive(true);
                    landButton.SetActive(false);
                }

            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Returning true tells the trigger this item was claimed; other layers are left alone.
        if (item.layer == groundLayer || item.layer == waterLayer)
        {
            grounds.Add(item);
            CheckLandButtons();
            return true;
        }

        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);

        if (item.layer == groundLayer || item.layer == waterLayer)
        {
            grounds.Remove(item);
            CheckLandButtons();
        }
    }

    protected override void UpdateAnimator()
    {
        base.UpdateAnimator();

    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // Fly speed scales the base value, for example 3 * 1.5 = 4.5, while turn speed takes the
        // passive value directly.
        flySpeed = baseFlySpeed * passiveFlySpeedAbility.GetScaledAbilityFloatValue();
        rotateSpeed = passiveManeuverAbility.GetScaledAbilityFloatValue();
    }

    public void Up(bool up)
    {
        // Only the player branch of Move reads this flag.
        flyForward = up;
    }

    public void Activate()
    {
        RemoveDeactivator(this);
    }

    public void Deactivate()
    {
        AddDeactivator(this);
    }
}
