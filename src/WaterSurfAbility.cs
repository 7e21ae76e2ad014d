/*
 * Makes a walking animal float on water. Each Act casts down from 5 units above the animal. When
 * the ray hits a water-layer collider and the animal is within amplitude above the surface (after
 * yGap), the ability turns off ground rotation and scales move speed once. It then levels pitch
 * and eases vertical velocity toward the surface. Leaving that band or the water restores the
 * saved settings. Without a MoveAbility the ability deactivates itself.
 */
using UnityEngine;

public class WaterSurfAbility : PassiveAbility
{
    public float speedMultiplier = 0.3f;
    public float amplitude = 1f;
    public float yGap = 1f;
    public LayerMask layerMask;

    int waterLayer;
    float time;
    MoveAbility move;
    bool rotateToGround;
    bool activated;

    public override void AbilityStart()
    {
        base.AbilityStart();
        waterLayer = LayerMask.NameToLayer("Water");
        move = GetAbility<MoveAbility>();
        if (move != null)
        {
            // The original setting is saved here so it can be restored when floating ends.
            rotateToGround = move.rotateToGround;
        }
        else
        {
            AddDeactivator(this);
        }
    }

    public override void Act()
    {
        base.Act();
        RaycastHit hit;
        // The ray reaches 10 units, covering surfaces from 5 above to 5 below. It also collides
        // with triggers, so trigger water volumes count.
        if(move.active && Physics.Raycast(transform.position + Vector3.up*5, Vector3.down, out hit, 10, layerMask, QueryTriggerInteraction.Collide))
        {
            if(hit.collider.gameObject.layer == waterLayer)
            {
                // Example: animal at y 3, yGap 1, water at 1.5 gives 0.5, which is under an
                // amplitude of 1. Positive values pull down and negative ones push up.
                float value = animal.transform.position.y - yGap - hit.point.y;

                if (value < amplitude)
                {
                    // The flag pairs one multiply with one divide, e.g. a speed multiplier of 5
                    // becomes 1.5 with 0.3 and returns to 5.
                    if (!activated)
                    {
                        move.rotateToGround = false;
                        move.speedMultiplyer *= speedMultiplier;
                        activated = true;
                    }
                    var eulerAngles = animal.transform.eulerAngles;
                    // Pitch above 180 is made negative so the lerp toward level takes the short
                    // way, e.g. 350° becomes -10°.
                    if(eulerAngles.x > 180)
                    {
                        eulerAngles.x -= 360;
                    }
                    animal.transform.rotation = Quaternion.Euler(Vector3.Lerp(eulerAngles, animal.transform.eulerAngles.YZ(), refreshTime));

                    var velocityMultiplyer = -value / amplitude;
                    // The lerp rate is refreshTime × a factor that swings between 2.0 and 2.6 with
                    // sin(time), giving a slight bob.
                    animal.rb.velocity = animal.rb.velocity.XZ(Mathf.Lerp(animal.rb.velocity.y, velocityMultiplyer, refreshTime * (Mathf.Sin(Time.time)*0.3f+2.3f)));
                }
                else if (activated)
                {
                    move.rotateToGround = rotateToGround;
                    move.speedMultiplyer /= speedMultiplier;
                    activated = false;
                }

            }
            else if(activated)
            {
                move.rotateToGround = rotateToGround;
                move.speedMultiplyer /= speedMultiplier;
                activated = false;
            }
        }
    }
}
