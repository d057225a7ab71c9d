// Stand-in for the Unity Logs Viewer's Reporter: an on-screen log window that is only shown or hidden (the logs stay in EngineHost.Logs).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public bool show;

    public void Show() => show = true;
}
