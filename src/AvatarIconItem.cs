// An entry of a looping InfiniteScroll that shows the avatar icon of its position, wrapping round the icon list.
using UnityEngine;
using UnityEngine.UI;

public class AvatarIconItem : MonoBehaviour
{
    [SerializeField]
    private Image uiIcon;
    [SerializeField]
    private Sprite[] icons = new Sprite[0];

    public void UpdateItem(int count)
    {
        if (icons.Length == 0)
        {
            return;
        }
        int index = count % icons.Length;
        if (index < 0)
        {
            index += icons.Length;
        }
        uiIcon.sprite = icons[index];
    }
}
