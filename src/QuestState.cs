/// <summary>
/// The five states a quest can be in; NotStarted is the default value 0.
/// </summary>
public enum QuestState {
	NotStarted,
	Travelling,
	Working,
	Completed,
	Failed
}
