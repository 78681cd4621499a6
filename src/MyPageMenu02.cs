/*
 * Slides a second menu panel in and out against Menu1 through a four-state machine. ChangeState
 * starts a 0.5-second tween of both panels in opposite directions, briefly sets an Active flag on
 * each panel's animator, and settles the state once the tween time has passed. Calls made while
 * Opening or Closeing are ignored. The Go methods act only when the menu is fully open and then
 * start closing it. Reset returns both panels to the closed layout over 0.1 s.
 */
using UnityEngine;
using Core.Base;

public class MyPageMenu02 : CachedMonoBehaviour
{

    private const float MENU_MOVE_TIME = 0.5f;

    private enum eMenu2State
    { 
        Close,
        Opening,
        Open,
        Closeing,
    }

    public RectTransform Menu1;

    /// <summary>
    /// Only Close and Open accept ChangeState; the two moving states block it until their delayed
    /// callbacks run.
    /// </summary>
    private eMenu2State state = eMenu2State.Close;

    public void ChangeState()
    {
        if (state == eMenu2State.Close)
        {
            state = eMenu2State.Opening;
            // Opening moves this panel to y 0 and pushes Menu1 down to y -740; closing reverses
            // both moves.
            iTweenCommon.MoveTo(cachedRectTransform, new Vector2(0,0), MENU_MOVE_TIME, iTween.EaseType.easeInOutSine);
            iTweenCommon.MoveTo(Menu1, new Vector2(0, -740), MENU_MOVE_TIME, iTween.EaseType.easeInOutSine);

            var anime = this.GetComponentInChildren<Animator>();
            var anime2 = Menu1.GetComponentInChildren<Animator>();
            anime.SetBool("Active", true);
            anime2.SetBool("Active", true);

            // Active is set true and cleared 0.1 s later, so each animator sees it only briefly.
            StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                                                                    {
                                                                        anime.SetBool("Active", false);
                                                                        anime2.SetBool("Active", false);
                                                                    }));

            StartCoroutine(YieldFunction.WaitYieldFunction(MENU_MOVE_TIME, () =>
                                                                            {
                                                                               // Becomes Open only if still Opening, so a Reset
                                                                               // during the tween leaves the state Close.
                                                                               if (state == eMenu2State.Opening)
                                                                               {
                                                                                   state = eMenu2State.Open;
                                                                               }
                                                                            }));
        }
        else if (state == eMenu2State.Open)
        {
            state = eMenu2State.Closeing;
            iTweenCommon.MoveTo(cachedRectTransform, new Vector2(0, 740), MENU_MOVE_TIME, iTween.EaseType.easeInOutSine);
            iTweenCommon.MoveTo(Menu1, new Vector2(0, 0), MENU_MOVE_TIME, iTween.EaseType.easeInOutSine);

            var anime = this.GetComponentInChildren<Animator>();
            var anime2 = Menu1.GetComponentInChildren<Animator>();
            anime.SetBool("Active", true);
            anime2.SetBool("Active", true);

            StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                                                                                    {
                                                                                        anime.SetBool("Active", false);
                                                                                        anime2.SetBool("Active", false);
                                                                                    }));
            StartCoroutine(YieldFunction.WaitYieldFunction(MENU_MOVE_TIME, () =>
                                                                            {
                                                                                // Unlike the opening callback, this sets Close
                                                                                // without checking the current state.
                                                                                state = eMenu2State.Close;
                                                                            }));
        }
    }

    public void GoRoom()
    {
        if (state != eMenu2State.Open)
        {
            return;
        }
        // The scene change is requested first; the menu is then closed.
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Room, Core.Scene.ChangeSceneManager.eChangeType.Fade);
        ChangeState();
    }

    public void GoAvatar()
    {
        if (state != eMenu2State.Open)
        {
            return;
        }
        ChangeState();
    }

    public void GoAlbum()
    {
        if (state != eMenu2State.Open)
        {
            return;
        }
        ChangeState();
    }

    public void GoItem()
    {
        if (state != eMenu2State.Open)
        {
            return;
        }
        ChangeState();
    }

    /// <summary>
    /// Returns false during both transitions, not just when closed.
    /// </summary>
    public bool IsOpen()
    {
        if (state == eMenu2State.Open)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets Close at once, without waiting for the 0.1-second tweens.
    /// </summary>
    public void Reset()
    {
        state = eMenu2State.Close;
        iTweenCommon.MoveTo(cachedRectTransform, new Vector2(0, 740), 0.1f, iTween.EaseType.easeInOutSine);
        iTweenCommon.MoveTo(Menu1, new Vector2(0, 0), 0.1f, iTween.EaseType.easeInOutSine);
    }

}
