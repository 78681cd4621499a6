/*
 * Runs one CUser API call, picked by testType, as an integration test after the app's system
 * initialization calls back. The switch calls the matching private method. Each method builds a
 * new CUser, passes this component as the first argument and maps the callback's result to
 * IntegrationTest.Pass or Fail. Two tests chain requests: registration fetches a key before
 * registering, and the initial-avatar test fetches candidates before submitting one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;


public class CUserTest : MonoBehaviour
{
    
	public enum eTestType
	{
		UserRegist,
		setTutorialClear,
		selectUserInitialAvatar,
		getGuestInfo,
		setUserStoryResource,
		publishMigrationCode,
		getUserLoginBonus,
		getUserNewInformations,
		setUserName,
		setUserBirthday,
		setPaymentBirthday,
	}

    public eTestType testType;   

	private void Start(){
        
		AppManager.instance.SystemInitialize(() => {

			switch (testType){
				case eTestType.UserRegist: UserRegist(); break;
				case eTestType.setTutorialClear: setTutorialClear(); break;
				case eTestType.selectUserInitialAvatar: selectUserInitialAvatar(); break;
                case eTestType.getGuestInfo: getGuestInfo(); break;
                case eTestType.setUserStoryResource: setUserStoryResource(); break;
                case eTestType.publishMigrationCode: publishMigrationCode(); break;
                case eTestType.getUserLoginBonus: getUserLoginBonus(); break;
				case eTestType.getUserNewInformations: getUserNewInformations(); break;
                case eTestType.setUserName: setUserName(); break;
                case eTestType.setUserBirthday: setUserBirthday(); break;
				case eTestType.setPaymentBirthday: setPaymentBirthday(); break;
			}
		});
			}

	/// <summary>
	/// A null or empty key fails at once without calling userRegist; otherwise the key is handed to
	/// userRegist and its bool decides the outcome.
	/// </summary>
	private void UserRegist(){
		
		CUser user = new CUser();
		user.getUserRegistKey(this, (key) => {
			
			if(string.IsNullOrEmpty(key)){
				IntegrationTest.Fail();
				return;
			}

			user.userRegist(this, key, (result) => {
				if(result){
					IntegrationTest.Pass();
				}else{
					IntegrationTest.Fail();
				}
			});
		});
	}

	private void setTutorialClear(){
		CUser user = new CUser();
		user.setTutorialClear(this, (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});	
	}

	private void selectUserInitialAvatar(){
		
		CUser user = new CUser();

		List<CIUserInitialAvatar> dataList = new List<CIUserInitialAvatar>();

		// Requests initial avatars with 3 as argument, then copies category, type and id of the
		// first returned entry into a new object and submits it as a one-element list.
		user.GetUserInitialAvatar(this, 3, (InitialData) => {
			CIUserInitialAvatar work = new CIUserInitialAvatar();
			work.category = InitialData[0].category;
			work.type = InitialData[0].type;
			work.id = InitialData[0].id;
			dataList.Add(work);
			
			user.selectUserInitialAvatar(this, dataList, (result) => {
				if(result) IntegrationTest.Pass();
				else IntegrationTest.Fail();
			});
		});
	}

	private void getGuestInfo(){
		
		CUser user = new CUser();
		user.getGuestInfo(this, (result) => {
			if(result != null) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	private void setUserStoryResource(){
		
		CUser user = new CUser();
		List<string> resource_list = new List<string>();
		// Sends a single resource file name; the callback's bool decides pass or fail.
		resource_list.Add("110000011.unity3d");
		
		user.setUserStoryResource(this, resource_list, (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	private void publishMigrationCode(){
		
		CUser user = new CUser();
		user.publishMigrationCode(this, (result) => {
			// Passes only when a non-empty migration code string comes back.
			if(!string.IsNullOrEmpty(result)) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	private void getUserLoginBonus(){
		
		CUser user = new CUser();
		user.getUserLoginBonus(this, (result) => {
			if(result != null) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	void getUserNewInformations(){
		
		CUser user = new CUser();
		user.getUserNewInformations(this, (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	void setUserName(){
		
		CUser user = new CUser();
		// Sends the fixed name parts "API" and "テスト".
		user.setUserName(this, "API", "テスト", (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	void setUserBirthday(){
		
		CUser user = new CUser();
		// Fixed inputs year 1990, month 1, day 1; setPaymentBirthday below takes only year and
		// month.
		user.setUserBirthday(this, 1990, 1, 1, (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}

	void setPaymentBirthday(){
		
		CUser user = new CUser();
		user.setPaymentBirthday(this, 1990, 1, (result) => {
			if(result) IntegrationTest.Pass();
			else IntegrationTest.Fail();
		});
	}
}
