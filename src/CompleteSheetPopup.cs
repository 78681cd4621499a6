/*
 * Popup content holding a title, a detail and a caveat text, whose height depends on the caveat.
 * SetText fills all three texts, and ContentHeight then reports 380 when a caveat is present and
 * 230 when it is empty. SetText must therefore run before the height is read.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteSheetPopup : PopupContentBase
{
    //---------------------------------------------------------------------------
    // 定数宣言
    //---------------------------------------------------------------------------
    //ポップアップの高さの最大
    private const float m_max_height = 380;
    //ポップアップのデフォルトの高さ
    private const float m_default_height = 230;

    //---------------------------------------------------------------------------
    // 外部参照するもの
    //---------------------------------------------------------------------------
    //テキスト
    public Text[] _text;
    //テキストの種類
    enum TEXT
    {
        TITLE,
        DETAIL,
        CAVEAT,
        NUM
    }

    //---------------------------------------------------------------------------
    // 関数
    //---------------------------------------------------------------------------
    public override float ContentHeight
    {
        get
        {
            float height = 0;
            // _text must hold the title, detail and caveat texts in that order, since the TEXT
            // values index it.
            if (_text[(int)TEXT.CAVEAT].text == string.Empty)
            {
                height = m_default_height;
            }
            else
            {
                height = m_max_height;
            }
            return height;
        }
    }

    //ポップアップのテキストをセットする
    public void SetText(string title,string detail,string caveat)
    {
        _text[(int)TEXT.TITLE].text = title;
        _text[(int)TEXT.DETAIL].text = detail;
        _text[(int)TEXT.CAVEAT].text = caveat;
    }
}
