/*
 * Holds the inspector-assigned Image of one daily reward slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClaimDailyRewardReferences : MonoBehaviour {

    public Image imageSlot;
}
