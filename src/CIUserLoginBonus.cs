/*
 * result_code is a plain int here, not API_RESULT_CODE, so InterfaceBase defaults it to zero
 * instead of OK and parses it like any integer.
 */
using LitJson;

public class CIUserLoginBonus : InterfaceBase<CIUserLoginBonus>
{
    public int total_login_day;
    public int present_id;
    public int before_grade_id;
    public int after_grade_id;
    public int grande_bonus_id;
    public int result_code;

    // 以下は最初にログボを呼び出した時に取得する情報
    // ログインボーナスの画面で使うのはこっちの情報だけになる
    // それと日付ボーナスの画面で使う
    // type=1で日付
    // day=ログインボーナスの日付
    // 次に取得できるログインボーナス
    public int type;
    public int day;
    public int value;
    public string name;
}
