/// <summary>
/// Game languages, stored as numbers from 0; English is 0, the default.
/// </summary>
public enum LocaleConfigId
{
	English,
	Japanese,
	ChineseTraditional,
	ChineseSimplified,
	Spanish,
	Indonesian
}
