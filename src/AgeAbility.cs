/*
 * Switches an animal between a list of Age assets. Set compares the ability types disabled by the
 * outgoing and the incoming age, removes its deactivator only from abilities no longer listed, and
 * adds it to every ability the new age lists. It then applies scale and stat factor, refreshes
 * material and camera scale, moves the water for the player and reports growth missions. Grow
 * steps the selection cyclically and calls Set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AgeAbility : CustomizeAbillity {

	public List<Age> ages;
	public Age currentAge;
	private GameObject seaLevelCollider;

	public GameObject myGhostAlly;

	public override void AbilityAwake ()
	{
		base.AbilityAwake ();
		// Bounds the selection index used by the base class and by Grow to the number of ages.
		totalObjects = ages.Count;
	}

	protected override void Set ()
	{
        Age sel = ages[selected];
        animal.transform.localScale = Vector3.one * sel.scale;
        List<Ability> newDeactivatedAbilities = new List<Ability>();
		foreach (string ability in sel.abilitiesTypesToDeactivate)
		{
			Type abilityType = Type.GetType(ability);
			Ability findAbility = animal.GetAbility(abilityType);
			if (findAbility != null)
			{
				newDeactivatedAbilities.Add(findAbility);
			}	
		}

		// Collect abilities disabled by the previous age
		if (currentAge != null)
		{
			// Built before currentAge is overwritten, since it must come from the outgoing age.
			List<Ability> oldDeactivatedAbilities = new List<Ability>();
			foreach (string ability in currentAge.abilitiesTypesToDeactivate)
			{
				Type abilityType = Type.GetType(ability);
				Ability findAbility = animal.GetAbility(abilityType);
				if (findAbility != null)
				{
					oldDeactivatedAbilities.Add(findAbility);
				}	
			}

			// Remove abilities that are still disabled
			foreach (Ability newDeactivatedAbility in newDeactivatedAbilities)
			{
				// Example: old age disables A and B, new age disables B and C; after this loop
				// only A is left, so only A is re-enabled while B and C get the deactivator below.
				oldDeactivatedAbilities.Remove(newDeactivatedAbility);
			}

			// Enable abilities that are no more disabled
			foreach (Ability oldDeactivatedAbility in oldDeactivatedAbilities)
			{
				oldDeactivatedAbility.RemoveDeactivator(this);
			}
		}

		// Disable new abilities
		foreach (Ability newDeactivatedAbility in newDeactivatedAbilities)
		{
			newDeactivatedAbility.AddDeactivator(this);
		}

		ApplyStatsMultiplier(sel.statsMultiplier);

        currentAge = sel;
		GetAbility<CustomizeMaterialAbility> ().SetPubl ();
		if (CameraRigAgeScaler.Instance)
        {
            CameraRigAgeScaler.Instance.SetScale();
        }
        
        // Sea set
        if (playerAbility)
        {
	        if (myGhostAlly != null)
	        {
				// The ghost ally is shown only while the first age is selected.
				myGhostAlly.SetActive(selected == 0);
	        }
			
			if (seaLevelCollider == null)
				seaLevelCollider = GameObject.FindGameObjectWithTag("water");

			if (seaLevelCollider != null)
			{
				Debug.Log("<color=magenta>Sea is set!</color>");

				// Only the height changes; x and z keep the water's current placement.
				seaLevelCollider.transform.localPosition = new Vector3(
					seaLevelCollider.transform.localPosition.x, currentAge.seaLevelY,
					seaLevelCollider.transform.localPosition.z);
			}
		}
		
		Debug.Log("Current age " + currentAge.name);

		if (!inMenu && playerAbility)
		{
			if (Player.Instance.abilities.Contains(this))
			{
				// Compares with the third list entry, so the list needs at least three ages;
				// reaching it also counts as growing to adult, on top of the general growth
				// progress.
				if (currentAge == ages[2])
				{
					Mission.Progress(TaskType.GrowToAdult);
				}
				Mission.Progress(TaskType.GrowUp);
			}
		}
	}

	public void Grow ()
	{
		// Wraps around: with three ages, index 2 becomes 3, which is not below 3, so it resets to
		// 0.
		selected ++;
		if (selected >= totalObjects)
		{
			selected = 0;
		}
		Set ();
	}

	protected void ApplyStatsMultiplier(float multiplier)
	{
		// Assigns rather than multiplies, so switching ages replaces the previous factor instead
		// of stacking it.
		AttackAbility attack = GetAbility<AttackAbility>();
		if (attack != null)
		{
			attack.damageMultiplier = multiplier;
		}
		List<MoveAbility> moves = GetAbilities<MoveAbility>();
		foreach (MoveAbility move in moves)
		{
			move.speedMultiplyer = multiplier;
		}
		Health health = GetAbility<Health>();
		if (health != null)
		{
			health.maxValueMultiplier = multiplier;
		}
	}
}
