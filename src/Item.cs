// A numbered entry of an InfiniteScroll list: shows its position, counting from 1.
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    [SerializeField]
    private Text uiText;

    public void UpdateItem(int count)
    {
        uiText.text = (count + 1).ToString();
    }
}
