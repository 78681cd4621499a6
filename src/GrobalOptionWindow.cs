/*
 * Runs the options popup. On Start it fetches the user's options through CUser and, inside that
 * callback, wires three volume sliders and four two-state switches to the fetched CIUserOption.
 * Every change is written into that one shared object at once, and the sliders also push the new
 * volume to SoundManager live. OnClose either saves the edited object and refreshes the album or
 * my page scene, or, when IsSaveFlag is false, stores back whatever GetUserOption returns. Until
 * the fetch callback runs, system stays null and closing sends nothing.
 */
using Core.Base;
using Core.Sound;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GrobalOptionWindow : PopupContentBase
{
    /// <summary>
    /// Sprites for the two switch states, set in the Inspector; every switch reads them, so both
    /// must be assigned.
    /// </summary>
    [SerializeField]
    private Objects Objs = null;

    [System.Serializable]
    private class Objects
    {
        public Sprite ToggleOnSprite;
        public Sprite ToggleOffSprite;
    }

    /// <summary>
    /// The fetched options; the sliders and switches edit this object in place, and OnClose sends
    /// it to SetUserOption.
    /// </summary>
    private CIUserOption system = null;
    private CUser cUser = null;
    /// <summary>
    /// Chooses the OnClose branch: true saves the edited options, false does not send them.
    /// </summary>
    public bool IsSaveFlag = false;

    //---------------------
    // Initializer
    //---------------------
    
    public override float ContentHeight { get { return 530f; } }

    private void Start()
    {
        // A new CUser is made for each window, and the same instance is used again in OnClose.
        cUser = new CUser();

        // All UI wiring happens in this callback, so the controls keep their scene values and have
        // no listeners until the options arrive.
        cUser.GetUserOption(this, delegate (CIUserOption result)
        {
            system = result;

            // 音量
            {
                var value_text = cachedTransform.FindChild("BGM/ValueText").GetComponent<Text>();
                var slider = cachedTransform.FindChild("BGM/Slider").GetComponent<Slider>();
                slider.value = system.bgm_volume;
                // Shows the volume as a whole percent: a value of 0.456 becomes 45.6, and
                // ToString("0") rounds it to "46".
                value_text.text = ((slider.value) * 100).ToString("0");
                
                // Each move writes the new value into system before anything is saved, so the live
                // volume and the stored options stay in step.
                slider.onValueChanged.AddListener(delegate (float val)
                {
                    system.bgm_volume = val;
                    MonoSingleton<SoundManager>.instance.bgmSetMasterVolume(val * 1.0f);
                    value_text.text = ((val) * 100).ToString("0");
                });
            }

            // 効果音
            {
                var value_text = cachedTransform.FindChild("SE/ValueText").GetComponent<Text>();
                var slider = cachedTransform.FindChild("SE/Slider").GetComponent<Slider>();
                slider.value = system.se_volume;
                value_text.text = ((slider.value) * 100).ToString("0");

                slider.onValueChanged.AddListener(delegate (float val)
                {
                    system.se_volume = val;
                    // Sound effects reach SoundManager at 70 percent of the slider value, so a
                    // full slider sets 0.7, while the stored se_volume keeps the raw value.
                    MonoSingleton<SoundManager>.instance.seSetMasterVolume(val * 0.7f);
                    value_text.text = ((val) * 100).ToString("0");
                });
            }

            // ボイス
            {
                var value_text = cachedTransform.FindChild("VOICE/ValueText").GetComponent<Text>();
                var slider = cachedTransform.FindChild("VOICE/Slider").GetComponent<Slider>();
                slider.value = system.voice_volume;
                value_text.text = ((slider.value) * 100).ToString("0");

                slider.onValueChanged.AddListener(delegate (float val)
                {
                    system.voice_volume = val;
                    // The voice slider's value goes to jingleSetMasterVolume unscaled.
                    MonoSingleton<SoundManager>.instance.jingleSetMasterVolume(val * 1.0f);
                    value_text.text = ((val) * 100).ToString("0");
                });
            }

            //バイブレーション
            {
                // Each switch below follows one pattern. A local IsOn, captured by both CheckImg
                // and OnClick, holds the state; OnClick flips it, writes it to system and plays a
                // cursor sound, and CheckImg redraws the label, alignment and sprite.
                var toggle = cachedTransform.FindChild("Vibration/Switch").GetComponent<Button>();
                cachedTransform.FindChild("Vibration/Text").GetComponent<Text>().text = "バイブレーション";
                var ToggleImage = toggle.GetComponent<Image>();
                var ToggleText = toggle.GetComponentInChildren<Text>();
                var IsOn = system.vibration;
                var CheckImg = new UnityAction(delegate ()
                {
                    if (IsOn)
                    {
                        ToggleText.text = "ON";
                        ToggleText.alignment = TextAnchor.MiddleRight;
                        ToggleImage.sprite = Objs.ToggleOnSprite;
                    }
                    else
                    {
                        ToggleText.text = "OFF";
                        ToggleText.alignment = TextAnchor.MiddleLeft;
                        ToggleImage.sprite = Objs.ToggleOffSprite;
                    }
                }
                );
                var OnClick = new UnityAction(delegate ()
                {
                    IsOn = !IsOn;
                    system.vibration = IsOn;
                    SoundManager.instance.sePlay(SEID.BUTTON_CURSOR);
                    CheckImg();
                });
                // Called once here so the switch shows the fetched state before any click.
                CheckImg();
                toggle.onClick.AddListener(OnClick);
            }

            //マイページメニュー
            {
                var toggle = cachedTransform.FindChild("MyPage/Switch").GetComponent<Button>();
                cachedTransform.FindChild("MyPage/Text").GetComponent<Text>().text = "マイページメニュー";
                var ToggleImage = toggle.GetComponent<Image>();
                var ToggleText = toggle.GetComponentInChildren<Text>();
                // my_page_menu is stored as an int, and only 1 counts as on, so any other value
                // starts the switch off.
                var IsOn = system.my_page_menu == 1 ? true : false;
                var CheckImg = new UnityAction(delegate ()
                {
                    if (IsOn)
                    {
                        ToggleText.text = "右";
                        ToggleText.alignment = TextAnchor.MiddleRight;
                        ToggleImage.sprite = Objs.ToggleOnSprite;
                    }
                    else
                    {
                        ToggleText.text = "左";
                        ToggleText.alignment = TextAnchor.MiddleLeft;
                        ToggleImage.sprite = Objs.ToggleOffSprite;
                    }
                }
                );
                var OnClick = new UnityAction(delegate ()
                {
                    IsOn = !IsOn;
                    // Writes back 1 for on and 0 for off, so a stored value other than 0 or 1 is
                    // replaced after the first click.
                    system.my_page_menu = !IsOn ? 0 : 1;
                    SoundManager.instance.sePlay(SEID.BUTTON_CURSOR);
                    CheckImg();
                });
                CheckImg();
                toggle.onClick.AddListener(OnClick);
            }

            //スチルの描画
            {
                var toggle = cachedTransform.FindChild("Still/Switch").GetComponent<Button>();
                cachedTransform.FindChild("Still/Text").GetComponent<Text>().text = "スチルクオリティー";
                var ToggleImage = toggle.GetComponent<Image>();
                var ToggleText = toggle.GetComponentInChildren<Text>();
                var IsOn = system.still_high_quality;
                var CheckImg = new UnityAction(delegate ()
                {
                    if (IsOn)
                    {
                        ToggleText.text = "高";
                        ToggleText.alignment = TextAnchor.MiddleRight;
                        ToggleImage.sprite = Objs.ToggleOnSprite;
                    }
                    else
                    {
                        ToggleText.text = "低";
                        ToggleText.alignment = TextAnchor.MiddleLeft;
                        ToggleImage.sprite = Objs.ToggleOffSprite;
                    }
                }
                );
                var OnClick = new UnityAction(delegate ()
                {
                    IsOn = !IsOn;
                    system.still_high_quality = IsOn;
                    SoundManager.instance.sePlay(SEID.BUTTON_CURSOR);
                    CheckImg();
                });
                CheckImg();
                toggle.onClick.AddListener(OnClick);
            }
            //プッシュ通知
            {
                var toggle = cachedTransform.FindChild("Push/Switch").GetComponent<Button>();
                cachedTransform.FindChild("Push/Text").GetComponent<Text>().text = "PUSH通知";
                var ToggleImage = toggle.GetComponent<Image>();
                var ToggleText = toggle.GetComponentInChildren<Text>();
                var IsOn = system.push_msg;
                var CheckImg = new UnityAction(delegate ()
                {
                    if (IsOn)
                    {
                        ToggleText.text = "ON";
                        ToggleText.alignment = TextAnchor.MiddleRight;
                        ToggleImage.sprite = Objs.ToggleOnSprite;
                    }
                    else
                    {
                        ToggleText.text = "OFF";
                        ToggleText.alignment = TextAnchor.MiddleLeft;
                        ToggleImage.sprite = Objs.ToggleOffSprite;
                    }
                }
                );
                var OnClick = new UnityAction(delegate ()
                {
                    IsOn = !IsOn;
                    system.push_msg = IsOn;
                    // Unlike the other switches, this one also enables or disables local
                    // notifications at once, before the options are saved.
                    MonoSingleton<LocalNotificationManager>.instance.Enable(system.push_msg);
                    SoundManager.instance.sePlay(SEID.BUTTON_CURSOR);
                    CheckImg();
                });
                CheckImg();
                toggle.onClick.AddListener(OnClick);
            }
        });
    }


    //---------------------
    // Close
    //---------------------

    public override object OnClose()
    {
        // With IsSaveFlag set, the edited system object is saved, and the current scene is
        // refreshed in the save callback.
        if (IsSaveFlag)
        {
            if (system != null)
            {
                // The callback ignores result and refreshes the scene either way.
                cUser.SetUserOption(CachedMonoSingleton<AppManager>.instance, system, delegate (bool result)
                {
                    SceneBase scene = CachedMonoSingleton<SceneManager>.instance.getNowScene();
                    // Scenes are told apart by their mSceneName string; any scene other than these
                    // two gets no refresh.
                    if(scene.mSceneName == "06_Album")
                    {
                        var album_vol = scene.GetComponentInChildren<AlbumVolumeManager>();
                        if(album_vol != null)
                            album_vol.ChangeVolume();
                    }
                    else if(scene.mSceneName == "02_MyPage")
                    {
                        // The background choice comes from my_page_menu_type, a field this window
                        // never edits.
                        int menu_type = system.my_page_menu_type;
                        var my_page = (MyPageScene)scene;
                        // The menu is reset with null before any background change.
                        my_page.SetMenu(null);
                        switch ((MyPageScene.eMyPageBg)menu_type)
                        {
                            case MyPageScene.eMyPageBg.StandingPicture:
                            case MyPageScene.eMyPageBg.Still:
                                my_page.ChangeBG(true, true);
                                break;
                            // An Avatar background, or a value that matches no case, leaves the
                            // background as it is.
                            case MyPageScene.eMyPageBg.Avatar:
                                break;
                        }
                    }
                });
            }
        }
        else
        {
            // Without IsSaveFlag the edited object is not sent; instead the options are fetched
            // again, and that result is passed to SetUserOption with no callback.
            if (system != null)
            {
                cUser.GetUserOption(CachedMonoSingleton<AppManager>.instance, delegate (CIUserOption opt)
                {
                    cUser.SetUserOption(CachedMonoSingleton<AppManager>.instance, opt, null);
                });
            }
        }
        
        return null;
    }
}
