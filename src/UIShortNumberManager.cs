/*
 * Shows a counter clamped to 0 through 999 with up to three digit images, taking each sprite from
 * the list by the name pattern game_num_{digit}. Nothing is drawn until the wait timer runs out.
 * After that, each frame that finds the timer ended hides all digits and draws count again, so
 * changes to count appear without a call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIShortNumberManager : MonoBehaviour
{
    private Timer m_WaitTimer;
    public Image place1;
    public Image place10;
    public Image place100;

    public int count;

    public List<Sprite> sprite;


    string MyPageNum = "game_num_{0}";


    public void SetLimit(float limit)
    {
        // m_WaitTimer is created in Start, so this must be called only after Start has run; it
        // replaces Start's 0.1 second limit.
        m_WaitTimer.SetLimit(limit);
    }

    void Start()
    {
        m_WaitTimer = new Timer();
        m_WaitTimer.SetLimit(0.1f);
    }

    void Update()
    {
        if (!m_WaitTimer.IsEnd())
        {
            m_WaitTimer.Update(Time.deltaTime);
            return;
        }

        this.place1.gameObject.SetActive(false);
        this.place10.gameObject.SetActive(false);
        this.place100.gameObject.SetActive(false);

        if (count > 999)
        {
            count = 999;
        }
        if (count < 0)
        {
            count = 0;
        }



        if (count == 0)
        {
            this.place1.gameObject.SetActive(true);
            Set(0, this.place1);
        }
        else if (count < 10 && count != 0)
        {
            this.place1.gameObject.SetActive(true);
            Set(count, this.place1);
        }
        else
        {
            // Example 305: SetPlace10 sees 30 tens and hands off to SetPlace100, which shows 3.
            // SetPlace10(5) then shows 5 in place1, and SetPlace1(0) shows 0 in place10.
            SetPlace10(count);
        }
    }

    /// <summary>
    /// Receives the number with its ones digit removed, e.g. 40 from 47, and writes its tens digit,
    /// 4, into place10; place1 was already filled by the caller.
    /// </summary>
    void SetPlace1(int num)
    {
        this.place1.gameObject.SetActive(true);
        Set(Mathf.FloorToInt((num / 10)), this.place10);
    }
    void SetPlace10(int num)
    {
        int lv_10 = Mathf.FloorToInt((num / 10));
        if (lv_10 >= 10)
        {
            SetPlace100(num);
            return;
        }
        this.place10.gameObject.SetActive(true);
        Set(Mathf.FloorToInt((num % 10)), this.place1);
        SetPlace1(num - Mathf.FloorToInt((num % 10)));
    }
    void SetPlace100(int num)
    {
        this.place100.gameObject.SetActive(true);
        Set(Mathf.FloorToInt((num / 100)), this.place100);
        SetPlace10(Mathf.FloorToInt((num % 100)));
    }

    void Set(int numm, Image image)
    {


        // A digit whose sprite name is not in the list leaves the image with no sprite.
        Sprite spr = sprite.Find(x => x.name == string.Format(MyPageNum, numm));

        image.sprite = spr;

    }
}
