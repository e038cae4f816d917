/*
 * A float asset created from the Variables menu. Get returns the inspector value, which subclasses
 * may change through Value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Constants/Float", fileName = "NewFloatVariable")]
public class FloatValue : FloatVariable
{
    [SerializeField]
    private float _value;

    protected float Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override float Get()
    {
        return _value;
    }
}
