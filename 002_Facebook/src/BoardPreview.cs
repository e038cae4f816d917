using Fenlera;
using UnityEngine;

/// <summary>
/// The camera that draws board previews into a texture: large while a screen shows one big
/// preview, small otherwise.
/// </summary>
public class BoardPreview : Singleton<BoardPreview>
{
    [SerializeField]
    private Camera m_previewCamera;

    [SerializeField]
    private int m_smallTextureSize = 256;

    [SerializeField]
    private int m_largeTextureSize = 1024;

    public Camera PreviewCamera
    {
        get { return m_previewCamera; }
    }

    /// <summary>
    /// Gives the camera a new texture of the size asked for; whoever shows the old one keeps it.
    /// </summary>
    public void SetSize(bool large)
    {
        int size = large ? m_largeTextureSize : m_smallTextureSize;
        m_previewCamera.targetTexture = new RenderTexture(size, size, 24);
    }
}
