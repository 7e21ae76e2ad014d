/*
 * Orbits the camera rigs with ControlsPanel input, and eases both rigs back to rest while the
 * animal moves and the panel is not in use.
 */
using UnityEngine;

public class RotateCamAbility : PassiveAbility
{
    MoveAbility moveAbility; 

    public Transform camRigX;
    public Transform camRigY;

    public override void AbilityStart()
    {
        base.AbilityStart();

        moveAbility = GetAbility<MoveAbility>();
    }

    public override void Act()
    {
        // Returns without calling base.Act when no panel instance exists.
        if (ControlsPanel.Instance == null) return;

        float forward = moveAbility.moveDirection.z;

        if (!ControlsPanel.Instance.active && Mathf.Abs(forward) > 0.1f)
        {
            camRigX.localRotation = Quaternion.Lerp(camRigX.localRotation,
                Quaternion.identity, Time.deltaTime * 8f);
            camRigY.localRotation = Quaternion.Lerp(camRigY.localRotation,
                Quaternion.identity, Time.deltaTime * 8f);
        }
        else
        {
            var vector = ControlsPanel.Instance.currentVector;
            // The input is applied every tick without time scaling: y pitches camRigY and x yaws
            // camRigX the opposite way.
            camRigY.Rotate(vector.y, 0, 0);
            camRigX.Rotate(0, -vector.x, 0);
        }
    }
}
