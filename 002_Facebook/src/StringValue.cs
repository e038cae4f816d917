/*
 * A string asset created from the Variables menu. Get returns the inspector value, which
 * subclasses may change through Value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Variables/Constants/String", fileName = "NewStringVariable")]
public class StringValue : StringVariable
{
    [SerializeField]
    private string _value;

    protected string Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public override string Get()
    {
        return _value;
    }
}
