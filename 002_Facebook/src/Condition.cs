using Fenlera;
using UnityEngine;

/// <summary>
/// One condition set up as an asset: the identifier of a registered evaluator with its operator
/// and value, e.g. TutorialHintsShown = false. An unknown identifier counts as unmet.
/// </summary>
[CreateAssetMenu(menuName = "Conditions/Condition", fileName = "NewCondition")]
public class Condition : ScriptableObject, IEvaluate
{
    [SerializeField]
    private string m_identifier;

    [SerializeField]
    private string m_operator;

    [SerializeField]
    private string m_value;

    public bool Evaluate()
    {
        IConditionEvaluator evaluator = ConditionRegistry.GetConditionEvaluator(m_identifier);
        return evaluator != null && evaluator.Evaluate(m_operator, m_value);
    }
}
