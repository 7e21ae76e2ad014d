using UnityEngine;

/// <summary>
/// Straight-line steering on the ground plane: moveDirection is the world direction toward the
/// target, zero once within stopDistance. There is no navigation mesh.
/// </summary>
public class PathFindAbility : PassiveAbility
{
    [Header("Path")]
    public Transform target;
    public Vector3 moveDirection;
    [Tooltip("At the target the animal still turns to face it.")]
    public bool needToLookAtTarget;
    public float stopDistance = 1.5f;

    /// <summary>
    /// Facing within this many degrees counts as looking at the target.
    /// </summary>
    private const float lookAngle = 10f;

    public bool TargetReached { get; private set; }

    public override void Act()
    {
        base.Act();

        if (target == null)
        {
            moveDirection = Vector3.zero;
            TargetReached = true;
            return;
        }

        Vector3 toTarget = (target.position - animal.transform.position).XZ();

        if (toTarget.magnitude > stopDistance)
        {
            TargetReached = false;
            moveDirection = toTarget.normalized;
            return;
        }

        TargetReached = true;
        moveDirection = Vector3.zero;

        if (needToLookAtTarget && toTarget.sqrMagnitude > 0.0001f)
        {
            Vector3 forward = animal.transform.forward.XZ();
            if (Vector3.Angle(forward, toTarget) > lookAngle)
            {
                // Sideways in world space becomes a pure turn once Bot makes it local to the body;
                // the cross product's y tells right (positive) from left.
                float side = Vector3.Cross(forward, toTarget).y >= 0 ? 1f : -1f;
                moveDirection = animal.transform.right * side;
            }
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        moveDirection = Vector3.zero;
    }
}
