/*
 * An asset whose methods each forward to the matching static TutorialController opener, so the
 * tutorials can be opened through a reference to this ScriptableObject instance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Systems/Navigation Helper")]
public class TutorialOpener : ScriptableObject
{
    public void OpenEntireTutorial()
    {
        TutorialController.OpenEntireTutorial();
    }

    public void OpenWelcomeTutorial()
    {
        TutorialController.OpenWelcomeTutorial();
    }

    public void OpenMultipleWordsTutorial()
    {
        TutorialController.OpenMultipleWordsTutorial();
    }

    public void OpenHintsTutorial()
    {
        TutorialController.OpenHintsTutorial();
    }

    public void OpenHelpButtonTutorial()
    {
        TutorialController.OpenHelpButtonTutorial();
    }

    public void OpenBoardBrokenTutorial()
    {
        TutorialController.OpenBoardBrokenTutorial();
    }
}
