/*
 * Numerically integrates a function using the composite Simpson rule.
 */
using UnityEngine;

using System;

public sealed class MathUtil {
    /// <summary>
    /// Each pass covers two subintervals; for f=x², a=0, b=2, step_number=2: delta=1,
    /// (0+4+4)/3=8/3, exact.
    /// </summary>
    public static float Integral(Func<float, float> f, float a, float b, int step_number) {
        float result = 0, delta = (b - a) / step_number;
        for(int i = 0; i < step_number; i += 2) {
            var f1 = f(a + i * delta);
            var f2 = f(a + (i + 1) * delta);
            var f3 = f(a + (i + 2) * delta);
            result += (f1 + 4 * f2 + f3) * delta / 3;
        }
        return result;
    }

    MathUtil() { }

    public static readonly MathUtil instance = new MathUtil();
}
