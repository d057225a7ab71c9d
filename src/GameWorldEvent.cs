/*
 * Dispatches typed events to listeners and keeps a short trail of recent senders for error logs.
 * Each event type T gets its own static listener list and per-listener depth counter. Send walks
 * the list from the newest listener back and skips a listener that is the sender itself. It stops
 * calling into a listener once that listener is MAX_CYCLIC_COUNT calls deep, logging the sender
 * trail instead.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameWorldEventStack
{
    static int counter = 0;
    public static LinkedList<MonoBehaviour> senderStack = new LinkedList<MonoBehaviour>();

    public static void AddAndCull(MonoBehaviour sender)
    {
        counter++;

        // The first nine calls only append; from the tenth on, each call drops the oldest entry
        // first, so nine senders are kept.
        if (counter >= 10)
        {
            senderStack.RemoveFirst();
        }

        senderStack.AddLast(sender);
    }

    public static string GetDebugStackString()
    {
        string msg = string.Empty;
        var node = senderStack.Last;
        // Lists the newest sender first.
        while (node != null)
        {
            msg += (node.Value) + "\n";
            node = node.Previous;
        }
        return msg;
    }
}

public static class GameWorldEvent<T>
{
    private static Dictionary<IGameWorldEventListener<T>, bool> listenersIsEnabled_ = new Dictionary<IGameWorldEventListener<T>, bool>();
    private static LinkedList<IGameWorldEventListener<T>> listeners_ = new LinkedList<IGameWorldEventListener<T>>();
    private static bool isLocked = false;
    /// <summary>
    /// Counts Handle calls in progress per listener; it rises when sends re-enter the same
    /// listener.
    /// </summary>
    private static Dictionary<IGameWorldEventListener<T>, int> infiniteCounter_ = new Dictionary<IGameWorldEventListener<T>, int>();

    public static void AddListener(IGameWorldEventListener<T> listener)
    {
        GameWorldEvent<T>.listeners_.AddLast(listener);
        // Subscribing twice adds a second entry, called on each Send, and resets the shared
        // counter to 0.
        infiniteCounter_[listener] = 0;
    }
    public static void RemoveListener(IGameWorldEventListener<T> listener)
    {
        GameWorldEvent<T>.listeners_.Remove(listener);
        // The counter is shared by every entry of the listener, so it goes with the last one.
        if (!GameWorldEvent<T>.listeners_.Contains(listener))
            infiniteCounter_.Remove(listener);
    }

    public static void Send(MonoBehaviour sender, IGameWorldEvent<T> evt)
    {
        var listenerNode = GameWorldEvent<T>.listeners_.Last;
        while (listenerNode != null)
        {
            var listener = listenerNode.Value;
            // Taken before Handle, which may unsubscribe this listener and unlink its node.
            var previousNode = listenerNode.Previous;
            if (listener != sender)
            {
                if (infiniteCounter_[listener] >= GameWorldEventConst.MAX_CYCLIC_COUNT)
                {
                    Debug.LogError("GameWorldEvent::Send() -> " + listener + ":" + evt + " Cyclic call Infinite loop detected!");
                    Debug.LogError("Printing stacktrace:");
                    var msg = GameWorldEventStack.GetDebugStackString();
                    Debug.LogError(msg);
                    listenerNode = listenerNode.Previous;
                    continue;
                }

                GameWorldEventStack.AddAndCull(sender);
                infiniteCounter_[listener]++;
                try
                {
                    listener.Handle(evt);
                }
                finally
                {
                    // The counter is gone if the listener unsubscribed inside Handle; finally
                    // keeps the count from staying raised when Handle throws.
                    if (infiniteCounter_.ContainsKey(listener))
                    {
                        infiniteCounter_[listener]--;
                    }
                }
            }

            // A listener that unsubscribed during Handle has left its node unlinked.
            listenerNode = listenerNode.List != null ? listenerNode.Previous : previousNode;
        }
    }
}
