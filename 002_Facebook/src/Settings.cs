/*
 * Holds user settings that round-trip through a SimpleJSON object under "sound", "facebook" and
 * "language". soundOn has no backing field; it reads and writes the global AudioListener volume.
 */
using System;

[Serializable]
public class Settings
{
	public bool soundOn{
		get{
			if(UnityEngine.Mathf.Approximately(UnityEngine.AudioListener.volume, 0))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		set{
			UnityEngine.AudioListener.volume = (value ? 1 : 0);
		}
	}
	public bool facebookOn;
	public string language;


	public Settings() 
	{
		// So creating any Settings sets the global volume to 1.
		soundOn = true;
	}

	public Settings(SimpleJSON.JSONNode node) : this() 
	{
		soundOn = node["sound"].AsBool;
		facebookOn = node["facebook"].AsBool;
		language = node["language"];
	}
	public SimpleJSON.JSONNode JSON() 
	{
		var node = new SimpleJSON.JSONClass();
		node["sound"].AsBool = soundOn;
		node["facebook"].AsBool = facebookOn;
		node["language"] = language;
		return node;
	}
}
