public enum Language {
	None = 0,
	All = 1, // To specify that text asset may be included into any language pack
	English,
	Russian,
	Chinese,
	Latvian,
	Spanish,
	Japanese,
	Korean,
	Dutch,
	French,
	German,
}
