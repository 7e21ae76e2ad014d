/*
 * Data asset for one growth stage, read by AgeAbility: ability types to switch off, skin, sea
 * height, body scale and stats factor.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu (fileName = "Age", menuName = "Create new age", order = 1000)]
public class Age : ScriptableObject {
	public List<string> abilitiesTypesToDeactivate;

    public Material uniqueOverrideSkin;

	public float seaLevelY;
	public float scale = 1f;
	[Header("Множитель статов настраивается для каждого проекта отдельно! См. код")]
	public float statsMultiplier = 1f;
}
