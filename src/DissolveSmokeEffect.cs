using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a smoke object on the dissolving body for a while after death.
/// </summary>
public class DissolveSmokeEffect : MonoBehaviour
{
    public GameObject smoke;
    public float duration = 3.5f;

    [Header("Set by controller when model is reloaded")]
    public LODGroup lodgroup;
    public SkinnedMeshRenderer skinmesh;

    private void OnEnable()
    {
        // Drops smoke left over from an earlier use of this pooled model.
        StopAllCoroutines();
        smoke.SetActive(false);
    }

    /// <summary>
    /// The smoke follows skinmesh, the renderer of LOD 0, so that LOD is held while smoking. The
    /// controller's Reset hands the choice back to the LODGroup.
    /// </summary>
    public void StartSmoking()
    {
        if (lodgroup != null)
            lodgroup.ForceLOD(0);
        StopAllCoroutines();
        StartCoroutine(Smoke());
    }

    IEnumerator Smoke()
    {
        smoke.SetActive(true);
        float timer = 0f;
        while (timer < duration)
        {
            smoke.transform.position = skinmesh.transform.position;
            timer += Time.deltaTime;
            yield return null;
        }
        smoke.SetActive(false);
    }
}
