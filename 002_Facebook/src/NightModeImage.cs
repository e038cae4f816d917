using UnityEngine;
using UnityEngine.UI;

/// changes the image sprite between a regular image and a night mode image.
public class NightModeImage : MonoBehaviour
{
	public Sprite image;
	public Sprite retinaImage;
	Image imageComponent;

	bool nightMode;
	bool retina;

	/// <summary>
	/// Retina is decided once at Start from exact screen size, and only when a retina sprite is
	/// assigned.
	/// </summary>
	void Start()
	{
		imageComponent = this.GetComponent<Image>();

		if(retinaImage != null)
		{
			// check if retina device
			if( Screen.width == 1536 && Screen.height == 2048 )
			{
				retina = true;
			}
		}
	}

	public void EnterNightMode()
	{

		// The guard makes repeated calls do nothing.
		if(!nightMode)
		{
			nightMode = true;

			if(retina)
			{
				imageComponent.overrideSprite = retinaImage;
			}
			else
			{
				imageComponent.overrideSprite = image;
			}
		}
	}

	public void ExitNightMode()
	{
		if(nightMode)
		{
			nightMode = false;
			// Clearing the override restores the Image's own sprite.
			imageComponent.overrideSprite = null;
		}
	}

}
