/*
 * An event carrying a message string set at construction; GetData returns the same instance.
 */
using UnityEngine;

public class MessageEvent : IGameWorldEvent<MessageEvent>
{
    private string message_;

    public MessageEvent(string message)
    {
        this.message_ = message;
    }

    public string Message => message_;

    MessageEvent IGameWorldEvent<MessageEvent>.GetData()
    {
        return this;
    }
}
