/*
 * Opens the Reporter on this same object when the scene starts.
 */
using UnityEngine;

public class ShowReporter : MonoBehaviour 
{
    Reporter rpt;

	void Start ()
    {
        rpt = GetComponent<Reporter>();
        rpt.Show();
    }
}
