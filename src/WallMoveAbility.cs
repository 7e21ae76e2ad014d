/*
 * Provides a climbing MoveAbility. While it is active, gravity is off and each Move steers along
 * surfaces, turning the body toward the normal of the first hit it finds. It tries a forward ray,
 * then a down ray, then a fan of search rays, and drains endurance each step. FallOff starts a
 * coroutine that lifts the body, keeps only its yaw and turns gravity on. Because the ability
 * registers as a collision checker, the next collision stay while active ends the fall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WallMoveAbility : MoveAbility
{
    public LayerMask raycastMask;
    public float raycastLength = 1f;
    public float animalRadius = 0.01f;
    public float enduranceDecrease = 1f;

    public GameObject buttonFall;
    public float fallOffButtonShowAngle = 45f;
    private bool falling;
    private Coroutine fallCoroutine;

    private Endurance endurance;



    override public void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();

        // Registering lets Animal relay OnCollisionStay here, which is what ends a fall.
        animal.collisionCheckers.Add(this);
    }



    /// <summary>
    /// These empty overrides replace the base FixedUpdate and Update for this ability.
    /// </summary>
    override protected void FixedUpdate()
    {
    }
    override protected void UpdateState()
    {
        base.UpdateState();
        // Gravity is off while climbing and back on when the ability becomes inactive.
        animal.rb.useGravity = !active;
   }
    override protected void Update()
    {
    }

    override protected void Move()
    {
        // The player's stick drives its main MoveAbility; a climbing player takes that input, as
        // FlyAbility does.
        var main = GetAbility<MoveAbility>();
        if (playerAbility && main != this)
            moveDirection = main.moveDirection;

        totalVelocity = animal.transform.forward * moveDirection.z * moveSpeed * speedMultiplyer;


        // While falling, the velocity is computed but never applied to the rigidbody, so physics
        // alone moves the body.
        if (falling)
            return;

        if(endurance != null)
        {
            // Drains enduranceDecrease × refreshTime per call, e.g. 1 × 0.1 removes 0.1.
            endurance.Value -= enduranceDecrease * refreshTime;
        }


        Ray downRay = new Ray(transform.position, transform.up*-1);
        RaycastHit downRayHit;
        bool raycastDownHit = Physics.Raycast(downRay, out downRayHit, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);

        // The forward probe flips to backward when the z input is negative.
        Vector3 moveVector = transform.forward* (moveDirection.z < 0 ? -1 : 1);
        Ray moveRay = new Ray(transform.position, moveVector);
        RaycastHit moveRayHit;
        bool raycastMoveHit = Physics.Raycast(moveRay, out moveRayHit, raycastLength, raycastMask, QueryTriggerInteraction.Ignore);




        // Priority is a surface ahead, then the surface below, then the side search.
        if (raycastMoveHit)
        {
            LerpRotate(moveRayHit);
        }
        else
        {
            if (raycastDownHit)
            {
                LerpRotate(downRayHit);
            }
            else
            {
                SideRaycasts(moveDirection.z< 0 ? -1 : 1);
            }
        }

        animal.transform.Rotate(Vector3.up * moveDirection.x*rotateSpeed*refreshTime);

        // Gravity is off, so subtracting one unit of local up presses the body onto the surface it
        // is climbing.
        totalVelocity -= animal.transform.up;
        animal.rb.velocity = totalVelocity;
    }

    /// <summary>
    /// The inner loop first casts along local down. After each miss it tilts the ray toward the
    /// opposite of the move direction as rayDirectionMult drops by 0.2, e.g. at 0.6 the ray is 0.6
    /// down plus 0.4 backward. Each outer pass lengthens the ray by 4 × animalRadius while length
    /// is under 1. With the default raycastLength of 1 no pass runs, and the sphere cast below is
    /// used directly.
    /// </summary>
    void SideRaycasts(float direction)
    {
        Ray downRay = new Ray(transform.position, transform.up*-1);
        RaycastHit raycastHit = new RaycastHit();
        float length = raycastLength;
        
        while(length < 1 && raycastHit.collider == null)
        {
            float rayDirectionMult = 1;
            while (!Physics.Raycast(downRay, out raycastHit, length, raycastMask, QueryTriggerInteraction.Ignore) && rayDirectionMult >= 0)
            {
                Debug.DrawRay(downRay.origin, downRay.direction);
                downRay.direction = (transform.up* -rayDirectionMult) +transform.forward *(-direction*(1f- rayDirectionMult));
                rayDirectionMult -= 0.2f;
            }
            length += animalRadius*4;
        }

        if (raycastHit.collider != null)
        {
            LerpRotate(raycastHit);
        }
        else
        {
            // The fallback is a radius-100 sphere cast reaching 100 units along the last ray
            // direction.
            if(Physics.SphereCast(downRay, 100, out raycastHit, 100, raycastMask))
            {
                LerpRotate(raycastHit);
            }
        }

    }

    void LerpRotate(RaycastHit raycastHit)
    {
        // Up eases toward the normal and forward toward right × normal, the tangent along the
        // surface. At 60 fps that is about 13% and 20% of the way per call.
        var upTo = Vector3.Lerp(animal.transform.up, raycastHit.normal, Time.deltaTime*8);
        var forwardTo = Vector3.Lerp(transform.forward, Vector3.Cross(transform.right, raycastHit.normal), Time.deltaTime * 12);
        animal.transform.LookAt(animal.transform.position + forwardTo, upTo);

        if(buttonFall != null)
        {
            // The fall button shows when the surface is tilted more than fallOffButtonShowAngle
            // from world up, e.g. a vertical wall at 90° against the default 45°.
            var angle = Vector3.Angle(raycastHit.normal, Vector3.up);
            if(angle > fallOffButtonShowAngle)
            {
                buttonFall.SetActive(true);
            }
            else
            {
                buttonFall.SetActive(false);
            }
        }
    }

    public void FallOff()
    {
        if (!falling)
        {
            fallCoroutine = StartCoroutine(FallCoroutine());
        }
    }

    public override void AnimalOnCollisionStay(Collision col)
    {
        // Animal forwards collisions to every checker; a blocked WallMove leaves gravity alone.
        if (!active)
            return;
        // Any contact while active cancels a running fall and turns gravity back off.
        falling = false;
        if(fallCoroutine != null)
        {
            StopCoroutine(fallCoroutine);
        }
        animal.rb.useGravity = false;

    }
    IEnumerator FallCoroutine()
    {
        buttonFall.SetActive(false);
        falling = true;
        // The lift of 0.1 clears the surface before gravity takes over.
        animal.transform.Translate(Vector3.up * 0.1f);
        animal.transform.eulerAngles = animal.transform.eulerAngles.Y();
        animal.rb.useGravity = true;
        while (falling)
        {
            animal.transform.eulerAngles = animal.transform.eulerAngles.YZ();
            yield return 0;
        }
        animal.rb.useGravity = false;
    }


}
