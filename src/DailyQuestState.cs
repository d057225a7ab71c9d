/// <summary>
/// Lists the states a daily quest can be in; UNDEFINED is the default value.
/// </summary>
public enum DailyQuestState
{
	UNDEFINED,
	PROGRESS,
	REWARDS_AVAILABLE,
	COMPLETED
}
