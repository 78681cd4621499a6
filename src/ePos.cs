// MyPageFeverのキャラクター移動位置 (_character_move_pos の添字).
public enum ePos
{
	START,	// 最も右寄り (画面外から入る位置)
	END,	// 最も左寄り (止まる位置)
}
