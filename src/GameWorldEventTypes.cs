/*
 * Declares a generic game-world event and a listener contract for it, plus a constant and a
 * notification ID enum.
 */
using UnityEngine;

public static class GameWorldEventConst
{
	public const int MAX_CYCLIC_COUNT = 10;
}

public interface IGameWorldEvent<T>
{
	T GetData();
}

public interface IGameWorldEventListener<T>
{
	void Handle(IGameWorldEvent<T> evt);
}

public static class NotificationEnum
{
    public enum ID
    {
        DAILY_REWARD_READY = 1,
    }
}
