/*
 * Static helpers: scaling a vector by a separate factor per axis and sign, turning a float into a
 * string cut to a given number of decimals without rounding, and a Map extension that builds a new
 * array by applying a same-type function to each element.
 */
using System;
using System.Globalization;
using UnityEngine;

// Any useful functions that don't quite fit into a MonoBehaviour.
public static class Utilities
{

    public static Vector3 Scale6(Vector3 input, float xMultPlus, float xMultMinus, float yMultPlus, float yMultMinus, float zMultPlus, float zMultMinus)
    {
        // A positive component uses its Plus factor and any other uses Minus; for example,
        // (2,-1,0) with xPlus 3 and yMinus 4 gives (6,4,0).
        return new Vector3((input.x > 0 ? xMultPlus : xMultMinus) * input.x,
                           (input.y > 0 ? yMultPlus : yMultMinus) * input.y,
                           (input.z > 0 ? zMultPlus : zMultMinus) * input.z);
    }

    public static string TruncateToStr(float input, int decimalPlaces = 0)
    {
        // Invariant culture guarantees '.' as separator; 3.14159 with 2 places gives "3.14", while
        // 3.9 with 0 gives "3".
        string[] splitString = input.ToString(CultureInfo.InvariantCulture).Split('.');
        if (splitString.Length == 1 || decimalPlaces == 0)
        {
            return splitString[0];
        }
        string integralPart = splitString[0];
        string fractionalPart = splitString[1];
        if (decimalPlaces > fractionalPart.Length)
        {
            return integralPart + "." + fractionalPart;
        }
        return integralPart + "." + fractionalPart.Substring(0, decimalPlaces);
    }
    public delegate T MapFunc<T>(T input);

    public static T[] Map<T>(this T[] array, MapFunc<T> mapFunction)
    {
        T[] newArray = new T[array.Length];
        for (int i = 0; i < array.Length; ++i)
        {
            newArray[i] = mapFunction(array[i]);
        }
        return newArray;
    }
}
