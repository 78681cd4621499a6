/*
 * Shows the scenario log. Start builds one LogMessage row per log entry, slides the window in from
 * two canvas widths to the left and fades a black backdrop up to 0.75 alpha. CloseWindow reverses
 * the slide. After the slide time it fades the backdrop out, clears the scenario's wait and resume
 * flags, and destroys the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class LogMessage : MonoBehaviour
{
	public Text Name;
	public Text Message;

}

public class UILog : MonoBehaviour
{
    public RectTransform	Content;
    public LogMessage		Prefab;
	public Image            BackImage;
	public RectTransform    Window;

    const float WindowMoveSpeed = 0.5f;
    private bool moveState = false;

    void Start ()
	{
		var log = Core.Base.CachedMonoSingleton<ScenarioManager>.instance.GetScenarioLog();
		foreach(var ld in log)
		{
			var msg = Instantiate(Prefab) as LogMessage;
			msg.Name.text = ld.name;
			msg.Message.text = ld.message;
			
			msg.transform.SetParent(Content);
            // Scale is reset after parenting because SetParent keeps world scale by default.
            msg.transform.localScale = Vector3.one;

            
		}

        // The off-screen start is minus twice the current canvas width, so a 750-wide canvas gives
        // x = -1500.
        Window.anchoredPosition = new Vector2(-(Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta.x * 2), 0);
        iTweenCommon.MoveTo(Window, new Vector2(0,0), WindowMoveSpeed, iTween.EaseType.easeInOutSine, true);

        SetBkImageAlpha(0.0f, 0.75f);
    }

    private void SetBkImageAlpha(float from,float to)
    {
        BackImage.color = new Color(0, 0, 0, from);
        // Alpha changes in 10 equal steps, one every 0.01 s, so 0 to 0.75 adds 0.075 per tick.
        int flame = 10;
        float pow = to - from;

        Observable.Interval(TimeSpan.FromSeconds(0.01f)).Take(flame).Subscribe(
            _ =>
            {
                var tmp = BackImage.color;
                tmp.a += pow / flame;

                BackImage.color = tmp;
            }
        );
    }
    // Update is called once per frame
    void Update ()
	{
	}

	public void CloseWindow()
	{
        // moveState ignores further close requests until the delayed callback clears it.
        if (moveState == true)
        {
            return;
        }

		moveState = true;

        Window.anchoredPosition = new Vector2(0, 0);
        iTweenCommon.MoveTo(Window, new Vector2(-(Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta.x * 2), 0), WindowMoveSpeed, iTween.EaseType.easeInOutSine, true);

        StartCoroutine(YieldFunction.WaitYieldFunction(WindowMoveSpeed, () =>
        {
            SetBkImageAlpha(0.75f, 0.0f);

            moveState = false;

            Core.Base.CachedMonoSingleton<ScenarioManager>.instance.WaitScenario = false;

            Core.Base.CachedMonoSingleton<ScenarioManager>.instance.ResumeFlag(false);
            
            Destroy(gameObject, WindowMoveSpeed );
        }));
    }

	public void ChangeScr(int count)
	{

	}

}
