/*
 * Static helpers: a weighted random index pick and a reflection-based component copier.
 */
using UnityEngine;
using System.Reflection;

public class GlobalFunction
{
    /// <summary>
    /// Weights need not sum to 1, e.g. {50, 40, 100} with Random.value 0.5 gives point 95, which
    /// passes 50 and 40 and stops at index 2; if all weights are 0, or rounding leaves the point
    /// past the end, the last index is returned.
    /// </summary>
    public static int Choose(float[] probs)
    {
        float total = 0;
        foreach (float elem in probs)
        {
            total += elem;
        }

        float randomPoint = Random.value * total;

        for (int i = 0; i < probs.Length; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        return probs.Length - 1;
    }

    public static Component CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        // Copied fields can be restricted with BindingFlags
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            // Public fields only, copied shallowly: reference-type fields end up sharing the same
            // objects.
            field.SetValue(copy, field.GetValue(original));
        }
        return copy;
    }
}
