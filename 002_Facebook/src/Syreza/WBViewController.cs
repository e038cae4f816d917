/*
 * Screen controller holding per-screen settings set in the inspector: which screen it is, its
 * theme group, whether a modal shades the background and whether the back button shows.
 * ShowRightButton asks the rewarded video config, on every read, whether this screen gets the
 * right header button.
 */
using UnityEngine;

namespace Syreza
{
	public class WBViewController : Fenlera.ViewController
	{

		/// <summary>
		/// Unity stores serialized enum fields by their integer value, so inserting or reordering
		/// names here changes which screen existing assets refer to.
		/// </summary>
		public enum ScreenName
		{
			Main,
			LevelList,
			PackList,
			Board,
			PackComplete,
			GameComplete,
			CreatePuzzle,
			PuzzleCreated,
			Settings,
			Language,
			FetchPuzzle,
			Tutorial,
			LevelComplete,
			Store
		}

        [Tooltip("Should this screen show the right header button? NOT CURRENTLY USED")]
		[SerializeField]
		private bool m_showRightButton;

		[SerializeField]
		private ScreenName m_screen;

		[SerializeField]
		private ThemedGroup m_themedGroup;

        [SerializeField]
		[Tooltip("Should this modal fade the background when appearing?")]
		private bool m_useModalShade = true;

		[Tooltip("Should this screen show the back header button?")]
		[SerializeField]
		private bool m_showBackButton = true;

        public bool UseModalShade
		{
			get
			{
				return this.m_useModalShade;
			}
		}

		public ScreenName Screen
		{
			get
			{
				return this.m_screen;
			}
		}

		public bool ShowBackButton
		{
			get { return m_showBackButton; }
		}

		public ThemedGroup ThemedGroup {
			get {
				return m_themedGroup;
			}
		}

		public void ApplyTheme (ThemeModel themeModel) 
		{
			// Without a themed group, ApplyTheme does nothing.
			if (m_themedGroup != null) {
				m_themedGroup.ApplyTheme (themeModel);
			}
		}

		public bool ShowRightButton 
		{
			get
			{
				bool result = false;

				RewardedVideoConfig rewardedVideoConfig = RewardedVideoConfig.GetConfig ();
				switch (m_screen)
				{
				// Each listed screen maps to its own flag on the config. For example, Board reads
				// ShouldShowBoardButton.
				case ScreenName.Main:
					result = rewardedVideoConfig.ShouldShowMainButton;
					break;
				case ScreenName.LevelList:
					result = rewardedVideoConfig.ShouldShowLevelListButton;
					break;
				case ScreenName.PackList:
					result = rewardedVideoConfig.ShouldShowPackListButton;
					break;
				case ScreenName.Board:
					result = rewardedVideoConfig.ShouldShowBoardButton;
					break;
				case ScreenName.PackComplete:
					result = rewardedVideoConfig.ShouldShowPackCompleteButton;
					break;
				case ScreenName.GameComplete:
					result = rewardedVideoConfig.ShouldShowGameCompleteButton;
					break;
				case ScreenName.CreatePuzzle:
					result = rewardedVideoConfig.ShouldShowCreatePuzzleButton;
					break;
				case ScreenName.PuzzleCreated:
					result = rewardedVideoConfig.ShouldShowPuzzleCreatedButton;
					break;
				// Settings, Language, FetchPuzzle, Tutorial, LevelComplete and Store have no
				// rewarded video flag here and always get false.
				default:
					result = false;
					break;
				}
				
				return result;
			}
		}

    }
}
