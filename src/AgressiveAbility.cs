/*
 * Makes an animal hunt the player. Once the player comes within agressiveRadius, it disables the
 * peaceful behaviour, points path finding at the player and registers with the trigger collider to
 * learn which animals are in reach. It lets go only when the player is beyond letItGoRadius from
 * the spot where the chase began, so the two radii form a hysteresis band. While hunting with any
 * animal in the trigger, it holds ground movement and attacks on each Act.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIDOR;

public class AgressiveAbility : PassiveAbility {

	public float agressiveRadius = 20f;
	public float letItGoRadius = 30f;

    public PlayerTriggerCollider triggerCollider;

	private float agressiveRadiusSquared;
	private float letItGoRadiusSquared;

	private Transform player;
	private PeacefulAbility peaceful;
	private PathFindAbility pathFinder;
	private AttackAbility attackAbility;
	private MoveAbility move;

	public bool activated = false;
	private Vector3 agressiveStartPos;

	private List<Animal> otherAnimals;

	public override void AbilityStart ()
	{
		base.AbilityStart ();

		// Squared once so distances can be compared with sqrMagnitude without a square root; the
		// defaults 20 and 30 give 400 and 900.
		agressiveRadiusSquared = agressiveRadius * agressiveRadius;
		letItGoRadiusSquared = letItGoRadius * letItGoRadius;

		otherAnimals = new List<Animal>();

		player = Player.Instance.transform;
		peaceful = GetAbility<PeacefulAbility> ();
		pathFinder = GetAbility<PathFindAbility> ();
		attackAbility = GetAbility<AttackAbility> ();
		move = GetAbility<MoveAbility> ();

		if (triggerCollider == null)
		{
			Debug.LogError ("Where the hell is my PTC ??");
		}

		pathFinder.needToLookAtTarget = true;
	}

	public override void Act ()
	{
		base.Act ();

		Vector3 toTarget;
		float distanceSquare;
		if (!activated)
		{
			toTarget = animal.transform.position - player.position;
			distanceSquare = toTarget.sqrMagnitude;
			if (distanceSquare < agressiveRadiusSquared) {
				activated = true;

				agressiveStartPos = animal.transform.position;

				if (peaceful != null)
				{
					peaceful.AddDeactivator (this);
				}

				pathFinder.target = player;

				Debug.Log (triggerCollider.name);
				triggerCollider.itemCheckers.Add (this);
			}
		} else
		{
			// Measured from the start position, not from the animal's current one, so the chase
			// ends by the player's distance from where it began.
			toTarget = agressiveStartPos - player.position;
			distanceSquare = toTarget.sqrMagnitude;
			if (distanceSquare > letItGoRadiusSquared)
			{
				activated = false;

				if (peaceful != null)
				{
					peaceful.RemoveDeactivator (this);
				}

				// Targeting its own transform stops the path finder from following the player.
				pathFinder.target = animal.transform;

				triggerCollider.itemCheckers.Remove (this);
				// No UncheckItem comes once unregistered, so what was inside is forgotten here.
				otherAnimals.Clear ();
			}
		}

		if (activated && otherAnimals.Count > 0)
		{
			// Flying movement is never held, so flyers keep moving while they attack.
			if (!(move is FlyAbility) )
			{
				move.AddDeactivator (this);
			}
			attackAbility.Act ();
		} else
		{
			if (!(move is FlyAbility) )
			{
				move.RemoveDeactivator (this);
			}
		}
	}

	public override bool CheckItem (GameObject item)
	{
		Animal animal = item.GetComponent<Animal> ();
		if (animal != null) {
			otherAnimals.Add (animal);
		}

		return base.CheckItem (item);
	}

	public override void UncheckItem (GameObject item)
	{
		Animal animal = item.GetComponent<Animal> ();
		if (animal != null) {
			otherAnimals.Remove (animal);
		}

		base.UncheckItem (item);
	}
}
