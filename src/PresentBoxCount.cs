/*
 * Shows the unread present count on a badge that stays hidden until the server answers. Counts of
 * 100 or more show an ellipsis instead of digits, and zero hides the badge. The isActive flag
 * drops an answer that arrives after the object is destroyed.
 */
using UnityEngine;

public class PresentBoxCount : MonoBehaviour {

    public GameObject precentCount;
    public UnityEngine.UI.Text text;
    bool isActive = false;

	// Use this for initialization
	void Start () {
        // The badge is hidden before the request so no stale number shows while it waits.
        precentCount.SetActive(false);
        isActive = true;
        DataCommon.GetPresentCount(false, result =>
        {
            if(!isActive)
            {
                return;
            }
            int count = result;
            // Example: 150 presents shows "…" with the badge visible, 42 shows "42", and 0 hides
            // the badge.
            if(count >= 100)
            {
                count = 99;
                text.text = "…";
            }
            else
            {
                text.text = count.ToString();
            }
            if(count <= 0)
            {
                precentCount.SetActive(false);
            }
            else
            {
                precentCount.SetActive(true);
            }
        });
	}

    void OnDestroy()
    {
        // Cleared here so the pending GetPresentCount callback does not touch destroyed UI.
        isActive = false;
    }
}
