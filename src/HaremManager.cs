/*
 * Runs the harem touch mode inside the scenario. StartHarlem saves the auto and skip state, turns
 * off the conversation colliders, and resets the stamps and tap history; after that, Update turns
 * each new press into a hit test on HaremCollider objects. Each tap picks a reaction value that
 * indexes voiceParams, the stamp arrays and the character ranges, then plays a voice through the
 * jingle channel and shows a stamp, a character and a particle. Five taps within three seconds
 * force the value to 0 or 1. EndHarlemMode clears both lists and restores the scenario's play
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Sound;
using Core.Base;

public class HaremManager : MonoSingleton<HaremManager>
{
		/// <summary>
		/// Size of the ring buffer of tap times; five taps must be recorded before the rapid-tap
		/// check can fire.
		/// </summary>
		const int buttonPushTimeHistoryMax = 5;
		/// <summary>
		/// Window in seconds: five taps inside it count as rapid tapping.
		/// </summary>
		const float buttonPushTimeHistoryTime = 3f;
		public GameObject PrefabHeartPink;
		public GameObject PrefabStarOrange;
		public GameObject PrefabHeartCyan;
		private float Tension = 50;
		private bool isTouch = false;
		/// <summary>
		/// Ring buffer of tap times where -1 marks an empty slot, which the rapid-tap check treats
		/// as not yet filled.
		/// </summary>
		private float[] buttonPushTime = new float[buttonPushTimeHistoryMax];
		private Camera UICamera;
		/// <summary>
		/// Flags for which of the ten stamps are shown; reaction values must stay below 10 to index
		/// it.
		/// </summary>
		private bool[] haremStamp = new bool[10];
		private bool isSkip;
		private bool isAuto;
		private bool isAudioPlay = false;
		public GameObject[] harem_stamp;
		public GameObject harem_stamp_base;

		// ボイス管理クラスリスト
		public List<HaremVoicePram> voiceParams = new List<HaremVoicePram> ();
		//キャラクター管理クラスリスト
		public List<HaremCharaPram> charaParams = new List<HaremCharaPram> ();

		public class HaremVoicePram
		{
				public string ResName;
				public int min;
				public int max;
		}

		public class HaremCharaPram
		{
				public GameObject CharaObj;
				public int min;
				public int max;
		}

		private void Start ()
		{
				UICamera = GameObject.FindGameObjectWithTag ("UICamera").GetComponent<Camera> ();
		}

		public void StartHarlem ()
		{
				//オート・スキップ状態を保持しオートモードに
				isAuto = ScenarioManager.instance.IsTempAuto;
				isSkip = ScenarioManager.instance.IsSkip;
				ScenarioManager.instance.SetHarlemAuto ();

				ScenarioManager.instance.isHarlemMode = true;
				//会話ボタンを非アクティブに
				ScenarioManager.instance.SetColliderActive (false);


				//1枚目の壁紙を描写するためにquestid5だったとみなしたほうが簡単
				instance.SetChara (5);
				harem_stamp_base.SetActive (true);
				for (int i = 0; i < harem_stamp.Length; i++) {
						harem_stamp [i].SetActive (false);
				}
				// Marks every tap slot empty so taps from an earlier session cannot count toward
				// rapid tapping.
				for (int i = 0; i < buttonPushTime.Length; i++) {
						buttonPushTime [i] = -1f;
				}
				// Passing -1 hides every stamp and clears all of their shown flags.
				SetStamp (-1);
		}

		void Update ()
		{
				// Taps are ignored entirely outside harem mode.
				if (!ScenarioManager.instance.isHarlemMode) {
						return;
				}
				// isTouch lets only the first frame of a press fire a tap; it is cleared once the
				// button is released.
				if (Input.GetMouseButtonDown (0) && !isTouch) {
						isTouch = true;

						//タッチした位置の当たり判定を取る
						OnDragging ();
				}
				if (!Input.GetMouseButton (0) && isTouch) {
						isTouch = false;
				}

				//audio
				//ジングルが再生されていない場合のみ
				if (SoundManager.instance.jingleIsPlay () || isAudioPlay) {
				} else {
						// While no voice is playing or loading, every stamp animation is stopped,
						// so a stamp animates only as long as its voice.
						for (int i = 0; i < this.haremStamp.Length; i++) {
								harem_stamp [i].GetComponent<haremStampCtrl> ().setPlay (false);
						}
				}
		}

		//タッチしたときの処理
		private void OnDragging ()
		{
				//当たり判定の取得
				Collider2D hitCollider = GetCurrentHitCollider ();
				if (hitCollider != null) {
						var hitObject = hitCollider.gameObject;
						var haremColl = hitObject.GetComponent<HaremCollider> ();
						if (haremColl != null) {
								haremColl.OnTap ();
								OnTap (haremColl);
						}
				}
		}



		//タッチポイントの座標をタップした位置とし判定を取る
		private Collider2D GetCurrentHitCollider ()
		{
				// Returns null unless a 2D collider lies under the pointer; otherwise it returns
				// the collider first hit by a downward ray from that point.
				Vector2 touchPos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				Collider2D col = Physics2D.OverlapPoint (touchPos);
				if (col != null) {
						//touchPosから 一方向にRay　戻り値にColliderが帰ってくる
						RaycastHit2D hit2d = Physics2D.Raycast (touchPos, -Vector2.up);

						return hit2d.collider;
				}
				return null;
		}

		float posX_back = 0;
		float posY_back = 0;
		int buttonPushTimeCullentCnt = 0;

		//タップ時の処理
		private void OnTap (HaremCollider hc)
		{
				//触った場所が3以上離れていた場合は連打判定をキャンセルする
				int value;
				// Integer Random.Range excludes max, so min 2 and max 5 yield 2, 3 or 4; equal
				// bounds use min directly.
				if (hc.min == hc.max) {
						value = hc.min;
				} else {
						value = Random.Range (hc.min, hc.max);
				}

				// Positions are scaled by 10 and compared squared, so the history resets when this
				// tap is at least about 0.71 world units (sqrt(50)/10) from the previous one, or
				// whenever min is 8 or more.
				if (hc.min >= 8 || ((hc.posX * 10f - posX_back) * (hc.posX * 10f - posX_back) + (hc.posY * 10f - posY_back) * (hc.posY * 10f - posY_back)) >= 50f) {
						for (int i = 0; i < buttonPushTimeHistoryMax; i++) {
								buttonPushTime [i] = -1f;
						}
				}
				posX_back = hc.posX * 10f;
				posY_back = hc.posY * 10f;


				//判別のためタッチ時の時間代入
				buttonPushTime [buttonPushTimeCullentCnt] = Time.time;
				// The slot after the current one holds the oldest of the last five taps; if it is
				// filled and under three seconds older, as with taps at 0.0, 0.5, 1.0, 1.6 and 2.2
				// (2.2 < 3), the tap counts as rapid; the check is skipped while a jingle plays.
				if ((0 < buttonPushTime [(buttonPushTimeCullentCnt + 1) % buttonPushTimeHistoryMax]) && !SoundManager.instance.jingleIsPlay ()) {
						if (buttonPushTime [buttonPushTimeCullentCnt] - buttonPushTime [(buttonPushTimeCullentCnt + 1) % buttonPushTimeHistoryMax] < buttonPushTimeHistoryTime) {
								//連打できるのはキャラ押し台詞のみ
								value = Random.Range (0, 2);
								//連打履歴をリセット
								for (int i = 0; i < buttonPushTimeHistoryMax; i++) {
										buttonPushTime [i] = -1f;
								}
						}
				}

				//次の要素に追加するため1加算
				//最大値を超えていたら0に戻す
				buttonPushTimeCullentCnt++;
				// Wraps the index from 4 back to 0 so the buffer keeps only the five latest taps.
				buttonPushTimeCullentCnt = buttonPushTimeCullentCnt % buttonPushTimeHistoryMax;


				//1.キャラの見た目変更
				//2.キャラの声再生
				//3.スタンプ作成

				//ジングルが再生されていない場合のみ
				if (SoundManager.instance.jingleIsPlay () || isAudioPlay) {
				} else {
						// Set before the asynchronous voice load and cleared in its callback, so
						// taps arriving before the voice starts trigger no reaction; value must be
						// a valid index into voiceParams, haremStamp and harem_stamp.
						isAudioPlay = true;
						CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo (voiceParams [value].ResName, (SeInfo info) => { 
								SoundManager.instance.jinglePlay (info, 1f, 0.05f) ; 
								isAudioPlay = false;
						});

						SetStamp (value);
						SetChara (value);
						// Particle level: values below 2 or of 10 and above give 0 (cyan heart), 2
						// to 7 give 1 (orange star), and 8 or 9 give 2 (pink heart).
						SetParticle (value >= 2 ? (value >= 8 ? (value >= 10 ? 0 : 2) : 1) : 0);
				}
		}

		void SetStamp (int value)
		{
				if (value == -1) {
						for (int i = 0; i < this.haremStamp.Length; i++) {
								harem_stamp [i].SetActive (false);
								haremStamp [i] = false;
						}
				} else {
						//まだスタンプが貼られていない場合
						if (!haremStamp [value]) {
								// A stamp is activated only the first time; repeated taps on the
								// same stamp just restart its animation below.
								harem_stamp [value].SetActive (true);
						}
						haremStamp [value] = true;

						//アニメーションをリセット
						for (int i = 0; i < this.haremStamp.Length; i++) {
								// Stops every animation first so that only the tapped stamp plays.
								harem_stamp [i].GetComponent<haremStampCtrl> ().setPlay (false);
						}
						harem_stamp [value].GetComponent<haremStampCtrl> ().setPlay (true);
				}
		}

		public void SetChara (int value)
		{
				charaParams.ForEach (a => a.CharaObj.SetActive (false));
				// A character matches when min <= value < max, and one match is chosen at random;
				// with no match every character stays hidden. For example, ranges 0-5 and 5-10
				// with value 5 select only the second.
				var matchCHara = charaParams.FindAll (a => a.min <= value && a.max > value);
				//条件を見たしたキャラがいる場合
				if (matchCHara.Count > 0) {
						int matchCharaRand = Random.Range (0, matchCHara.Count);
						matchCHara [matchCharaRand].CharaObj.SetActive (true);
				}
		}

		public void SetParticle (int lebel)
		{
				
				GameObject particle;
				switch (lebel) {
				case 0:
						particle = Instantiate (PrefabHeartCyan) as GameObject;
						break;
				case 1:
						particle = Instantiate (PrefabStarOrange) as GameObject;
						break;
				default:
						particle = Instantiate (PrefabHeartPink) as GameObject;
						break;
				}



				// The particle is parented to this manager and placed at the pointer as seen by
				// the UI camera, with z fixed at 10 and unit scale.
				particle.transform.SetParent (this.transform);
				Vector3 local = UICamera.ScreenToWorldPoint (Input.mousePosition);
				local.z = 10f;
				particle.transform.localPosition = local; //値を再代入
				particle.transform.localScale = Vector3.one;
		}

		public void EndHarlemMode ()
		{
				// Voice data and character objects are discarded, so the next session must fill
				// both lists again.
				voiceParams.Clear ();
				var activeChara = charaParams.Find (a => (a.CharaObj.activeInHierarchy == true));
				activeChara = null;
				charaParams.ForEach (a => {
						if (a != activeChara) {
								Destroy (a.CharaObj);
						}
				});
				charaParams.Clear ();
				//オート・スキップまたは通常ONに
				if (isAuto) {
						// Restores the mode saved by StartHarlem: auto, then skip, otherwise a
						// single ChangeAutoMode call.
						ScenarioManager.instance.ChangeAutoMode ();
						ScenarioManager.instance.ChangeAutoMode ();
				} else if (isSkip) {
						ScenarioManager.instance.ChangeSkipMode ();
				} else {
						ScenarioManager.instance.ChangeAutoMode ();
				}
		}
}
