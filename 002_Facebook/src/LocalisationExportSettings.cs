/*
 * An asset created from the editor menu that lists language names and named export groups. Each
 * group pairs a name with a list of strings to export.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Localisation Export Settings")]
public class LocalisationExportSettings : ScriptableObject
{
    /// <summary>
    /// Language types are strings
    /// </summary>
    [SerializeField]
    public string[] m_languages;
    [System.Serializable]
    public class ExportSetting
    {
        [SerializeField]
        public string m_exportName;
        [SerializeField]
        public string[] m_toExport;
    }
    [SerializeField]
    public ExportSetting[] m_exportSettings;
}
