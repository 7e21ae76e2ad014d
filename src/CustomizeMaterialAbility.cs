/*
 * Applies the selected material from a list to the animal's renderers. At wake it collects the
 * renderers whose own objects are active and sets the variant count to the number of materials.
 * Set puts the chosen material, or the current age's override skin if there is one, on every
 * collected renderer.
 */
using System.Linq;
using UnityEngine;

public class CustomizeMaterialAbility : CustomizeAbillity
{
    public Material[] materials;
    private Renderer[] renderers;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        // Includes inactive children in the search, then keeps only renderers whose own GameObject
        // is active, ignoring parent state.
        renderers = animal.GetComponentsInChildren<Renderer>(true).Where(r => r.gameObject.activeSelf).ToArray();

        this.totalObjects = materials.Length;
    }

    protected override void Set()
    {
        if(renderers == null)
        {
            // Covers Set being called before AbilityAwake has collected the renderers.
            AbilityAwake();
        }
        Material useMat = materials[selected];

        var ageAbility = GetAbility<AgeAbility>();

        if (ageAbility && ageAbility.currentAge && ageAbility.currentAge.uniqueOverrideSkin)
        {
            useMat = ageAbility.currentAge.uniqueOverrideSkin;
        }

        foreach (var r in renderers)
        {
            // sharedMaterial assigns the material asset itself rather than a per-renderer copy.
            r.sharedMaterial = useMat;
        }
    }

    public void SetPubl()
    {
        Set();
    }
}
