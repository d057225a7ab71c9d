using Selnetix.UnityEngine;
using UnityEngine;

/// <summary>
/// The menu's top canvas; holds the panels other panels open, such as the more-gold panel.
/// </summary>
public class MasterCanvas : SingletonMonoBehavior<MasterCanvas>
{
    public GameObject moreGoldPanel;
}
