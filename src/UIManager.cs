/*
 * Holds the UI prefab references that are assigned in the Unity Inspector. They are grouped into
 * popup building blocks and scroll-content building blocks, for code that builds these interfaces
 * to reach through the manager.
 */
using Core.Base;
using LitJson;
using UnityEngine;

public class UIManager : CachedMonoSingleton<UIManager> {
    /// <summary>
    /// Unity shows and saves a nested plain class's fields in the Inspector only when the class is
    /// marked Serializable.
    /// </summary>
    [System.Serializable]
    public class PrefabList {
        public GameObject UIMask;
        public UIPopupWindow PopupWindow;
        public UICommonButton UITextButton;
        public UICommonText CommonText;
    }

    [System.Serializable]
    public class ContentPrefab {
        public ScrollText ContentScrollText;
        public ScrollObject ScroolContent;
        public GameObject UIText;
        public GameObject UIImage;
        public UICommonButton UIButton;
        public GameObject UIBoxText;
    }

    [SerializeField]
    public PrefabList prefab;
    [SerializeField]
    public ContentPrefab contentPrefab;

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }

    /// <summary>
    /// Start, Update and OnGUI have no body, so the manager only holds references.
    /// </summary>
    private void OnGUI() {
    }
}
