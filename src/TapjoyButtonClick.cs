/*
 * Makes the attached Button show the chosen Tapjoy placement's content when clicked, and each
 * frame lets the button be clicked only while that content is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapjoyButtonClick : MonoBehaviour {

    public TapjoyManager.PLACEMENT whichPlacement;

    Button btn;

    public Text debugText;

    public void OnClick()
    {
        TapjoyManager.Instance.ShowPlacementContent(whichPlacement);

        Debug.Log("OnClick() -> " + whichPlacement.ToString());
    }

    // Use this for initialization
    void Awake () {
        // Expects a Button on the same GameObject.
        btn = GetComponent<Button>();

        btn.onClick.AddListener(() => 
        {
            OnClick();
        });
    }
	
	// Update is called once per frame
	void Update () {
        btn.interactable = TapjoyManager.Instance.IsPlacementContentReady(whichPlacement);
    }
}
