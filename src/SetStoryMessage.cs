/*
 * Handles the addmessage tag by adding a line with an icon, a speaker name and message text to the
 * story message list. The command ends once the icon has loaded and the line has been added.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetStoryMessage : ICommand, IPreCommand {
	
	bool isEnd = true;
	public string Tag{
		get{ return "addmessage"; }
	}
	public bool IsEnd{
		get{return isEnd;}
	}
	
	public void PreCommand(Dictionary<string, string> command)
	{
	}
	
	public void Command(Dictionary<string, string> command){
			isEnd = false;
			string name = CommandController.GetCommand ("name", command, string.Empty);
			string message = CommandController.GetCommand ("message", command, string.Empty);
			string resource = CommandController.GetCommand ("resource", command, string.Empty);
			ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(name), "[addmessage] nameが指定されていません。", delegate(bool Condition) {
				if(!Condition)
				{
					isEnd = true;
				}
			});
			ScenarioManager.instance.ScriptErrorCheck (!string.IsNullOrEmpty(message), "[addmessage] messageが指定されていません。", delegate(bool Condition) {
				if(!Condition)
				{
					isEnd = true;
				}
			});

			// With no resource given, the icon is the player's own face avatar, loaded after a
			// clothing-list request; otherwise the named sprite is loaded from the asset bundles.
			if(string.IsNullOrEmpty(resource))
			{
				var closet = new CCloset ();
				// isEnd turns true only inside the nested callbacks, so the command stays open
				// until both the clothing request and the avatar load have returned.
				closet.GetClothingList(ScenarioManager.instance, 2, 0, 1, 1, delegate(List<CIUserClothing> result) {
					List<string> AvatarItemList = new List<string>();
					result.ForEach(delegate(CIUserClothing obj) {
						AvatarItemList.Add(obj.id.ToString());
					});
					AvatarManager.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female,delegate(Sprite spr) {
						ScenarioManager.instance.UI.StoryMessage.Add(spr, name, message);
						isEnd = true;
					});
				});
			}
			else
			{
				LoadAssetBundle.instance.LoadSprite(resource, delegate(Sprite icon) {
					ScenarioManager.instance.UI.StoryMessage.Add(icon, name, message);
					isEnd = true;
				});
			}
	}
}
