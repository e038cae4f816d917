/// <summary>
/// Language codes; the underlying values follow declaration order, starting with da at 0.
/// </summary>
public enum LanguageType
{
da,
de,
en, 
es,
fi,
fr,
nb,
it,
pt,
pl,
nl,
ru,
sv,
tr,
el
}
