/*
 * Turns pointer events on a UI element into RoomManager.IsUIDown. Press and drag set it, release
 * clears it. RoomEditorCtrl and RoomLayer only drag while it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Core.Base;

public class RoomEditUIDrag : MonoBehaviour, IPointerUpHandler ,IPointerDownHandler,IDragHandler
{
    public RoomEditUIDrag()
    {
    }

    #region IDragHandler implementation
    public void OnDrag(PointerEventData eventData)
    {
        // Drag also sets the flag, so it stays set while the pointer moves.
        Core.Base.CachedMonoSingleton<RoomManager>.instance.IsUIDown = true;
    }
    #endregion

    #region IPointerDownHandler implementation
    public void OnPointerDown(PointerEventData eventData)
    {
        Core.Base.CachedMonoSingleton<RoomManager>.instance.IsUIDown = true;
    }
    #endregion
    #region IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        Core.Base.CachedMonoSingleton<RoomManager>.instance.IsUIDown = false;
    }
    #endregion
}
