/*
 * Evaluates a Bezier curve of any degree at parameter t by summing each control point weighted by
 * its Bernstein polynomial, with binomial coefficients taken from a precomputed factorial table.
 * Lerp is the only public entry, and KaijuLeg feeds it lists of one or three points.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BezierCurve
{
    public static Vector3 Lerp(List<Vector3> controlPoints, float t)
    {
        int n = controlPoints.Count - 1;

        // Keeps n at most 16 so Factorial[n] stays inside the 17-entry table; longer lists are cut
        // to their first 16 points.
        if (n > 16)
        {
            Debug.Log("You have used more than 16 control points. The maximum control points allowed is 16.");
            controlPoints = controlPoints.GetRange(0, 16);
            n = controlPoints.Count - 1;
        }

        // Parameters at or beyond the ends return the end points directly, so callers may pass
        // values such as 1.1.
        if (t <= 0)
        {
            return controlPoints[0];
        }
        else if (t >= 1)
        {
            return controlPoints[controlPoints.Count - 1];
        }

        Vector3 curveValue = new Vector3();
        // Example: three points at t = 0.5 give n = 2 and weights 0.25, 0.5 and 0.25.
        for (int i = 0; i < controlPoints.Count; ++i)
        {
            Vector3 scaledPoint = Bernstein(n, i, t) * controlPoints[i];
            curveValue += scaledPoint;
        }

        return curveValue;
    }

    static float[] Factorial = {
        1.0f,                       //0
        1.0f,                       //1
        2.0f,                       //2
        6.0f,                       //3
        24.0f,                      //4
        120.0f,                     //5
        720.0f,                     //6
        5040.0f,                    //7
        40320.0f,                   //8
        362880.0f,                  //9
        3628800.0f,                 //10
        39916800.0f,                //11
        479001600.0f,               //12
        6227020800.0f,              //13
        87178291200.0f,             //14
        1307674368000.0f,           //15
        20922789888000.0f            //16
    };

    private static float Binomial(int n, int i)
    {
        float numerator = Factorial[n];
        float denominator_1 = Factorial[i];
        float denominator_2 = Factorial[n - i];

        return numerator / (denominator_1 * denominator_2);
    }

    static float Bernstein(int n, int i, float t)
    {
        float leftPow = Mathf.Pow(t, i);
        float rightPow = Mathf.Pow((1f - t), (n - i));
        return Binomial(n, i) * leftPow * rightPow;
    }
}
