/// <summary>
/// 初期アバタの呼び出し用インタフェース
/// 被服や家具を持っていなかった場合に
/// 初期被服を呼び出すためのインタフェース
/// </summary>
public class CIUserInitialAvatar : InterfaceBase<CIUserInitialAvatar>
{
    /// <summary>
    /// 被服か家具かを判定する
    /// </summary>
    public int category;

    /// <summary>
    /// 持ってない時の呼び出しなので100以上で呼び出す
    /// categoryに1を指定した時に使う
    /// </summary>
    public int type;

    /// <summary>
    /// 持ってない時の呼び出しなので1を指定して呼び出す
    /// category = 2 type = 100以上を指定した時に使う
    /// </summary>
    public int id;

    /// <summary>
    /// スプレッドシートを見る感じ値はないんだろうけど・・・
    /// </summary>
    public int value;

    /// <summary>
    /// category = 1 type = 200以上を指定した時に使う
    /// </summary>
    public int ClothingType;

}
