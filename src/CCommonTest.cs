/*
 * Runs one CCommon call, picked by testType, as an integration test once the app's system
 * initialization calls back. Inside that callback a fresh CCommon is made, and the branch matching
 * testType issues its call with this component as the first argument. The call's result is turned
 * into IntegrationTest.Pass or Fail. The branches compare against different enum values, so
 * exactly one runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCommonTest : MonoBehaviour
{
    
	public enum eTestType
	{
		DownloadResourceMaster,
		getDiffResourceList,
		getLastResourceRevision,
		DownloadAllMaster,
		DownloadAllUserData,
		RefreshUserProfile,
	}

    /// <summary>
    /// Chooses the single API call Start exercises; set it in the inspector before play.
    /// </summary>
    public eTestType testType;   

	private void Start(){

		AppManager.instance.SystemInitialize(() => {

			CCommon com = new CCommon();

			if(testType == eTestType.DownloadResourceMaster){
				com.DownloadResourceMaster(this, (bool result, string code) => {
					if(result) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}

			// Passes 1 as the second argument; any non-null list passes the test, including an
			// empty one.
			if(testType == eTestType.getDiffResourceList){
				com.getDiffResourceList(this, 1, (List<CIUserResource> result) => {
					if(result != null) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}

			if(testType == eTestType.getLastResourceRevision){
				// A returned revision of 0 fails the test; any other value, negative ones
				// included, passes.
				com.getLastResourceRevision(this, (int result) => {
					if(result != 0) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}

			if(testType == eTestType.DownloadAllMaster){
				// These CSV table names are handed to DownloadAllMaster as one list; only the
				// callback's bool decides the outcome, and the returned string is ignored.
				List<string> tables = new List<string>();
				tables.Add("m_character.csv");
				tables.Add("m_clothing.csv");
				tables.Add("m_episode.csv");
				tables.Add("m_event.csv");
				tables.Add("m_first_name.csv");
				tables.Add("m_furniture.csv");
				tables.Add("m_gacha.csv");
				tables.Add("m_gacha_bonus.csv");
				tables.Add("m_gacha_rarity.csv");
				tables.Add("m_gacha_reward.csv");
				tables.Add("m_game_appellation.csv");
				tables.Add("m_game_rank_reward.csv");
				tables.Add("m_help.csv");
				tables.Add("m_invitation.csv");
				tables.Add("m_item.csv");
				tables.Add("m_last_name.csv");
				tables.Add("m_login.csv");
				tables.Add("m_present.csv");
				tables.Add("m_reward.csv");
				tables.Add("m_scenario_info.csv");
				tables.Add("m_shop.csv");
				tables.Add("m_still.csv");
				tables.Add("m_store.csv");
				tables.Add("m_talk.csv");
				tables.Add("m_talk_detail.csv");
				tables.Add("m_voice.csv");
				tables.Add("m_game_score_offset.csv");
				tables.Add("m_user_initial.csv");
				
				com.DownloadAllMaster(this, tables, (bool result, string data) => {
					if(result) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}

			if(testType == eTestType.DownloadAllUserData){
				com.DownloadAllUserData(this, (bool result, string data) => {
					if(result) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}
                
			if(testType == eTestType.RefreshUserProfile){
				com.RefreshUserProfile(this, (bool result) => {
					if(result) IntegrationTest.Pass();
					else IntegrationTest.Fail();
				});
			}
		});
    }
}
