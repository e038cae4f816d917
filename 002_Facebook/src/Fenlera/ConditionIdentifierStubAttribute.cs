using System;

namespace Fenlera
{
    /// <summary>
    /// The identifier under which the ConditionRegistry finds the evaluator class it marks.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ConditionIdentifierStubAttribute : Attribute
    {
        private readonly string m_identifier;

        public ConditionIdentifierStubAttribute(string identifier)
        {
            m_identifier = identifier;
        }

        public string GetIdentifier()
        {
            return m_identifier;
        }
    }
}
