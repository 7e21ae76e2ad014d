/*
 * Turns moveDirection into motion on each Act, where x turns and z moves forward or back. Backward
 * input is scaled down and the vector is clamped to length 1, then the rigidbody's horizontal
 * velocity is set along the facing and the transform is yawed. Animator parameters and the model
 * lean follow. FixedUpdate can tilt the body to the ground normal found by raycast, and Update
 * starts or pauses a move sound from measured speed. speedMultiplyer is a shared factor: Endurance
 * and SprintAbility multiply and divide it.
 */
using UnityEngine;

public class MoveAbility : PassiveAbility
{
    public float moveSpeed = 1f;
    public float speedMultiplyer = 1f;

    [Header("Move")]
    public Vector3 moveDirection;

    public float rotateSpeed = 45f;

    public bool rotateToGround;
    public LayerMask layerMask;

    public bool rotateZ;
    public float zRotateAngle = 30f;
    public float zRotateOffset = 2f;

    public float maxMoveBackSpeed = 0.3f;

    public float maxUpCoefficient = 0.6f;

    public bool rotationSlowsAnimation;

    public AudioClip moveSound;

    protected Vector3 totalVelocity;

    private float velocity;
    private Vector3 lastPosition;
    private bool moveSoundPlaying;

    protected virtual void FixedUpdate()
    {
        if (rotateToGround)
        {
            RaycastHit hit;
            // The ray starts 0.2 units above the body along its own up and points down that axis
            // for 10 units. On a miss it retries straight down for 100.
            Ray ray = new Ray(animal.transform.position + animal.transform.up * 0.2f, -animal.transform.up);

            if (Physics.Raycast(ray, out hit, 10, layerMask, QueryTriggerInteraction.Ignore))
            {
                // Lerping by deltaTime times 8 spreads the alignment over several frames instead
                // of snapping.
                Vector3 up = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                
                // Crossing right with the ground normal gives a forward that lies in the surface
                // plane.
                var forward = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                
                // Capping y limits how steeply the body can pitch upward.
                if (forward.y > maxUpCoefficient)
                    forward.y = maxUpCoefficient;

                animal.transform.LookAt(animal.transform.position + forward, up);
                animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
            }
            else
            {
                ray.direction = Vector3.down;

                if (Physics.Raycast(ray, out hit, 100, layerMask, QueryTriggerInteraction.Ignore))
                {
                    Vector3 up = Vector3.Lerp(animal.transform.up, hit.normal, Time.deltaTime * 8);
                    var forward = Vector3.Lerp(animal.transform.forward, Vector3.Cross(animal.transform.right, hit.normal), Time.deltaTime * 8);
                    
                    if (forward.y > maxUpCoefficient)
                        forward.y = maxUpCoefficient;

                    animal.transform.LookAt(animal.transform.position + forward, up);
                    animal.transform.eulerAngles = animal.transform.eulerAngles.XY();
                }
            }
        }        
    }

    protected virtual void Update()
    {
        if (moveSound != null)
        {
            // Speed over the frame is used to start and pause the move sound; between 0.3 and 0.8
            // the sound keeps its state.
            velocity = Vector3.Distance(lastPosition, animal.transform.position) / Time.deltaTime;

            if (velocity > 0.8f)
            {
                if (!animal.audioSource.isPlaying)
                {
                    animal.audioSource.clip = moveSound;
                    animal.audioSource.volume = 10;
                    animal.audioSource.Play();
                }
            }
            else if (velocity < 0.3f)
            {
                animal.audioSource.Pause();
            }
        }

        lastPosition = animal.transform.position;
    }

    public override void Act()
    {
        base.Act();

        // This changes moveDirection itself. Input of z -1 with maxMoveBackSpeed 0.3 becomes -0.3,
        // and each later Act scales it again until the input is written anew.
        if (moveDirection.z < 0)
            moveDirection.z *= maxMoveBackSpeed;

        // Only vectors longer than 1 are shrunk: (1,0,1), length 1.414, becomes (0.707,0,0.707),
        // and smaller inputs keep their size.
        if (moveDirection.magnitude > 1)
            moveDirection.Normalize();

        Move();
        UpdateAnimator();
    }

    protected virtual void UpdateAnimator()
    {
        // While |x| is above 0.3 the stored moveForward carries an extra 0.3. It is removed before
        // blending and added back on write, so the blend tracks z times speedMultiplyer while
        // turning shows a boost.
        var forwardValue = Mathf.Lerp(animal.animator.GetFloat("moveForward") - (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f), moveDirection.z * speedMultiplyer, Time.deltaTime * 12);

        animal.animator.SetFloat("moveForward",  forwardValue + (Mathf.Abs(moveDirection.x) > 0.3f ? 0.3f : 0f));
        animal.animator.SetFloat("rotate", moveDirection.x);

        RotateModel(forwardValue);
    }

    protected virtual void Move()
    {
        float coefficient = 1;
        var forward = animal.transform.forward;
        if(forward.y > 0)
        {
            // Only when facing upward, speed drops with body tilt: a 30 degree tilt gives 1 -
            // 30/90, about 0.67.
            coefficient = 1f - Vector3.Angle(Vector3.up, animal.transform.up) / 90f;
        }

        // Any vertical part of the facing is dropped and the rest normalized, so pitch does not
        // shorten the step.
        totalVelocity = animal.transform.forward.XZ().normalized * moveDirection.z * moveSpeed * speedMultiplyer * coefficient;

        animal.rb.velocity = totalVelocity + animal.rb.velocity.Y();
        // Yaw per tick is x times rotateSpeed times refreshTime. With x 1, 45 and 0.02 s that is
        // 0.9 degrees.
        animal.transform.eulerAngles += Vector3.up * moveDirection.x * rotateSpeed * refreshTime;
    }

    void RotateModel(float forward)
    {
        if (forward > 0 && rotateZ)
        {
            var model = animal.animator.transform;

            // Lean target, for example -30 × 1 × 1 = -30 degrees with the defaults at full speed
            // and full right turn.
            float targetAngle = -zRotateAngle * forward * moveDirection.x;

            var angles = model.eulerAngles;
            // Euler z is read back in 0 to 360, so a lean of -30 shows as 330. Adding 360 makes
            // the target 330 too, which keeps the Lerp from sweeping through 180.
            if (angles.z > 180)
                targetAngle += 360;

            model.eulerAngles = Vector3.Lerp(model.eulerAngles, model.eulerAngles.XY(targetAngle), Time.deltaTime * 4);

            float angle = model.eulerAngles.z;

            if (angle > 180)
                angle -= 360;

            // The lean in -180 to 180 is scaled to an offset: -30 × 2/30 = -2, applied to
            // localPosition through YZ.
            angle *= (zRotateOffset / zRotateAngle);

            model.localPosition = model.localPosition.YZ(angle);
        }
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        animal.animator.SetInteger("moveType", 0);
    }

    /// <summary>
    /// Clears the lean rotation and offset RotateModel left on the model.
    /// </summary>
    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        var model = animal.animator.transform;
        model.localRotation = Quaternion.identity;
        model.localPosition = Vector3.zero;
    }
}
