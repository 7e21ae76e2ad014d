/*
 * Gives this animal the same skin materials and selection as the player. It copies both on start
 * and each time the component is enabled.
 */
using System;
using UnityEngine;

public class CopyPlayersCustomize : PassiveAbility
{
    private CustomizeMaterialAbility thisCustomize;
    private CustomizeMaterialAbility playerCustomize;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Calls OnEnable directly so the copy also happens at ability start.
        OnEnable();
    }

    protected override void OnEnable()
    {
        Debug.Log("OnEnable for copy");
        try
        {
            thisCustomize = GetAbility<CustomizeMaterialAbility>();
            playerCustomize = Player.Instance.GetAbility<CustomizeMaterialAbility>();
            // The array reference is assigned, so both abilities share one materials array.
            // Renderers only change when Set next runs on this animal.
            thisCustomize.materials = playerCustomize.materials;
            thisCustomize.selected = playerCustomize.selected;
        }
        catch (Exception)
        {
        }
    }
}
