/*
 * Unzips resources on initialization, then runs the app's system initialization and, in its
 * callback, requests the user profile. User returns null until that asynchronous request delivers
 * a result.
 */
using UnityEngine;
using Core.Base;

public class MyPageManager : MonoSingleton<MyPageManager> {

    private CUser m_MyPageCtrl;

    protected override void OnInitialize()
    {
        MonoSingleton<ResourceManager>.instance.unZip();

        CachedMonoSingleton<AppManager>.instance.SystemInitialize(()=> 
        {
            m_MyPageCtrl = new CUser();
            m_MyPageCtrl.getUserProfile(this,
                (CIUserProfile result) =>
                {
                    userProfile = result;
                });
        });

        base.OnInitialize();
    }

    CIUserProfile userProfile;

    public CIUserProfile User
    {
        get
        {
            if (userProfile != null) return userProfile;
            return null;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
