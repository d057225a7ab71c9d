using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes enemy models from prefabs and keeps decommissioned ones, by name, for reuse.
/// </summary>
public class GameObjectFactory : MonoBehaviour
{
    private Dictionary<string, Stack<GameObject>> spares = new Dictionary<string, Stack<GameObject>>();

    /// <summary>
    /// Hands back a spare made from a prefab of the same name when there is one, otherwise a new
    /// instance. The instance takes the prefab's name so it can be kept under it later.
    /// </summary>
    public GameObject ProduceModel(GameObject prefab)
    {
        Stack<GameObject> stack;
        if (spares.TryGetValue(prefab.name, out stack) && stack.Count > 0)
        {
            GameObject spare = stack.Pop();
            spare.SetActive(true);
            return spare;
        }

        GameObject model = Instantiate(prefab);
        model.name = prefab.name;
        return model;
    }

    /// <summary>
    /// Deactivates the model and keeps it as a spare outside the enemy, across loads like the pooled enemy.
    /// </summary>
    public void DecommissionModel(GameObject model)
    {
        model.SetActive(false);
        model.transform.parent = null;
        DontDestroyOnLoad(model);

        Stack<GameObject> stack;
        if (!spares.TryGetValue(model.name, out stack))
        {
            stack = new Stack<GameObject>();
            spares[model.name] = stack;
        }
        stack.Push(model);
    }
}
