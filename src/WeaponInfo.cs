/*
 * Holds a weapon's display sprite and has no behaviour.
 */
using UnityEngine;

public class WeaponInfo : MonoBehaviour 
{
	public Sprite displayPic;
}
