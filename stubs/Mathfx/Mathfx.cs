// Stand-in for the project's Mathfx helper: linear remap, sine-eased lerp and the roots of a quadratic.
using UnityEngine;

public static class Mathfx
{
    public static float map(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
    }

    public static float Sinerp(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, Mathf.Sin(t * Mathf.PI * 0.5f));
    }

    // Roots of a t^2 + b t + c = 0. With no real root both are 0 (the caller then waits no time).
    public static bool SolveQuadratic(float a, float b, float c, out float root1, out float root2)
    {
        root1 = 0f;
        root2 = 0f;
        if (a == 0f)
        {
            if (b == 0f)
            {
                return false;
            }
            root1 = root2 = -c / b;
            return true;
        }
        float d = b * b - 4f * a * c;
        if (d < 0f)
        {
            return false;
        }
        float s = Mathf.Sqrt(d);
        root1 = (-b + s) / (2f * a);
        root2 = (-b - s) / (2f * a);
        return true;
    }
}
