using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A small picture of a board: its letters row by row from the top, a blank where a cell holds no
/// tile ("_" or "?"). It sits on the texture it is given and fades as a whole through alpha.
/// </summary>
public class LevelPreview : MonoBehaviour
{
    private const float FadeInDuration = 0.3f;

    [SerializeField]
    private Text m_letters;

    private Texture m_texture;

    public float alpha
    {
        get { return m_letters.color.a; }
        set
        {
            Color color = m_letters.color;
            color.a = value;
            m_letters.color = color;
        }
    }

    /// <summary>
    /// A board known only by its letters is square.
    /// </summary>
    public void InitializeLevelPreview(string board)
    {
        Draw(board, (int)Mathf.Sqrt(board.Length));
    }

    /// <summary>
    /// No level clears the preview; fadeIn shows the new board from transparent.
    /// </summary>
    public void InitializeLevelPreview(Level level, bool fadeIn)
    {
        if (level == null)
        {
            ClearMesh();
            return;
        }

        Draw(level.BoardString, level.Width);

        if (fadeIn)
        {
            StartCoroutine(FadeIn());
        }
    }

    public void ClearMesh()
    {
        m_letters.text = string.Empty;
    }

    public void SetTexture(Texture texture)
    {
        m_texture = texture;
    }

    private void Draw(string board, int width)
    {
        var rows = new StringBuilder();
        for (int i = 0; i < board.Length; i++)
        {
            if (i > 0 && i % width == 0)
            {
                rows.Append('\n');
            }
            char letter = board[i];
            rows.Append(letter == '_' || letter == '?' ? ' ' : letter);
        }
        m_letters.text = rows.ToString();
    }

    private IEnumerator FadeIn()
    {
        for (float time = 0f; time < FadeInDuration; time += Time.deltaTime)
        {
            alpha = time / FadeInDuration;
            yield return null;
        }
        alpha = 1f;
    }
}
