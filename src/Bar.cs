using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level bar: one segment per level, the first value of them filled.
/// </summary>
public class Bar : MonoBehaviour
{
    public int total;
    public Image segment;
    public int value;

    private List<Image> segments = new List<Image>();

    /// <summary>
    /// Clones the inactive template segment total times under the bar, replacing earlier clones.
    /// </summary>
    public void Initialize()
    {
        foreach (var item in segments)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        segments.Clear();

        for (int i = 0; i < total; i++)
        {
            Image newSegment = Instantiate(segment, transform);
            newSegment.gameObject.SetActive(true);
            segments.Add(newSegment);
        }

        SetValue(value);
    }

    /// <summary>
    /// Filled segments take the template's colour, the others a dim copy of it.
    /// </summary>
    public void SetValue(int value)
    {
        this.value = value;

        Color filled = segment.color;
        Color dim = new Color(filled.r, filled.g, filled.b, filled.a * 0.25f);

        for (int i = 0; i < segments.Count; i++)
        {
            segments[i].color = i < value ? filled : dim;
        }
    }
}
