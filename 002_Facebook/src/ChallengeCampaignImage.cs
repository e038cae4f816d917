/*
 * Swaps an Image between the assigned campaign sprite and the sprite it had at Awake, depending on
 * whether the challenge campaign is active. The swap runs on Start, on every enable, and again
 * whenever a settings request gets a response through the request queue.
 */
using System;

using Syreza;

using TorroVel;

using Fenlera;

using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class ChallengeCampaignImage : MonoBehaviour
{
	private Image image;

	public Sprite sprite;

	private Sprite origSprite;

	private void Awake()
	{
		this.image = GetComponent<Image>();
		this.origSprite = this.image.sprite;
	}

	private void Start()
	{
		UpdateImage();
		Singleton<SpitfireProvider>.Instance.QueueExecutor.ListenToRequests(delegate(Type request, Response response)
		{
			UpdateImage();
		}, new Type[] 
		{
			typeof(RequestSettings)
		});
	}
	
	private void OnEnable()
	{
		UpdateImage();
	}
	
	private void UpdateImage()
	{
		// A destroyed image is left alone: the settings listener is never removed.
		if (this.image != null)
		{
			float origX = this.image.rectTransform.localScale.x;
			Vector2 rectSize = this.image.rectTransform.sizeDelta;
			this.image.sprite = GetSprite();
			// The width stays fixed and the height follows the new sprite's aspect: a 100x50
			// sprite in a 200-wide rect gives a height of 200 * 0.5 = 100.
			float heightToWidth = (this.image.sprite.rect.height / this.image.sprite.rect.width);
			this.image.rectTransform.sizeDelta = new Vector2(rectSize.x, rectSize.x * heightToWidth);
			// The Y scale is forced to equal the X scale, keeping the original Z.
			this.image.rectTransform.localScale = new Vector3(origX, origX, this.image.rectTransform.localScale.z);
		}
	}
	
	private Sprite GetSprite()
	{
		return ChallengeCampaign.IsChallengeActive() ? this.sprite : this.origSprite;
	}
}
