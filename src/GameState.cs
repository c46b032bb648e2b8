/// <summary>
/// What the round is doing. Waiting comes first: GameManager's state starts at the default value and
/// the managers only run while it is Waiting.
/// </summary>
public enum GameState {
	Waiting,
	QuestConstrution,
	QuestCompletion,
	WaitingToTrade,
	TradeVisit
}
