/*
 * Holds an alert's prefab, localized texts and inspector-wired UnityEvents as an asset, and builds
 * alert data objects from them when asked. Each To…Data method creates a new data object and
 * passes it to SetCommonData. SetCommonData resolves the texts once, at that moment, and adds
 * callbacks that forward to the serialized events. The invite variant also copies the third body
 * text.
 */
using Fenlera;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Alert", fileName = "NewAlertData")]
public class AlertData : ScriptableObject
{
	[Space(5)]
	[SerializeField] [Header("Prefab")]
	private GameObject _alertPrefab;

	[SerializeField] [Header("Texts"), Space(5)]
	private LocalizedStringValue _titleText;

	[SerializeField]
	private LocalizedStringValue _bodyText1;

	[SerializeField]
	private LocalizedStringValue _bodyText2;

	[SerializeField]
	private LocalizedStringValue _bodyText3;

	[SerializeField]
	private LocalizedStringValue _confirmButtonText;

	[SerializeField]
	private LocalizedStringValue _cancelButtonText;

	[SerializeField] [Header("Button Events"), Space(5)]
	private UnityEngine.Events.UnityEvent _primaryConfirmEvent;

	[SerializeField]
	private UnityEngine.Events.UnityEvent _secondaryConfirmEvent;

	[SerializeField]
	private UnityEngine.Events.UnityEvent _cancelEvent;

	[SerializeField] [Header("Visibility Events"), Space(5)]
	private UnityEngine.Events.UnityEvent _showEvent;

	[SerializeField]
	private UnityEngine.Events.UnityEvent _hideEvent;


	/// <summary>
	/// GetComponent runs on every access, and returns null if the prefab has no AlertViewNew.
	/// </summary>
	public AlertViewNew AlertPrefab
	{
		get { return _alertPrefab.GetComponent<AlertViewNew>(); }
	}

	public LocalizedStringValue BodyText2
	{
		get { return _bodyText2; }
	}

	public LocalizedStringValue BodyText3
	{
		get { return _bodyText3; }
	}

	public UnityEngine.Events.UnityEvent SecondaryConfirmEvent
	{
		get { return _secondaryConfirmEvent; }
	}

	public Syreza.MessageChoiceAlertData ToMessageChoiceAlertData()
	{
		var data = new Syreza.MessageChoiceAlertData();
		SetCommonData(data);
		return data;
	}

	public TwoChoiceAlertData ToTwoChoiceAlertData()
	{
		var data = new TwoChoiceAlertData();
		SetCommonData(data);
		return data;
	}

	public InviteFriendsAlertData ToInviteFriendAlertData()
	{
		var data = new InviteFriendsAlertData();
		SetCommonData(data);
		// An unassigned third body text leaves BodyText3 null, and the invite view then hides that
		// row.
		if (_bodyText3 != null)
		{
			data.BodyText3 = _bodyText3.Get();
		}
		return data;
	}

	/// <summary>
	/// Any unassigned text field leaves its data string at its default. A fresh data object is
	/// passed on each call, so each callback is attached to it exactly once.
	/// </summary>
	private void SetCommonData(Syreza.MessageChoiceAlertData data)
	{
		if (_titleText != null)
		{
			data.titleText = _titleText.Get();
		}
		if (_bodyText1 != null)
		{
			data.bodyText = _bodyText1.Get();
		}
		if (_confirmButtonText != null)
		{
			data.confirmButtonText = _confirmButtonText.Get();
		}
		if (_cancelButtonText != null)
		{
			data.cancelButtonText = _cancelButtonText.Get();
		}
		// The lambdas read the events when the alert fires, so listeners added to the asset later
		// still run. The hide callback ignores its AlertViewView argument.
		data.OnConfirm += () => { _primaryConfirmEvent.Invoke(); };
		data.OnCancel += () => { _cancelEvent.Invoke(); };
		data.OnWillShow += () => { _showEvent.Invoke(); };
		data.OnWillHide += (AlertViewNew alertView) => { _hideEvent.Invoke(); };
	}
}
