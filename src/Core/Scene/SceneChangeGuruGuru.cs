/*
 * Fades a black cover in and out over about one second while a loading image spins, by moving one
 * shared alpha value up in OutUpdate and down in InUpdate. Each step applies that alpha to the
 * cover and to the spinner, and every call turns the spinner by one degree clockwise. Init resets
 * the alpha to zero, so it should run before the first OutUpdate.
 */
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Scene
{
    /// <summary>
    /// 画面丸をクルクル回転させながら徐々に切り替えを行うクラス.
    /// </summary>
    public class SceneChangeGuruGuru : SceneChangeBase
    {
        // Prefabから設定（画面）.
        public Image image;
        // Prefabから設定（ロード画像）.
        public Image loading;

        // 色指定用の制御変数をあける.
        // アルファの値かな.
        private float alphaFadeValue;

        /// <summary>
        /// Only the cover receives the reset alpha here; the loading image keeps its colour until
        /// the next update.
        /// </summary>
        public override void Init()
        {
            // アルファ変数を初期化.
            alphaFadeValue = 0.0f;
            
            // UIの色指定をしてあげる.
            image.color = new Color(0f, 0f, 0f, alphaFadeValue);
        }

        #region SceneChangeBase

        /// <summary>
        /// With deltaTime clamped to at most 1, the alpha reaches 1 after about one second of
        /// frames: at 60 fps each step adds about 0.0167, so roughly 60 calls. The overshooting
        /// call sets alpha to exactly 1 and returns true.
        /// </summary>
        public override bool OutUpdate()
        {
            // フレーム間隔が大きすぎる場合は1[s]までに抑える.
            float deltaTime = Mathf.Clamp01(Time.deltaTime);

            // フレーム間隔に合わせて増やす.
            // 1[s]で完成させるには、1fの間隔で1[s],2fの間隔では0.5[s]になって、1フレームで増やす値が大きくなる。
            alphaFadeValue += (deltaTime * 1);

            // クランプする.
            if (alphaFadeValue <= 1)
            {
                // アルファの値を更新.
                image.color = new Color(0f, 0f, 0f, alphaFadeValue);
                loading.color = new Color(1f, 1f, 1f, alphaFadeValue);
                // The spin is a fixed -1 degree per call, so its speed follows the frame rate, not
                // elapsed time.
                loading.transform.eulerAngles += new Vector3(0, 0, -1);

                // 終了してない.
                return false;
            }
            else
            {
                // 追加上限を超えたので、カットする.
                alphaFadeValue = 1;
                image.color = new Color(0f, 0f, 0f, alphaFadeValue);
                loading.color = new Color(1f, 1f, 1f, alphaFadeValue);
                loading.transform.eulerAngles += new Vector3(0, 0, -1);

                // 終了した.
                return true;
            }
        }

        // FadeIn.
        public override bool InUpdate()
        {
            // フレーム間隔が大きすぎる場合は1[s]までに抑える.
            float deltaTime = Mathf.Clamp01(Time.deltaTime);

            // フレーム間隔に合わせて減らす.
            alphaFadeValue -= (deltaTime * 1);

            // クランプする.
            if (alphaFadeValue > 0)
            {
                // アルファの値を更新.
                image.color = new Color(0f, 0f, 0f, alphaFadeValue);
                loading.color = new Color(1f, 1f, 1f, alphaFadeValue);
                loading.transform.eulerAngles += new Vector3(0, 0, -1);

                // 終了してない.
                return false;
            }
            else
            {
                // 下限を超えたので、カットする.
                alphaFadeValue = 0;
                image.color = new Color(0f, 0f, 0f, alphaFadeValue);
                loading.color = new Color(1f, 1f, 1f, alphaFadeValue);
                loading.transform.eulerAngles += new Vector3(0, 0, -1);

                // 終了した.
                return true;
            }
        }

        /// <summary>
        /// Keeps the spinner fully opaque and turning while loading runs between the two fades.
        /// </summary>
        public override void LoadingUpdate()
        {
            // ロード画像の色指定.
            loading.color = new Color(1f, 1f, 1f, 1);
            loading.transform.eulerAngles += new Vector3(0, 0, -1f);
        }
        #endregion SceneChangeBase
    }
}
