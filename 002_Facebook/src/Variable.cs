using UnityEngine;

/// <summary>
/// The non-generic base lets inspectors hold a mix of variable types, as in the formatter array.
/// </summary>
public class Variable : ScriptableObject
{
    [SerializeField, Multiline]
    private string _description;
}

/// <summary>
/// Data that can be updated during run-time.
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class Variable<T> : Variable
{
    public abstract T Get();

    /// <summary>
    /// Formats the live value from Get, so subclasses with computed values give current text.
    /// </summary>
    public override string ToString()
    {
        return Get().ToString();
    }
}

/// <summary>
/// Boilerplate class that makes implicit conversion from StringVariable to string possible.
/// </summary>
public abstract class StringVariable : Variable<string>
{
    /// <summary>
    /// A null variable throws when converted rather than giving null.
    /// </summary>
    public static implicit operator string(StringVariable strVariable)
    {
        return strVariable.Get();
    }
}

/// <summary>
/// Boilerplate class that makes implicit conversion from IntVariable to int possible.
/// </summary>
public abstract class IntVariable : Variable<int>
{
    /// <summary>
    /// A null variable throws when converted rather than giving a default of 0.
    /// </summary>
    public static implicit operator int(IntVariable intVariable)
    {
        return intVariable.Get();
    }
}

/// <summary>
/// Boilerplate class that makes implicit conversion from FloatVariable to float possible.
/// </summary>
public abstract class FloatVariable : Variable<float>
{
    public static implicit operator float(FloatVariable floatVariable)
    {
        return floatVariable.Get();
    }
}

/// <summary>
/// Boilerplate class that makes implicit conversion from BoolVariable to bool possible.
/// </summary>
public abstract class BoolVariable : Variable<bool>
{
    public static implicit operator bool(BoolVariable boolVariable)
    {
        return boolVariable.Get();
    }
}
