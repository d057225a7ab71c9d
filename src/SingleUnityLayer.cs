using UnityEngine;

/// <summary>
/// One layer picked in the inspector, kept as its index.
/// </summary>
[System.Serializable]
public class SingleUnityLayer
{
    [SerializeField]
    private int m_LayerIndex = 0;

    public int LayerIndex
    {
        get { return m_LayerIndex; }
    }
}
