/*
 * Every frame, draws NowCount and MaxCount as numbers of up to two digits, using digit sprites
 * picked by name from the sprite list, and hides each tens image below 10.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UINumManager : MonoBehaviour {

    public Image Now10Place;
    public Image Now1Place;
    public Image Max10Place;
    public Image Max1Place;
    public int MaxCount = 0;
    public int NowCount = 0;

    public List<Sprite> sprite;

    //表示する番号の初期位置
    private string MyPageNum = "mypage_num_{0}";

	// Update is called once per frame
	void Update () {

        int _NowCount = NowCount;
        int _MaxCount = MaxCount;

        // Clamped copies leave the fields untouched; shown values stay in 0..99, so 142 shows as
        // 99 and -3 as 0.
        if (_NowCount > 99)
        {
            _NowCount = 99;
        }
        if (_NowCount < 0)
        {
            _NowCount = 0;
        }
        if (_MaxCount > 99)
        {
            _MaxCount = 99;
        }
        if (_MaxCount < 0)
        {
            _MaxCount = 0;
        }

        if (_NowCount >=10)
        {
            Now10Place.gameObject.SetActive(true);
            Set(Mathf.FloorToInt(_NowCount / 10) % 10, Now10Place);
        }
        else
        {
            Now10Place.gameObject.SetActive(false);
        }

        Set(_NowCount % 10, Now1Place);

        if (_MaxCount >= 10)
        {
            Max10Place.gameObject.SetActive(true);
            Set(Mathf.FloorToInt(_MaxCount / 10) % 10, Max10Place);
        }
        else
        {
            Max10Place.gameObject.SetActive(false);
        }

        Set(_MaxCount % 10, Max1Place);
	}

    void Set(int num,Image image)
    {
        // Names look like mypage_num_7; List.Find returns null when no sprite has that name,
        // leaving the image without a sprite.
        Sprite s = sprite.Find(x => x.name == string.Format(MyPageNum, num));
        image.sprite = s;
    }
}
