/*
 * Field attribute that carries a color category plus drawing settings: material color, spacing,
 * and line height, width and color. The constructor sets only the type; the other fields keep
 * their defaults unless set as named arguments.
 */
using UnityEngine;

public class ColorBackground : PropertyAttribute
{
    public enum MaterialColor
    {
        None,
        RED,
        PINK,
        PURPLE,
        DEEP_PURPLE,
        INDIGO,
        BLUE,
        LIGHT_BLUE,
        CYAN,
        TEAL,
        GREEN,
        LIGHT_GREEN,
        LIME,
        YELLOW,
        AMBER,
        ORANGE,
        DEEP_ORANGE,
        BROWN,
        GREY,
        BLUE_GREY
    }
    public enum ColorType
    {
        None,
        DebugOnly,
        ModelDependent,
        GUI,
        Susla,
    }
    public MaterialColor materialColor;
    public ColorType type ;
    public float spaceHeight;

    public float lineHeight;
    public float lineWidth;
    public Color lineColor = Color.red;

    public ColorBackground(ColorType _type)
    {
        type = _type;
    }
}
