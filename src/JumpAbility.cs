/*
 * Launches the animal forward and up at a cost in endurance; the player's jump scales with level.
 */
using UnityEngine;

public class JumpAbility : ActiveAbility
{
    public float jumpHeight = 5f;
    public float jumpLength = 3f;
    public float jumpMultiplier = 1.0f;
    public float[] perLevelMultiplier;
    Rigidbody rb;
    MoveAbility moveAbility;
    Endurance endurance;

    public override void AbilityStart()
    {
        base.AbilityStart();

        endurance = this.GetAbility<Endurance>();
        moveAbility = this.GetAbility<MoveAbility>();
        rb = this.animal.GetComponent<Rigidbody>();
        // The ability is its own activator, so it stays active until a deactivator is added.
        AddActivator(this);
        UpdateLevel();
    }
    
    public override void Act()
    {
        base.Act();
        endurance.Value -= 10;
        // Example: height 5, length 3 and multiplier 1 give a velocity of 5 up and 3 along the
        // facing direction.
        rb.velocity = (Vector3.up * jumpHeight + animal.transform.forward * jumpLength) * jumpMultiplier;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // The level indexes perLevelMultiplier, so the array needs enough entries. Other animals
        // keep the multiplier set on the component.
        if (playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0)
        {
            this.jumpMultiplier = perLevelMultiplier[level];
        }
    }
}
