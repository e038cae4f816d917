/*
 * A MonoBehaviour component that declares no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Syreza;
using Spitfire;
using DG.Tweening;

public class LanguageButton : MonoBehaviour {
}
