/*
 * Animates a chain-hung menu between two positions: MenuChange alternates between menu1 and menu2,
 * each of which slides the object in 0.5 seconds, swings one group of buttons by a random angle
 * and then, once the slide is done, steps every chain's tilt in 0.05-second frames. Both rebound
 * sequences end at a tilt of 3 degrees, one easing down from 5 and the other up from 1, with the
 * sign set by the chain's index band and isRight.
 */
using UnityEngine;
using System.Collections;

public class chainCtrl : MonoBehaviour
{

    public bool isRight;
    public GameObject[] chains;
    public GameObject[] buttons;
    public float Pos_menu_X;
    /// <summary>
    /// Set while a change is under way and cleared 0.5 seconds later, so calls to MenuChange in
    /// that window are ignored.
    /// </summary>
    public bool isChangeing = false;
    /// <summary>
    /// 0 after menu1 ran, 1 after menu2; it starts at 0, so the first MenuChange runs menu2.
    /// </summary>
    int menuId = 0;
    void Start()
    {

    }

    public void menu1()
    {
        // Slides to x Pos_menu_X, y 1147 over 0.5 seconds with easeInQuad.
        iTweenCommon.MoveTo(gameObject.GetComponent<RectTransform>(), new Vector2(Pos_menu_X, (1280 - 133)), 0.5f, iTween.EaseType.easeInQuad, true);

        // Swings buttons from index 5 on: Random.Range(0, 2) * 2 - 1 gives -1 or +1 and
        // Random.Range(50, 60) gives an integer 50 to 59, so each turns 50 to 59 degrees either
        // way from its current z angle.
        for (int cnt = 5; cnt < buttons.Length; cnt++)
        {
            iTween.RotateTo(buttons[cnt], iTween.Hash("z", (buttons[cnt].gameObject.transform.localEulerAngles.z + (Random.Range(0, 2) * 2 - 1) * Random.Range(50, 60)), "time", 0.5f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
        }
        StartCoroutine("chainRebound1");
    }
    IEnumerator chainRebound1()
    {
        // Waits out the 0.5-second slide before tilting the chains.
        yield return new WaitForSeconds(0.5f);
        //戻った時の皺の変化
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            // Chains 0-4, 15-24 and 35-44 tilt one way and the rest (5-14, 25-34, 45 on) the
            // other, since && binds tighter than ||; isRight swaps both signs, e.g. chain 3 on the
            // right gets +5 and chain 7 gets -5.
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 5 : -5) : (isRight ? -5 : 5)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 4.875f : -4.875f) : (isRight ? -4.875f : 4.875f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 4.5f : -4.5f) : (isRight ? -4.5f : 4.5f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 3.875f : -3.875f) : (isRight ? -3.875f : 3.875f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 3 : -3) : (isRight ? -3 : 3)));
        }
    }
    public void menu2()
    {
        iTweenCommon.MoveTo(gameObject.GetComponent<RectTransform>(), new Vector2(Pos_menu_X, 0), 0.5f, iTween.EaseType.easeInQuad, true);

        // Swings buttons 0 to 4 the same way, so buttons needs at least five entries.
        for (int cnt = 0; cnt < 5; cnt++)
        {
            iTween.RotateTo(buttons[cnt], iTween.Hash("z", (buttons[cnt].gameObject.transform.localEulerAngles.z + (Random.Range(0, 2) * 2 - 1) * Random.Range(50, 60)), "time", 0.5f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
        }
        StartCoroutine("chainRebound2");
    }
    IEnumerator chainRebound2()
    {
        // Same banding as chainRebound1, but the tilt grows 1, 1.125, 1.5, 2.125, 3.
        yield return new WaitForSeconds(0.5f);
        //戻った時の皺の変化
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 1 : -1) : (isRight ? -1 : 1)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 1.125f : -1.125f) : (isRight ? -1.125f : 1.125f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 1.5f : -1.5f) : (isRight ? -1.5f : 1.5f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 2.125f : -2.125f) : (isRight ? -2.125f : 2.125f)));
        }
        yield return new WaitForSeconds(0.05f);
        for (int cnt = 0; cnt < chains.Length; cnt++)
        {
            chains[cnt].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ((cnt < 5) || (15 <= cnt) && (cnt < 25) || ((35 <= cnt) && (cnt < 45))) ? (isRight ? 3 : -3) : (isRight ? -3 : 3)));
        }
    }

    public void MenuChange()
    {
        if (isChangeing)
        {
            return;
        }
        isChangeing = true;

        if (menuId == 0)
        {
            menuId = 1;
        }
        else
        {
            menuId = 0;
        }
        // The toggle runs first, so menuId already holds the menu being shown when the switch
        // picks it.
        switch (menuId)
        {
            case 0:
                menu1();
                break;
            case 1:
                menu2();
                break;
        }

        StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () =>
        {
            isChangeing = false;
        }));
    }
}
