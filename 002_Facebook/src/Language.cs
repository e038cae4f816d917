/// <summary>
/// A supported language, named by its code (the folder of its strings under Resources/lang).
/// </summary>
public class Language
{
    public static readonly Language DANISH = new Language("da");
    public static readonly Language GERMAN = new Language("de");
    public static readonly Language ENGLISH = new Language("en");
    public static readonly Language SPANISH = new Language("es");
    public static readonly Language FINISH = new Language("fi");
    public static readonly Language FRENCH = new Language("fr");
    public static readonly Language NORWEIGAN = new Language("nb");
    public static readonly Language ITALIAN = new Language("it");
    public static readonly Language PORTUGUESE = new Language("pt");
    public static readonly Language POLISH = new Language("pl");
    public static readonly Language DUTCH = new Language("nl");
    public static readonly Language RUSSIAN = new Language("ru");
    public static readonly Language SWEDISH = new Language("sv");
    public static readonly Language TURKISH = new Language("tr");
    public static readonly Language GREEK = new Language("el");

    private readonly string m_value;

    private Language(string value)
    {
        m_value = value;
    }

    public string value
    {
        get { return m_value; }
    }

    public string Chars
    {
        get { return m_value; }
    }

    public bool isLanguage(string lang)
    {
        return string.Equals(m_value, lang, System.StringComparison.OrdinalIgnoreCase);
    }
}
