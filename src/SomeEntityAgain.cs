/*
 * Replaces BaseEntity's greeting; base OnEnable isn't called, so only this message is logged.
 */
using UnityEngine;

public class SomeEntityAgain : BaseEntity
{
    public override void OnEnable ()
    {
        Debug.Log ( "Hello SomeEntityAgain" );
    }
}
