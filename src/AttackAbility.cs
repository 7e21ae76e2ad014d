/*
 * Deals melee damage to opposing-side animals in a trigger, at the cost of endurance and a
 * movement delay. Act checks endurance and damages one or all hit animals. When ApplyDamage
 * returns true, it pays the player money and mission progress by the victim's kind, then shows a
 * temporary enemy health bar. The player's damage comes from cloud data scaled by level.
 */
using UnityEngine;
using System.Collections;
using LANRIDOR;

public class AttackAbility : ActiveAbility {

	private float baseDamage;
	private float damageForLevel;
	
	public float damage = 10f;
	public float damageMultiplier = 1f;
	public float animationDuration = 0.3f;

	public bool singeAnimalPerAttack = true;

	public float enduranceCost = 5f;

	public PlayerTriggerCollider trigger;

	public StatBar enemyHealthBar;
	[HideInInspector]
	public Coroutine showEnemiesHealthCoroutine;

	private MoveAbility moveAbility;
	private Endurance endurance;

	public override void AbilityAwake ()
	{
		base.AbilityAwake ();
		AddActivator (this);
	}

	public override void AbilityStart ()
	{
		base.AbilityStart ();
		
		moveAbility = GetAbility<MoveAbility> ();
		endurance = GetAbility<Endurance> ();
		
		if (playerAbility && !inMenu)
		{
			enemyHealthBar.gameObject.SetActive (false);
		}
	}

	public override void ApplyCloudData (Animal.CloudAbilitiesData data)
	{
		baseDamage = data.baseLevel;
		damageForLevel = data.perLevelBonus;
	}

	public override float GetScaledAbilityFloatValue ()
	{
		// Example: base 10, bonus 2 per level, level 3 gives 16.
		return baseDamage + damageForLevel * level;
	}

	protected override void Update ()
	{
		base.Update();

		if (inMenu)
		{
			return;
		}

		if (playerAbility && showEnemiesHealthCoroutine == null)
		{
			enemyHealthBar.gameObject.SetActive (false);
		}
	}

	private bool CheckEndurance ()
	{
		// With no Endurance component every attack is allowed; otherwise the value must reach the
		// cost, so 5 against a cost of 5 passes.
		if (endurance != null)
		{
			if (endurance.Value >= enduranceCost)
			{
				return true;
			}
			else return false;
		} else
		{
			return true;
		}
	}

	
	
	public override void Act ()
	{
		if (!CheckEndurance ())
		{
			return;
		}

		base.Act ();

		foreach (GameObject g in trigger.collidedObjects)
		{
			if (g != null)
			{
				Animal animal = g.GetComponent<Animal> ();
				if (animal != null && this.animal.side != animal.side)
				{
					Health health = animal.GetAbility<Health>();
					if (health != null)
					{
						// Rewards are paid only when ApplyDamage returns true; the tier follows
						// the victim: no AgressiveAbility gives 25, a boss 100, any other
						// aggressive animal 50.
						if (health.ApplyDamage(damage * damageMultiplier))
						{
							if (playerAbility)
							{
								AgressiveAbility agressive = animal.GetAbility<AgressiveAbility>();
								if (agressive == null)
								{
									GameManager.Instance.AddMoney(25);
									Mission.Progress(TaskType.KillPeacefulAnimal);
								}
								else
								{
									BossAbility boss = animal.GetAbility<BossAbility>();
									if (boss != null)
									{
										GameManager.Instance.AddMoney(100);
										Mission.Progress(TaskType.KillPredator);
										Mission.Progress(TaskType.KillBoss);
									}
									else
									{
										GameManager.Instance.AddMoney(50);
										Mission.Progress(TaskType.KillPredator);
									}
								}
							}
						}
						if (playerAbility)
						{
							ShowEnemyHealth (health.Value / health.maxValue);
						}
					} else
					{
						Debug.Log ("There is no Health on " + animal.name + ". Make sure everything is fine.");
					}
					// Breaks after the first opposing-side animal, even one without Health, so
					// that animal takes the whole attack.
					if (singeAnimalPerAttack)
					{
						break;
					}
				}
			}
		}
		// The animation, movement delay and endurance cost apply even when nothing was hit.
		animal.animator.SetTrigger ("attack");
		
		// Added rather than set, so attacks in quick succession lengthen the pause.
		moveAbility.delay += animationDuration;

		if (endurance != null)
		{
			endurance.Change (- enduranceCost);
		}
	}

	public void ShowEnemyHealth (float value)
	{
		enemyHealthBar.fillAmount = value;
		if (showEnemiesHealthCoroutine != null)
		{
			// Stopping the running timer restarts the three-second display instead of letting an
			// earlier timer hide the bar early.
			StopCoroutine (showEnemiesHealthCoroutine);
		}
		showEnemiesHealthCoroutine = StartCoroutine (ShowEnemiesHealthCoroutine ());
	}

	private IEnumerator ShowEnemiesHealthCoroutine ()
	{
		enemyHealthBar.gameObject.SetActive (true);
		float t = Time.time + 3f;
		while (t > Time.time)
		{
			yield return 0;
		}
		enemyHealthBar.gameObject.SetActive (false);
	}

	public override void UpdateLevel ()
	{
		base.UpdateLevel ();

		if (playerAbility)
		{
			// Only the player's damage follows level; other animals keep the inspector value.
			damage = GetScaledAbilityFloatValue ();
		}
	}
}
