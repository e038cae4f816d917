/*
 * A Unity component that tags its GameObject with a LanguageType value.
 */
using UnityEngine;

public class LanguageFlag : MonoBehaviour {

    public LanguageType language;
}
