/*
 * Tracks which interior item is being tried on and clears the try-on visuals. Start finds the
 * scene objects by name and sets fixed position vectors. CheckSet decides from the last id whether
 * a new selection should be shown, and ResetTryOn hides the image and walls and removes every
 * floor child.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInteriorTryonManager : MonoBehaviour
{
    private Image TryOnItem;
    private SpriteRenderer LeftWall;
    private SpriteRenderer RightWall;
    private Transform floor;
    /// <summary>
    /// 0 means nothing is being tried on.
    /// </summary>
    private int LastId;
    public bool TryCheckFlg = true;

    public int NowGenre;
    public int NowMoneyType;
    public Vector2 Position3;
    public Vector2 Position2;
    public Vector2 Position4;
    public Vector2 Position5;
    public Vector2 Position5R;
    public Vector2 PositionRoom5R;
    public Vector2 PositionRoom5;

    /// <summary>
    /// Returns whether the caller should show the item. The same id with a different money type
    /// only updates the type and returns false with no reset. With no previous item, or a new id,
    /// it resets and records the item (true). The same id again resets and clears the state
    /// (false), toggling it off. Nothing changes while TryCheckFlg is false.
    /// </summary>
    public bool CheckSet(int id, int genre, int money_type)
    {
        if (!TryCheckFlg) return false;
        bool isSet;
        if (LastId == id && NowMoneyType != money_type)
        {
            NowMoneyType = money_type;
            isSet = false;
        }
        else if (LastId == 0)
        {
            ResetTryOn();
            LastId = id;
            NowGenre = genre;
            NowMoneyType = money_type;
            isSet = true;
        }
        else if (LastId == id)
        {
            ResetTryOn();
            LastId = 0;
            NowGenre = 0;
            NowMoneyType = 0;
            isSet = false;
        }
        else
        {
            ResetTryOn();
            LastId = id;
            NowGenre = genre;
            NowMoneyType = money_type;
            isSet = true;
        }
        return isSet;
    }

    public void ResetTryOn()
    {
        TryOnItem.enabled = false;
        LeftWall.enabled = false;
        RightWall.enabled = false;

        // The count is read first and child 0 is destroyed each pass: DestroyImmediate removes it
        // at once, so the next child moves to index 0.
        int cnt = floor.childCount;
        for (var i = 0; i < cnt; i++)
        {
            DestroyImmediate(floor.GetChild(0).gameObject);
        }
    }

    void Start()
    {
        // GameObject.Find needs active objects named TryOnItem, Wall (with children L and R) and
        // FloorItem; ResetTryOn uses all of them.
        TryOnItem = GameObject.Find("TryOnItem").GetComponent<Image>();
        var wall = GameObject.Find("Wall");
        LeftWall = wall.transform.FindChild("L").GetComponent<SpriteRenderer>();
        RightWall = wall.transform.FindChild("R").GetComponent<SpriteRenderer>();
        floor = GameObject.Find("FloorItem").transform;
        TryCheckFlg = true;

        Position3 = new Vector2(49.0f, 78.0f);
        Position2 = new Vector2(39.0f, 57.0f);
        Position4 = new Vector2(1.5f, -1.0f);
        Position5 = new Vector2(70.0f, 200f);
        Position5R = new Vector2(40.0f, 200f);
        PositionRoom5 = new Vector2(2.0f, -1.5f);
        PositionRoom5R = new Vector2(2.0f, -1.5f);
    }
}
