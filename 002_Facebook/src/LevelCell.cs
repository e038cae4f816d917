using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a level list: the level's number, locked until the player gets there, ticked once
/// solved.
/// </summary>
public class LevelCell : Tacticsoft.TableViewCell
{
    [SerializeField] private Text m_numberText;
    [SerializeField] private Button m_button;
    [SerializeField] private GameObject m_lockedIcon;
    [SerializeField] private GameObject m_solvedIcon;

    private int m_row;
    private Action<int> m_onClick;

    private void Awake()
    {
        m_button.onClick.AddListener(() => m_onClick(m_row));
    }

    public void Init(Level level, int row, Action<int> onClick)
    {
        m_row = row;
        m_onClick = onClick;
        m_numberText.text = (row + 1).ToString();

        // Progress holds the furthest level reached: levels before it are solved, after it locked.
        PlayerProgress progress = UserProperties.Instance.playerProgress;
        int order = level.PackId != progress.currentPack ? level.PackId.CompareTo(progress.currentPack) : level.Id.CompareTo(progress.currentLevelInPack);
        bool locked = !level.IsChallenge() && order > 0;
        bool solved = level.IsChallenge() ? level.HasBeenPreviouslyCompleted : order < 0;

        m_button.interactable = !locked;
        m_lockedIcon.SetActive(locked);
        m_solvedIcon.SetActive(solved);
    }
}
