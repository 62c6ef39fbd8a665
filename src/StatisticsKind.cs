/// <summary>
/// Statistics backends that events can be sent to, with None first.
/// </summary>
public enum StatisticsKind {
	None,
	Splunk,
	Umeng,
	PHP,
	Kakao,
	Firebase
}
