using System;
using UnityEngine;

/// <summary>
/// One answer of a level.
/// </summary>
[Serializable]
public class Word
{
    [SerializeField]
    private string m_text;

    public Word(string text)
    {
        m_text = text;
    }

    public string Text
    {
        get { return m_text; }
    }
}
