/*
 * An int asset that can be set, added to or subtracted from at run time. The IntValue overloads
 * use the other asset's current Get. The change is made on the asset itself, so every holder of
 * the asset sees it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Mutable/Int", fileName = "NewMutableIntVariable")]
public class MutableIntValue : IntValue
{
    public void Set(int val)
    {
        Value = val;
    }

    public void Set(IntValue other)
    {
        Set(other.Get());
    }

    public void Add(int val)
    {
        // In the default unchecked context, the sum wraps around on overflow.
        Value += val;
    }

    public void Add(IntValue other)
    {
        Add(other.Get());
    }

    public void Subtract(int val)
    {
        Value -= val;
    }

    public void Subtract(IntValue other)
    {
        Subtract(other.Get());
    }
}
