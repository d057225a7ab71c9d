/*
 * Abstract base component that logs a greeting each time an instance is enabled; subclasses may
 * override this.
 */
using UnityEngine;

public abstract class BaseEntity : MonoBehaviour
{
    public virtual void OnEnable ()
    {
        Debug.Log ( "Hello!" );
    }
}
