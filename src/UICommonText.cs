/*
 * Puts a message string into the attached Text component and works out a display height that grows
 * by a fixed step for each extra line. Start looks up the nearest parent UIPopupWindow once,
 * unless one is already set.
 */
using Core.Base;
using UnityEngine.UI;

public class UICommonText : CachedMonoBehaviour {
    const float _ADD_MESSAGE_SIZE_HEIGHT = 30.0f;
    const float _DEFAULT_MESSAGE_SIZE_HEIGHT = 80.0f;

    public float ContentSize { get; private set; }

    private UIPopupWindow popUpWindow;

    public void SetText(string text) {
        var target = GetComponent<Text>();
        target.text = text;

        // Calculate height of Message.
        var lnCnt = 0.0f;
        var lines = target.text.Split('\n');
        // A trailing newline also counts as a line. For example, "a\nb\nc" splits into 3 pieces,
        // so lnCnt is 2 and ContentSize is 80 + 2 × 30 = 140.
        lnCnt = lines.Length - 1;

        ContentSize = _DEFAULT_MESSAGE_SIZE_HEIGHT + lnCnt * _ADD_MESSAGE_SIZE_HEIGHT;
    }

    private void Start() {
        if (popUpWindow == null) {
            popUpWindow = transform.GetComponentInParent<UIPopupWindow>();
        }
    }
}
