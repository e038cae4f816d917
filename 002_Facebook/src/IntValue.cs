/*
 * An int asset created from the Variables menu. Get returns the inspector value, which subclasses
 * may change through Value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Constants/Int", fileName = "NewIntVariable")]
public class IntValue : IntVariable
{
    [SerializeField]
    private int _value;

    protected int Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override int Get()
    {
        return _value;
    }
}
