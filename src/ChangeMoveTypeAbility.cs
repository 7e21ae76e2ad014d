/*
 * Makes an animal copy the active movement mode of whatever animal it is pathing toward. It caches
 * the target's Animal component only when the path target changes, then each Act looks for the
 * target's first active move type that it also has. It switches to that move type by deactivating
 * all of its other moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeMoveTypeAbility : PassiveAbility
{
    private PathFindAbility pathFind;
    private Transform prevTarget;
    [SerializeField, ColorBackground(ColorBackground.ColorType.DebugOnly)] private Animal targetAnimal;
    private List<MoveAbility> moves;
    

    public override void AbilityStart()
    {
        base.AbilityStart();
        pathFind = GetAbility<PathFindAbility>();
        moves = GetAbilities<MoveAbility>();
    }

    public override void Act()
    {
        base.Act();

        // A Transform comparison avoids calling GetComponent on every Act while the target stays
        // the same.
        if (prevTarget != pathFind.target)
        {
            prevTarget = pathFind.target;

            if (prevTarget != null)
            {
                targetAnimal = pathFind.target.GetComponent<Animal>();
            }
            else
            {
                targetAnimal = null;
            }
        }

        if (targetAnimal != null)
        {
            var otherMoves = targetAnimal.GetAbilities<MoveAbility>();

            if (otherMoves != null)
            {
                otherMoves.RemoveAll(o => !o.active);

                // Tries the target's active moves in list order. For example, if the first is a
                // type this animal lacks, it is dropped and the next one is tried. It stops at the
                // first match.
                while (otherMoves.Count > 0 && moves.Count > 0)
                {
                    // Matches by short type name rather than by type identity.
                    var curMove = moves.Find(o => o.GetType().Name.Equals(otherMoves[0].GetType().Name));

                    if (curMove != null)
                    {
                        ChangeMoveType(curMove);
                        break;
                    }
                    otherMoves.RemoveAt(0);
                }
            }
        }
        
    }

    private void ChangeMoveType(MoveAbility move)
    {
        // Each move uses itself as the deactivator key, so the one RemoveDeactivator on the chosen
        // move undoes an earlier switch away from it.
        foreach(MoveAbility m in moves)
        {
            if (m != move)
            {
                m.AddDeactivator(m);
            }
        }

        move.RemoveDeactivator(move);
    }
}
