using UnityEngine;

/// <summary>
/// Dissolves the model's skinned meshes after death: a wait, then the shader's dissolve amount
/// runs from 0 to 1 and the meshes are hidden. Reset shows them whole again.
/// </summary>
public class DissolveController : MonoBehaviour
{
    public string dissolveProperty = "_DissolveAmount";
    public float delay = 2f;
    public float duration = 1.5f;

    private SkinnedMeshRenderer[] renderers;
    private bool isDissolving;
    private float timer;

    private void Awake()
    {
        renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Starts once per death; a second call while dissolving does not restart it.
    /// </summary>
    public void StartDissolve()
    {
        if (isDissolving)
            return;
        isDissolving = true;
        timer = 0f;
    }

    public void Reset()
    {
        isDissolving = false;
        timer = 0f;
        SetAmount(0f);
        foreach (SkinnedMeshRenderer r in renderers)
            r.enabled = true;
    }

    private void SetAmount(float amount)
    {
        foreach (SkinnedMeshRenderer r in renderers)
            r.material.SetFloat(dissolveProperty, amount);
    }

    private void Update()
    {
        if (!isDissolving)
            return;

        // Example: delay 2 and duration 1.5 give amount 0.5 at 2.75 s; at 3.5 s the meshes are
        // fully dissolved and hidden.
        timer += Time.deltaTime;
        float amount = Mathf.Clamp01((timer - delay) / duration);
        SetAmount(amount);
        if (amount >= 1f)
        {
            isDissolving = false;
            foreach (SkinnedMeshRenderer r in renderers)
                r.enabled = false;
        }
    }
}
