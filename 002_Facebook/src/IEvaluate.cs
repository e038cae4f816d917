/*
 * Contract for an object that answers one yes-or-no check.
 */
using UnityEngine;

public interface IEvaluate
{
    bool Evaluate();
}
