using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using System.IO;
using Core.Base;
using Core.Atlas;
using Core.Extension;
using Core.Scene;
using UniRx;
using System.Linq;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SetImg : ICommand, IPreCommand {
    bool isEnd = true;

    public SetImg()
    {
    }

    public string Tag
    {
        get
        {
            return "img";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string imagePath = CommandController.GetCommand("image", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(imagePath),
            "[img] imageが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        string imageName = CommandController.GetCommand("name", command, Path.GetFileNameWithoutExtension(imagePath));

        string atlas = CommandController.GetCommand("atlas", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(atlas),
            "[img] atlasが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });


        string alpha = CommandController.GetCommand("alpha", command, "1");
        string time = CommandController.GetCommand("time", command, "1");

        string x = CommandController.GetCommand("x", command, "0");
        string y = CommandController.GetCommand("y", command, "0");
        string size = CommandController.GetCommand("size", command, "1");

        float l_alpha = Convert.ToSingle(alpha);
        float l_time = Convert.ToSingle(time);

        float l_x = Convert.ToSingle(x);
        float l_y = Convert.ToSingle(y);
        float l_size = Convert.ToSingle(size);


        var check = ScenarioManager.instance.UI.obj.FindChild(imageName);
        ScenarioManager.instance.ScriptErrorCheck(check == null,
            "Img Name Override.",
            Condition => { if (!Condition) { isEnd = true; }; });

        var sprite = GetTexture2D(atlas, imagePath);
        var obj = new GameObject(imageName);
        obj.transform.SetParent(ScenarioManager.instance.UI.obj);
        obj.transform.localPosition = Vector3.zero;

        var img = obj.AddComponent<Image>();
        img.sprite = sprite;
        img.preserveAspect = true;
        var rect = obj.GetComponent<RectTransform>();
        rect.anchorMax = new Vector2(0.5f, 0.5f);
        rect.anchorMin = new Vector2(0.5f, 0.5f);
        rect.localScale = Vector3.one;
        rect.anchoredPosition = Vector3.zero;
        rect.sizeDelta = new Vector2(640, 1136);

        img.color = new Color(1,1,1, l_alpha);

        if (l_time > 0)
        {
            img.CrossFadeAlpha(0, 0, false);
            img.CrossFadeAlpha(1, l_time, true);
            ScenarioManager.instance.StartCoroutine(YieldFunction.WaitYieldFunction(l_time,
            () =>
            {
                isEnd = true;
            }));
        }
        else
        {
            isEnd = true;
        }

        obj.transform.localPosition = new Vector3(l_x, l_y, 0);

        //サイズ変更
        if (l_size < 0)
        {
            l_size = Mathf.Abs(l_size);
            obj.transform.localScale = new Vector3(-l_size, l_size, 1); //左右反転
        }
        else
        {
            obj.transform.localScale = Vector3.one * l_size;
        }
    }

    Sprite GetTexture2D(string resourcesPath, string fileName)
    {
        var list = Resources.LoadAll<Sprite>(resourcesPath);

        var texture2d = Array.Find(list, delegate(Sprite sprite)
        {
            return sprite.name.Equals(fileName);
        });

        return texture2d;
    }
}


public class SetMask : ICommand, IPreCommand {
    bool isEnd = true;

    public SetMask()
    {
    }

    public string Tag
    {
        get
        {
            return "mask";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string alpha = CommandController.GetCommand("alpha", command, "1");
        string time = CommandController.GetCommand("time", command, "1");

        string r = CommandController.GetCommand("r", command, "0");
        string g = CommandController.GetCommand("g", command, "0");
        string b = CommandController.GetCommand("b", command, "0");

        float l_r = Convert.ToSingle(r);
        float l_g = Convert.ToSingle(g);
        float l_b = Convert.ToSingle(b);
        float l_alpha = Convert.ToSingle(alpha);
        float l_time = Convert.ToSingle(time);

        var obj = new GameObject("mask");
        obj.transform.SetParent(ScenarioManager.instance.UI.obj);

        var rect = obj.AddComponent<RectTransform>();
        rect.localScale = Vector3.one;

        rect.offsetMax = rect.anchorMax = Vector2.one;
        rect.offsetMin = rect.anchorMin = Vector2.zero;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;

        var img = obj.AddComponent<Image>();
        var c = new Color(l_r, l_g, l_b, l_alpha);
        img.color = c;

        if (l_time > 0)
        {
            img.CrossFadeAlpha(0, 0, false);
            img.CrossFadeAlpha(1, l_time, true);
            ScenarioManager.instance.StartCoroutine(YieldFunction.WaitYieldFunction(l_time,
            () =>
            {
                isEnd = true;
            }));
        }
        else
        {
            isEnd = true;
        }
    }
}


public class DelMask : ICommand, IPreCommand {
    bool isEnd = true;

    public DelMask()
    {
    }

    public string Tag
    {
        get
        {
            return "delmask";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string time = CommandController.GetCommand("time", command, "1");
        float l_time = Convert.ToSingle(time);

        var check = ScenarioManager.instance.UI.obj.FindChild("mask");
        ScenarioManager.instance.ScriptErrorCheck(check != null,
            "Error.",
            Condition => { if (!Condition) { isEnd = true; }; });

        if (isEnd)
        {
            return;
        }

        var img = check.GetComponent<Image>();
        if (l_time > 0)
        {
            img.CrossFadeAlpha(0, l_time, true);
            ScenarioManager.instance.StartCoroutine(YieldFunction.WaitYieldFunction(l_time,
            () =>
            {
                UnityEngine.Object.Destroy(check.gameObject);
                isEnd = true;
            }));
        }
        else
        {
            UnityEngine.Object.Destroy(check.gameObject);
            isEnd = true;
        }
    }
}


public class Set3DMask : ICommand, IPreCommand {
    bool isEnd = true;

    public Set3DMask()
    {
    }

    public string Tag
    {
        get
        {
            return "mask3d";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string alpha = CommandController.GetCommand("alpha", command, "1");
        string time = CommandController.GetCommand("time", command, "1");

        string r = CommandController.GetCommand("r", command, "0");
        string g = CommandController.GetCommand("g", command, "0");
        string b = CommandController.GetCommand("b", command, "0");
        string z = CommandController.GetCommand("z", command, "-1");

        float l_r       = Convert.ToSingle(r);
        float l_g       = Convert.ToSingle(g);
        float l_b       = Convert.ToSingle(b);
        float l_alpha   = Convert.ToSingle(alpha);
        float l_time    = Convert.ToSingle(time);
        float posZ      = Convert.ToSingle(z);
        

        // 各パーツ生成
        GameObject obj = new GameObject("mask");
        obj.SetActive(false);
        obj.transform.SetParent(ScenarioManager.instance.Game.BG.BG.transform);
        obj.transform.localPosition = new Vector3(0, 0, posZ);

        SpriteRenderer spr = obj.AddComponent<SpriteRenderer>();
        List<Sprite> atlas = new List<Sprite>( AtlasTable.LoadAtlas( AtlasTable.eAtlasTable._Common_common ) );

        spr.sprite = atlas.Find(a => a.name == AtlasTable._Common.GetAtlasTableName_common( AtlasTable._Common.ecommon.common_img_base ));
        
        var c = new Color(l_r, l_g, l_b, l_alpha);
        

        obj.AddComponent<SpriteSizeToCam>().SetImageSize();

        
        obj.SetActive(true);

        spr.color = c;

        if (l_time > 0)
        {
            float par = 0;
            float countTime = 0;
            var fadeColor = Observable.EveryUpdate()
                .Subscribe(( _ ) =>
                {
                    countTime += Time.deltaTime;
                    par = countTime / l_time;

                    if( countTime > l_time ) 
                    {
                        par     = 1.0f;
                    }

                    spr.color = new Color( l_r, l_g, l_b, l_alpha * par);
                });

            Observable.EveryUpdate()
                .Where((_) => par >= 1.0f )
                .Take( 1 )
                .Subscribe( ( __ ) => 
                {
                    spr.color = new Color(l_r, l_g, l_b, l_alpha );
                    isEnd = true;
                    fadeColor.Dispose();
                });
        }
        else
        {
            isEnd = true;
        }
    }
}


public class Del3dMask : ICommand, IPreCommand {
    bool isEnd = true;

    public Del3dMask()
    {
    }

    public string Tag
    {
        get
        {
            return "delmask3d";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string time = CommandController.GetCommand("time", command, "1");
        float l_time = Convert.ToSingle(time);

        var check = ScenarioManager.instance.Game.BG.BG.transform.FindChild("mask");
        ScenarioManager.instance.ScriptErrorCheck(check != null,
            "[delmask3d]DelMaskが存在していません。",
            Condition => { 
                if(Condition)
                {
                    var spr = check.GetComponent< SpriteRenderer >();
                    var nowColor = spr.color;

                    if (l_time > 0)
                    {
                        float par = 0;
                        float countTime = 0;
                        var fadeColor = Observable.EveryUpdate()
                            .Subscribe(( _ ) =>
                            {
                                countTime += Time.deltaTime;
                                par = countTime / l_time;

                                if( countTime > l_time ) 
                                {
                                    par     = 1.0f;
                                }

                                spr.color = new Color( nowColor.r, nowColor.g, nowColor.b, nowColor.a * ( 1.0f - par ));
                            });

                        Observable.EveryUpdate()
                            .Where((_) => par >= 1.0f )
                            .Take( 1 )
                            .Subscribe( ( __ ) => 
                            {
                                UnityEngine.Object.Destroy(check.gameObject);
                                isEnd = true;
                                fadeColor.Dispose();
                            });
                    }
                    else
                    {
                        UnityEngine.Object.Destroy(check.gameObject);
                        isEnd = true;
                    }
                }
                else
                {
                    isEnd = true;
                }
                
            }
            );
    }
}


public class SetMission : ICommand, IPreCommand {
    bool isEnd = true;

    public SetMission()
    {
    }

    public string Tag
    {
        get
        {
            return "setmission";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
        isEnd = true;
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;
    }
}

public class SetName : ICommand, IPreCommand {
    public SetName()
    {
    }

    public string Tag
    {
        get
        {
            return "name";
        }
    }

    public bool IsEnd
    {
        get
        {
            return true;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        var name = CommandController.GetCommand("text", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name),
            "[name] textが指定されていません。",
            Condition => { if(Condition) { TextController.instance.SetNameLine(new CUser().TextReplace( name )); }; });
    }
}

public class SetScreen : ICommand, IPreCommand {
    bool isEnd = true;

    public SetScreen()
    {
    }

    public string Tag
    {
        get
        {
            return "ScreenEffect";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string type = CommandController.GetCommand("type", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(type),
            "[ScreenEffect] typeが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        var fadeTypes = EnumExtension.GetEnumNames < ChangeSceneManager.eChangeType > ();

        int typeIndex = -1;
        for (int i = 0; i < fadeTypes.Length; i++)
        {
            if (fadeTypes[i] == type)
            {
                typeIndex = i;
                break;
            }
        }

        ScenarioManager.instance.ScriptErrorCheck(typeIndex != -1,
            "[ScreenEffect] - Not FadeType:" + type,
            Condition => { if (!Condition) { isEnd = true; }; });

        if (isEnd)
        {
            return;
        }

        MonoSingleton<global::Core.Scene.ChangeSceneManager>.instance.ChangeScene((ChangeSceneManager.eChangeType)typeIndex ,() =>
        {
            isEnd = true;
        } );
    }
}


public class SetSprite : ICommand, IPreCommand {
    bool isEnd = true;

    public SetSprite()
    {
    }

    public string Tag
    {
        get
        {
            return "sprite";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string l_resource = CommandController.GetCommand("resource", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(l_resource),
            "[sprite] resourceが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        string l_name = CommandController.GetCommand("name", command, l_resource);

        string alpha = CommandController.GetCommand("alpha", command, "1");
        string time = CommandController.GetCommand("time", command, "1");

        string posx = CommandController.GetCommand("posx", command, "0");
        string posy = CommandController.GetCommand("posy", command, "0");
        string posz = CommandController.GetCommand("posz", command, "0");

        string scale = CommandController.GetCommand("scale", command, "1");

        string rotateX = CommandController.GetCommand("rotatex", command, "0");
        string rotateY = CommandController.GetCommand("rotatey", command, "0");
        string rotateZ = CommandController.GetCommand("rotatez", command, "0");

        float l_alpha = Convert.ToSingle(alpha);
        float l_time = Convert.ToSingle(time);

        float l_posx = Convert.ToSingle(posx);
        float l_posy = Convert.ToSingle(posy);
        float l_posz = Convert.ToSingle(posz);

        float l_scale = Convert.ToSingle(scale);

        float l_rotatex = Convert.ToSingle(rotateX);
        float l_rotatey = Convert.ToSingle(rotateY);
        float l_rotatez = Convert.ToSingle(rotateZ);
        
        var check = ScenarioManager.instance.Game.Chara.FindChild(l_name);
        ScenarioManager.instance.ScriptErrorCheck(check == null,
            "sprite Name Override.",
            Condition => { if (!Condition) { isEnd = true; }; });

        LoadAssetBundle.instance.LoadSprite(l_resource, (spr) =>
        {
            GameObject obj = new GameObject(l_name);
            obj.transform.SetParent(ScenarioManager.instance.Game.Chara);

            SpriteRenderer img = obj.AddComponent<SpriteRenderer>();
            img.sprite = spr;

            obj.transform.localPosition = new Vector3(l_posx, l_posy, l_posz);
            obj.transform.localScale = Vector3.zero * l_scale;

            obj.transform.localRotation = (
                        Quaternion.AngleAxis(l_rotatex, new Vector3(1, 0, 0)) *
                        Quaternion.AngleAxis(l_rotatey, new Vector3(0, 1, 0)) *
                        Quaternion.AngleAxis(l_rotatez, new Vector3(0, 0, 1)));

            //サイズ変更
            if (l_scale < 0)
            {
                l_scale = Mathf.Abs(l_scale);
                obj.transform.localScale = new Vector3(-l_scale, l_scale, 1); //左右反転
            }
            else
            {
                obj.transform.localScale = Vector3.one * l_scale;
            }

            img.color = new Color(1, 1, 1, 0);

            if (l_time > 0)
            {
                float par = 0;
                float countTime = 0;
                var fadeColor = Observable.EveryUpdate()
                    .Subscribe(( _ ) =>
                    {
                        countTime += Time.deltaTime;
                        par = countTime / l_time;

                        if( countTime > l_time ) 
                        {
                            par     = 1.0f;
                        }

                        img.color = new Color(1, 1, 1, l_alpha * par);
                    });

                Observable.EveryUpdate()
                    .Where((_) => par >= 1.0f )
                    .Take( 1 )
                    .Subscribe( ( __ ) => 
                    {
                        img.color = new Color(1, 1, 1, l_alpha );
                        isEnd = true;
                        fadeColor.Dispose();
                    });
            }
            else
            {
                img.color = new Color(1, 1, 1, l_alpha);
                isEnd = true;
            }
        });
    }
}


public class DelSprite : ICommand, IPreCommand {
    public DelSprite()
    {
    }

    public string Tag
    {
        get
        {
            return "delsprite";
        }
    }

    public bool IsEnd
    {
        get
        {
            return true;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        string name = CommandController.GetCommand("name", command, string.Empty);
        bool isError = false;

        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name),
            "[delsprite] nameが指定されていません。",
            Condition => { if (!Condition) { isError = true; }; });

        var check = ScenarioManager.instance.Game.Chara.FindChild(name);

        ScenarioManager.instance.ScriptErrorCheck(check != null,
            "[delsprite] nameが存在していません。",
            new Action<bool>(Condition => { if (!Condition) { isError = true; }; }));

        if (!isError)
        {
            UnityEngine.Object.Destroy(check.gameObject);
        }
    }
}


public class MoveSprite : ICommand, IPreCommand {
    bool isEnd = true;

    public MoveSprite()
    {
    }

    public string Tag
    {
        get
        {
            return "movesprite";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string name = CommandController.GetCommand("name", command, string.Empty);
        string time = CommandController.GetCommand("time", command, "1");

        string scale = CommandController.GetCommand("size", command, "1");

        string rotateX = CommandController.GetCommand("rotatex", command, "0");
        string rotateY = CommandController.GetCommand("rotatey", command, "0");
        string rotateZ = CommandController.GetCommand("rotatez", command, "0");

        string posx = CommandController.GetCommand("posx", command, "0");
        string posy = CommandController.GetCommand("posy", command, "0");
        string posz = CommandController.GetCommand("posz", command, "0");

        string alpha = CommandController.GetCommand("alpha", command, "1");

        string EaseType = CommandController.GetCommand("EaseType", command, iTween.EaseType.easeInOutSine.ToString());
        var easeTypes = new List<string>( EnumExtension.GetEnumNames< iTween.EaseType >());
        int easeIndex = easeTypes.FindIndex(a => a == EaseType);

        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name),
            "[movesprite] nameが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        ScenarioManager.instance.ScriptErrorCheck(easeIndex!=-1,
            "[movesprite] easeIndexが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        float l_time = Convert.ToSingle(time);

        float l_scale = Convert.ToSingle(scale);

        float l_rotatex = Convert.ToSingle(rotateX);
        float l_rotatey = Convert.ToSingle(rotateY);
        float l_rotatez = Convert.ToSingle(rotateZ);

        float l_posx = Convert.ToSingle(posx);
        float l_posy = Convert.ToSingle(posy);
        float l_posz = Convert.ToSingle(posz);

        float l_alpha = Convert.ToSingle(alpha);

        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(name), "[movesprite] nameが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        var list = ScenarioManager.instance.Game.Chara.FindChild(name);
        ScenarioManager.instance.ScriptErrorCheck(list != null, "[movesprite] nameが存在していません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        if (isEnd)
        {
            return;
        }

        iTween.MoveTo(list.gameObject, iTween.Hash("x", l_posx, "y", l_posy, "z", l_posz, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeIndex, "islocal", true, "time", l_time));
        iTween.RotateTo(list.gameObject, iTween.Hash("x", l_rotatex, "y", l_rotatey, "z", l_rotatez, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeIndex, "islocal", true, "time", l_time));
        iTween.ScaleTo(list.gameObject, iTween.Hash("x", l_scale, "y", l_scale, "z", l_scale, "LoopType", iTween.LoopType.none, "EaseType", (iTween.EaseType)easeIndex, "islocal", true, "time", l_time));

        var img = list.GetComponent< SpriteRenderer >();
        var nowColor = img.color.a;
        var endColor = l_alpha;
        var moveColor = ( nowColor - endColor ) / 100;

        float par = 0;
        float countTime = 0;
        var fadeColor = Observable.EveryUpdate()
            .Subscribe(( _ ) =>
            {
                countTime += Time.deltaTime;
                par = countTime / l_time;

                if( countTime > l_time ) 
                {
                    par     = 1.0f;
                }

                img.color = new Color(1, 1, 1, nowColor - ( moveColor * (par * 100 )));
            });

        Observable.EveryUpdate()
            .Where((_) => par >= 1.0f )
            .Take( 1 )
            .Subscribe( ( __ ) => 
            {
                img.color = new Color(1, 1, 1, l_alpha );
                fadeColor.Dispose();
            });

        ScenarioManager.instance.StartCoroutine(YieldFunction.WaitYieldFunction(l_time, () =>
        {
            isEnd = true;
        }));
    }
}

public class SetStill : ICommand, IPreCommand {
    bool isEnd = true;

    public SetStill()
    {
    }

    public string Tag
    {
        get
        {
            return "still";
        }
    }

    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    public void Command(Dictionary<string, string> command)
    {
        isEnd = false;

        string resource = CommandController.GetCommand("resource", command, string.Empty);
        ScenarioManager.instance.ScriptErrorCheck(!string.IsNullOrEmpty(resource),
            "[still] resourceが指定されていません。",
            Condition => { if (!Condition) { isEnd = true; }; });

        int max = ScenarioManager.instance.Game.Chara.childCount;
        for (int i = max - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(ScenarioManager.instance.Game.Chara.GetChild(i).gameObject);
        }

        LoadAssetBundle.instance.ClearAllCache(() =>
        {
            AssetBundleManager.instance.LoadStill(resource, (obj) =>
            {
                obj.transform.SetParent(ScenarioManager.instance.Game.Still);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.name = resource;

                ScenarioManager.instance.SetStillContent(obj);

                isEnd = true;
            });
        },
        new List<string> { ScenarioManager.instance.NOW_BGM_NAME, resource });
    }
}
