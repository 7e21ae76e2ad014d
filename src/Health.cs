using UnityEngine;

/// <summary>
/// The animal's life. The hit that takes it to zero is the death: every other ability of the
/// animal is blocked by this Health, so the body stops acting and stays as a corpse.
/// </summary>
public class Health : StatAbility
{
    /// <summary>
    /// Lowers Value by damage, or straight to zero with kill; silent skips the death animation.
    /// Returns true only for the hit that takes Value from above zero to zero.
    /// </summary>
    public bool ApplyDamage(float damage, bool kill = false, bool silent = false)
    {
        // A corpse cannot be killed twice.
        if (Value <= 0)
        {
            return false;
        }

        Value = kill ? 0 : Value - damage;

        if (Value > 0)
        {
            return false;
        }

        Die(silent);
        return true;
    }

    private void Die(bool silent)
    {
        foreach (var ability in animal.abilities)
        {
            if (ability != null && ability != this)
            {
                ability.AddDeactivator(this);
            }
        }

        // Only the fall is kept, so the body does not slide on with its last walking speed.
        if (animal.rb != null)
        {
            animal.rb.velocity = animal.rb.velocity.Y();
        }

        if (!silent && animal.animator != null)
        {
            animal.animator.SetTrigger("death");
        }
    }
}
