namespace Fenlera
{
    /// <summary>
    /// Checks one named condition of a config against the config's operator and value; each
    /// evaluator says which operators it reads.
    /// </summary>
    public interface IConditionEvaluator
    {
        bool Evaluate(string operatr, object value);
    }
}
