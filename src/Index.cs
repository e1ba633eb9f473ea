/*
 * Parses an "x_y" position string into a Vector2 that callers read back through GetPos.
 */
using System;
using System.Globalization;
using UnityEngine;

public struct Index
{
    string value;
    Vector2 pos;

    public Index(string _value, string _valuePos)
    {
        value = _value;
        string[] aPos = _valuePos.Split('_');

        // Invariant culture keeps "." as the decimal separator on any device locale.
        pos = new Vector2(float.Parse(aPos[0], CultureInfo.InvariantCulture), float.Parse(aPos[1], CultureInfo.InvariantCulture));
    }

    public Vector2 GetPos() { return pos; }

}
