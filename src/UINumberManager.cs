/*
 * Every frame, draws count as up to six digit images named game_num_N from the sprite list. Update
 * hides all places and clamps count, then SetPlace10 climbs through the SetPlace methods to the
 * place of the leading digit. Each method sets its digit and recurses down to the next lower
 * place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINumberManager : MonoBehaviour {

    public Image place1;
    public Image place10;
    public Image place100;
    public Image place1k;
    public Image place10k;
    public Image place100k;
    public double count = 0;

    public List<Sprite> sprite;

    //表示する番号の初期位置
    private string MyPageNum = "game_num_{0}";

    // Update is called once per frame
    void Update()
    {
        place1.gameObject.SetActive(false);
        place10.gameObject.SetActive(false);
        place100.gameObject.SetActive(false);
        place1k.gameObject.SetActive(false);
        place10k.gameObject.SetActive(false);
        place100k.gameObject.SetActive(false);
        // The clamp is written back to the public count field, so the stored value itself ends up
        // in 0..999999.
        if (count > 999999)
        {
            count = 999999;
        }
        if (count < 0)
        {
            count = 0;
        }

        SetPlace10(count);
    }

    /// <summary>
    /// Puts the tens digit into place10 while activating place1, whose ones digit SetPlace10 has
    /// already set.
    /// </summary>
    void SetPlace1(double num)
    {
        place1.gameObject.SetActive(true);
        Set(Math.Floor(num / 10), place10);
    }

    /// <summary>
    /// Example 345: 34 is at least 10, so SetPlace100 sets 3 in place100 and passes 45 back here.
    /// That puts 5 in place1 and hands 40 to SetPlace1, which puts 4 in place10. For 5, place10
    /// shows game_num_0.
    /// </summary>
    void SetPlace10(double num)
    {
        double a = Math.Floor(num / 10);
        if (a >= 10)
        {
            SetPlace100(num);
        }
        else
        {
            place10.gameObject.SetActive(true);
            Set(Math.Floor(num % 10), place1);
            SetPlace1(num - Math.Floor(num % 10));
        }
    }

    void SetPlace100(double num)
    {
        double a = Math.Floor(num / 100);
        if (a >= 10)
        {
            SetPlace1k(num);
        }
        else
        {
            place100.gameObject.SetActive(true);
            Set(Math.Floor(num / 100), place100);
            SetPlace10(Math.Floor(num % 100));
        }
    }

    void SetPlace1k(double num)
    {
        double a = Math.Floor(num / 1000);
        if (a >= 10)
        {
            SetPlace10k(num);
        }
        else
        {
            place1k.gameObject.SetActive(true);
            Set(Math.Floor(num / 1000), place1k);
            SetPlace100(Math.Floor(num % 1000));
        }
    }

    void SetPlace10k(double num)
    {
        double a = Math.Floor(num / 10000);
        if (a >= 10)
        {
            SetPlace100k(num);
        }
        else
        {
            place10k.gameObject.SetActive(true);
            Set(Math.Floor(num / 10000), place10k);
            SetPlace1k(Math.Floor(num % 10000));
        }
    }

    void SetPlace100k(double num)
    {
        place100k.gameObject.SetActive(true);
        // Reads the field count rather than num; it is only reached with the whole count, so both
        // are the same.
        Set(Math.Floor(count / 100000), place100k);
        SetPlace10k(Math.Floor(count % 100000));
    }


    void Set(double numm, Image image)
    {
        // A whole double formats without decimals, so 4.0 looks up game_num_4.
        Sprite s = sprite.Find(x => x.name == string.Format(MyPageNum, numm));
        image.sprite = s;
    }
}
