using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャメイン画面のUI (パネル画像と色、取得数のリボン、ガチャボタン).
/// </summary>
public class GachaUIManager : MonoBehaviour
{
	public enum BUTTON_STATE
	{
		FIRST,		// 初回 (1回だけの特別価格)
		NORMAL,		// 通常
		COMPLETE,	// 全部取った
	}

	public enum BUTTON
	{
		ONE_BUTTON,		// 1回
		PRUAL_BUTTON,	// まとめて
	}

	public Image _panel_image;			// メイン画像
	public Image _background_image;		// 背景
	public Image _pattern_image;		// 柄
	public Text _ribbon_text;			// 取得数
	public GachaButton _one_button;
	public GachaButton _prual_button;
	public GameObject _complete;		// コンプリート表示
	public Button _complete_list_button;	// コンプリートリスト

	public void SetPanel(Sprite sprite, string background_color, string pattern_color)
	{
		_panel_image.sprite = sprite;
		_background_image.color = ColorTranslator.FromHtml(background_color);
		_pattern_image.color = ColorTranslator.FromHtml(pattern_color);
	}

	public void SetRibbon(int get_num, int max_num)
	{
		_ribbon_text.text = string.Format("{0}/{1}", get_num, max_num);
	}

	/// <summary>
	/// 状態に合わせてボタンを出す. 初回は1回ボタンだけ、コンプリートはボタンなし.
	/// </summary>
	public void SetGachaButton(BUTTON_STATE state, bool comp_state)
	{
		_one_button.gameObject.SetActive(state != BUTTON_STATE.COMPLETE);
		_prual_button.gameObject.SetActive(state == BUTTON_STATE.NORMAL);
		_complete.SetActive(state == BUTTON_STATE.COMPLETE);
		_complete_list_button.interactable = comp_state;
	}

	/// <summary>
	/// ボタンに回数と価格を設定する. 通常は回数分の合計、初回は1回分と初回価格を出す.
	/// </summary>
	public void SetButtonInfo(BUTTON_STATE state, BUTTON button, Sprite cost_sprite, int cost, int count, int first_cost)
	{
		GachaButton target = button == BUTTON.ONE_BUTTON ? _one_button : _prual_button;
		if (state == BUTTON_STATE.FIRST)
		{
			target.SetGachaButtonInfo("1回", cost_sprite, cost, 1, 1, first_cost);
		}
		else
		{
			int draw_count = Mathf.Max(count, 1);
			target.SetGachaButtonInfo(string.Format("{0}回", draw_count), cost_sprite, cost * draw_count, draw_count, 0, first_cost);
		}
	}

	/// <summary>
	/// 1回ボタンだけにする.
	/// </summary>
	public void SetOneButtonInfo(Sprite cost_sprite, int cost)
	{
		_prual_button.gameObject.SetActive(false);
		_one_button.SetGachaButtonInfo("1回", cost_sprite, cost, 1, 0, 0);
	}
}
