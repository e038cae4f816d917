/*
 * Toggles a preloader object that is hidden on Awake and shown only when an internet connection is
 * reported.
 */
using UnityEngine;

public class ServerSyncIndicator : MonoBehaviour
{
    [SerializeField] GameObject m_preLoader;

    private void Awake()
    {
        Hide();
    }

    public void Show()
    {
        if(ConnectivityHelper.HasInternetConnection){
            m_preLoader.SetActive(true);
        }
    }
    
    public void Hide()
    {
        m_preLoader.SetActive(false);
    }
}
