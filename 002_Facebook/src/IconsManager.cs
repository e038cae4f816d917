using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class IconsManager{

	private static Dictionary<string, Sprite> iconMapping = new Dictionary<string, Sprite>();

	//we store the sprite in a dict so we don't need to constantly load it in
	public static Sprite GetIcon(string key)
	{
		// "pack_" is removed everywhere in the key, so "pack_x" and "x" share one cache entry.
		string pruned = key.Replace ("pack_", string.Empty);
		
		if(iconMapping.ContainsKey(pruned))
		{
			return iconMapping[pruned];
		}
		else
		{
			string spritePath = string.Format("Sprites/PackIcons/{0}", pruned);
			Sprite newSprite = Resources.Load<Sprite> (spritePath);
			// A failed load caches null too, so a missing icon is not retried on later calls.
			iconMapping.Add(pruned, newSprite);
			return newSprite;
		}
	}

}
