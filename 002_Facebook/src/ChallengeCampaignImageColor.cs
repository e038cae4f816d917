/*
 * Tints an Image with the assigned colour while the challenge campaign is active and with the
 * colour it had at Awake otherwise. The choice is reapplied on Start, on every enable, and after
 * each settings request response from the request queue.
 */
using System;

using Syreza;

using TorroVel;

using Fenlera;

using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class ChallengeCampaignImageColor : MonoBehaviour
{
	private Image image;

	public Color color;

	private Color origColor;

	private void Awake()
	{
		this.image = GetComponent<Image>();
		this.origColor = this.image.color;
	}

	private void Start()
	{
		UpdateColor();
		Singleton<SpitfireProvider>.Instance.QueueExecutor.ListenToRequests(delegate(Type request, Response response)
		{
			UpdateColor();
		}, new Type[] 
		{
			typeof(RequestSettings)
		});
	}
	
	private void OnEnable()
	{
		UpdateColor();
	}
	
	private void UpdateColor()
	{
		if (this.image != null)
		{
			this.image.color = GetColor();
		}
	}
	
	private Color GetColor()
	{
		return ChallengeCampaign.IsChallengeActive() ? this.color : this.origColor;
	}
}
