using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the text to a string variable
/// </summary>
[RequireComponent(typeof(Text))]
public class TextSetter : MonoBehaviour
{
    #region Variables


	/// <summary>
	/// The text to set to.
	/// </summary>
	private Text _text;

	/// <summary>
	/// The value.
	/// </summary>
	[SerializeField]
	private StringVariable _value;


	#endregion // Variables

	#region MonoBehaviour

	void Awake()
	{
		_text = GetComponent<Text>();
	}

	#endregion

	void OnEnable()
	{
		// Read on every enable, so the label picks up value changes made while the object was
		// inactive.
		_text.text = _value.Get();
	}
}
