using UnityEngine;

/// <summary>
/// Component with an empty Start; attaching it does nothing.
/// </summary>
public class Test : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    
	}
}
