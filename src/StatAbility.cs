/*
 * Base for a numeric stat. Writes to Value are ignored in a menu and otherwise clamped to 0 to
 * maxValue. Crossing lowValue fires OnLowValue or OnNormalValue, and the player's own stat also
 * updates its bar. UpdateLevel derives maxValue and regeneration from base figures plus per-level
 * bonuses, which cloud data supplies.
 */
using UnityEngine;

public class StatAbility : PassiveAbility
{
    public StatBar statBar;

    public float regeneration;
    public float perLevelBonus;

    public float baseRegeneration;
    public float perLevelRegenerationBonus;

    [SerializeField] private float value;

    public float lowValue = 0.25f;

    public float baseStats = 100;
    public float maxValue = 100;
    public float maxValueMultiplier = 1;

    public float Value
    {
        get
        {
            return value;
        }
        set
        {
            if (!inMenu)
            {
                // The checks use the incoming value before clamping. With lowValue 0.25, 0.3 to
                // 0.2 fires OnLowValue, 0.2 to 0.3 fires OnNormalValue, and 0.3 to exactly 0.25
                // fires neither.
                if (value < lowValue && this.value >= lowValue)
                    OnLowValue();
                else if (value > lowValue && this.value <= lowValue)
                    OnNormalValue();
                if (value <= maxValue)
                {
                    if (value > 0)
                        this.value = value;
                    else
                        this.value = 0;
                }
                else
                    this.value = maxValue;
                if (playerAbility)
                    statBar.fillAmount = this.value / maxValue;
            }
        }
    }

    public override void AbilityAwake()
    {
        // The field is set directly, so no threshold callback or bar update runs in Awake.
        value = maxValue;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        Value = maxValue;
    }

    protected virtual void OnNormalValue()
    { }

    protected virtual void OnLowValue()
    { }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // For example, (100 + 10 × 3) × 1 gives 130. The current value is not re-clamped here.
        maxValue = (baseStats + perLevelBonus * level) * maxValueMultiplier;
        regeneration = baseRegeneration + perLevelRegenerationBonus * level;
    }

    public virtual void UpdateToMaxValue()
    {
        Value = maxValue;
    }

    public override void ApplyCloudData(Animal.CloudAbilitiesData data)
    {
        baseStats = data.baseLevel;
        perLevelBonus = data.perLevelBonus;
        baseRegeneration = data.regeneration;
        perLevelRegenerationBonus = data.perLevelRegenerationBonus;
    }
}
