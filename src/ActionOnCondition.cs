/*
 * Invokes the inspector-assigned UnityEvents when the component is enabled and when it is
 * disabled, skipping either one if it is null.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActionOnCondition : MonoBehaviour
{
    public UnityEvent DoOnEnable;
    public UnityEvent DoOnDisable;

    void OnEnable()
    {
        if (DoOnEnable != null)
        {
            DoOnEnable.Invoke();
        }
    }

    void OnDisable()
    {
        if (DoOnDisable != null)
        {
            DoOnDisable.Invoke();
        }
    }

    void Update()
    {
    }
}
