using Fenlera;
using System.Collections.Generic;
using UnityEngine;


public class ThemedGroup : MonoBehaviour
{
	/// <summary>
	/// If theme is set to "ThemeType.Default" group themes won't be applied until user or programmer calls ApplyTheme() method manually.
	/// If you want to show/hide certain game objects based on theme, please see addendum in inspector description.
	/// </summary>
	private void Start()
	{
		if (m_applyAutomatically != ThemeType.Default)
		{
			if (m_applyAutomatically == ThemeType.Campaign)
			{
				// Campaign groups take the campaign theme; any other non-Default value falls back
				// to the default theme.
				ApplyTheme(Singleton<CampaignManager>.Instance.CampaignTheme());
			}
			else // Don't allow other values, use this only as last resorts.
			{
				ApplyTheme(Singleton<CampaignManager>.Instance.DefaultTheme());
			}
		}
	}

	public void ApplyTheme(ThemeModel themeModel)
	{
		// The count is read once, so the list must not change while the theme is applied.
		for (int i = 0, n = m_group.Count; i < n; i++)
		{
			ThemedElement element = m_group[i];

			// Null list entries are skipped so an emptied inspector slot does not throw.
			if (element != null)
			{
				element.ApplyTheme(themeModel);
			}
		}

		// With Default the listed objects are never touched, so their scene state stays as
		// authored.
		if (m_themeTypeForDisabledGameObjects != ThemeType.Default) // Ignore objects marked as Default, obvious.
		{
			// Objects are hidden only when the applied theme matches the marked type and shown for
			// every other theme.
			bool inactiveObjectState = (m_themeTypeForDisabledGameObjects != themeModel.Type) ? true : false;

			for (int i = 0, n = m_disabledGameObjects.Count; i < n; i++)
			{
				GameObject inactiveVariant = m_disabledGameObjects[i];

				if (inactiveVariant != null)
				{
					inactiveVariant.SetActive(inactiveObjectState);
				}
			}
		}
	}

	//
	// Annoying inspector property.
	//
	[SerializeField]
	private List<ThemedElement> m_group;

	[SerializeField]
	private ThemeType m_applyAutomatically;

	// The idea of this one is to show/hide objects based on the selected theme.
	// Should be used rarely, but when used, it's a life saver.
	[SerializeField]
	private ThemeType m_themeTypeForDisabledGameObjects;

	[SerializeField]
	private List<GameObject> m_disabledGameObjects;
}
