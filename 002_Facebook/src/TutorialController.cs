using System.Collections.Generic;
using Fenlera;
using UnityEngine;

/// <summary>
/// The tutorial screen. Each part (welcome, multiple words, hints, help button, broken board) is a
/// run of pages; one part, or the entire tutorial (every part in order), is shown a page at a time,
/// and each part opened is flagged as shown in UserProperties.
/// </summary>
public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_welcomePages;

    [SerializeField]
    private GameObject[] m_multipleWordsPages;

    [SerializeField]
    private GameObject[] m_hintsPages;

    [SerializeField]
    private GameObject[] m_helpButtonPages;

    [SerializeField]
    private GameObject[] m_boardBrokenPages;

    /// <summary>
    /// Static so the static openers can reach the screen; only one such screen is expected.
    /// </summary>
    private static TutorialController s_instance;

    private ViewController m_viewController;
    private readonly List<GameObject> m_pages = new List<GameObject>();
    private int m_currentPage;

    void Awake()
    {
        s_instance = this;
        m_viewController = GetComponent<ViewController>();
    }

    public static void OpenEntireTutorial()
    {
        UserProperties properties = UserProperties.Instance;
        properties.TutorialWelcomeShown = true;
        properties.TutorialMultipleWordsShown = true;
        properties.TutorialHintsShown = true;
        properties.TutorialHelpButtonShown = true;
        properties.TutorialBrokenBoardShown = true;
        s_instance.Open(s_instance.m_welcomePages, s_instance.m_multipleWordsPages, s_instance.m_hintsPages,
            s_instance.m_helpButtonPages, s_instance.m_boardBrokenPages);
    }

    public static void OpenWelcomeTutorial()
    {
        UserProperties.Instance.TutorialWelcomeShown = true;
        s_instance.Open(s_instance.m_welcomePages);
    }

    public static void OpenMultipleWordsTutorial()
    {
        UserProperties.Instance.TutorialMultipleWordsShown = true;
        s_instance.Open(s_instance.m_multipleWordsPages);
    }

    public static void OpenHintsTutorial()
    {
        UserProperties.Instance.TutorialHintsShown = true;
        s_instance.Open(s_instance.m_hintsPages);
    }

    public static void OpenHelpButtonTutorial()
    {
        UserProperties.Instance.TutorialHelpButtonShown = true;
        s_instance.Open(s_instance.m_helpButtonPages);
    }

    public static void OpenBoardBrokenTutorial()
    {
        UserProperties.Instance.TutorialBrokenBoardShown = true;
        s_instance.Open(s_instance.m_boardBrokenPages);
    }

    /// <summary>
    /// The flags are saved at once, so a part counts as shown even if the player leaves it early.
    /// Opening while the screen is already on top starts the new pages in place.
    /// </summary>
    private void Open(params GameObject[][] parts)
    {
        UserProperties.Instance.Save();

        m_pages.Clear();
        foreach (GameObject[] part in new[] { m_welcomePages, m_multipleWordsPages, m_hintsPages, m_helpButtonPages, m_boardBrokenPages })
        {
            foreach (GameObject page in part)
            {
                page.SetActive(false);
            }
        }
        foreach (GameObject[] part in parts)
        {
            m_pages.AddRange(part);
        }
        ShowPage(0);

        if (!Singleton<NavigationManager>.Instance.IsActiveView(m_viewController))
        {
            Singleton<NavigationManager>.Instance.Push(m_viewController);
        }
    }

    /// <summary>
    /// The next page; after the last one the screen closes.
    /// </summary>
    public void Next()
    {
        if (m_currentPage + 1 < m_pages.Count)
        {
            ShowPage(m_currentPage + 1);
        }
        else
        {
            Singleton<NavigationManager>.Instance.Pop();
        }
    }

    private void ShowPage(int index)
    {
        m_currentPage = index;
        for (int i = 0; i < m_pages.Count; i++)
        {
            m_pages[i].SetActive(i == index);
        }
    }
}
