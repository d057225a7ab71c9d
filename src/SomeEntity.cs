/*
 * Receives explosion and message events from the static GameWorldEvent channels and logs their
 * contents. Each event type has its own explicit Handle implementation. The object is subscribed
 * to both channels only while it is enabled, because OnEnable and OnDisable add and remove it as a
 * pair.
 */
using UnityEngine;

public class SomeEntity : MonoBehaviour, IGameWorldEventListener<ExplosionEvent>, IGameWorldEventListener<MessageEvent>
{
    /// <summary>
    /// Explicit implementation, so this handler is reachable only through the interface, as the
    /// event channel calls it.
    /// </summary>
    void IGameWorldEventListener<ExplosionEvent>.Handle ( IGameWorldEvent<ExplosionEvent> evt )
    {
        Debug.Log ( "Explosion Handler on SomeEntity" );

        ExplosionEvent data = evt.GetData ();

        Debug.Log ( "Explosion @ pos : " + data.Position );
    }

    void IGameWorldEventListener<MessageEvent>.Handle ( IGameWorldEvent<MessageEvent> evt )
    {
        Debug.Log ( "Message Handler on SomeEntity" );

        Debug.Log ( evt.GetData ().Message );
    }

    void OnEnable ()
    {
        // Register listeners usually on Enable or Awake        
        GameWorldEvent<ExplosionEvent>.AddListener ( this );
        GameWorldEvent<MessageEvent>.AddListener ( this );
    }

    void OnDisable ()
    {
        // Unregister as on Disable or OnDestroy        
        GameWorldEvent<ExplosionEvent>.RemoveListener ( this );
        GameWorldEvent<MessageEvent>.RemoveListener ( this );
    }
}
