/*
 * Bars and indicators are instantiated from prefabs and parented to this manager, so destroying
 * the manager's object destroys them as well. Callers keep the returned component and hand it back
 * to the matching Remove method.
 */
using UnityEngine;
using Selnetix.UnityEngine;

/// <summary>
/// Makes and removes the enemies' hover health bars and offscreen indicators, kept as children of
/// this object.
/// </summary>
public class HealthBarManager : SingletonMonoBehavior<HealthBarManager>
{
    public HoverBar healthBarPrefab;
    public OffscreenIndicator offscreenIndicatorPrefab;

    public HoverBar MakeHealthBarZombie(Transform target, Vector3 offset)
    {
        HoverBar bar = Make(healthBarPrefab.gameObject).GetComponent<HoverBar>();
        bar.target = target;
        bar.offset = offset;
        return bar;
    }

    public OffscreenIndicator MakeOffscreenIndicator(Transform target)
    {
        OffscreenIndicator indicator = Make(offscreenIndicatorPrefab.gameObject).GetComponent<OffscreenIndicator>();
        indicator.target = target;
        // Indicators start visible; callers that want one hidden must clear this flag.
        indicator.visible = true;
        return indicator;
    }

    public void RemoveHealthBar(HoverBar bar)
    {
        // Unity's null check also skips an object that is already destroyed, so a second removal
        // does nothing.
        if (bar)
        {
            Destroy(bar.gameObject);
        }
    }

    public void RemoveOffscreenIndicator(OffscreenIndicator indicator)
    {
        if (indicator)
        {
            Destroy(indicator.gameObject);
        }
    }

    GameObject Make(GameObject prefab)
    {
        GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        // Setting transform.parent keeps the world position, so the object stays at the origin
        // until its own code moves it.
        go.transform.parent = transform;
        return go;
    }
}
