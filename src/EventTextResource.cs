/*
 * Turns a bundled JSON text asset into a flat list of scene text entries. GetEventText parses the
 * whole document into EventStandData, then copies each entry's text and text_id, in order, into a
 * new EventSceneText, leaving event_id behind.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class EventTextResource : MonoBehaviour
{
    public class EventStandData
    {
        public List<EventTextList> scene_text { get; set; }
        public class EventTextList
        {
            public string event_id { get; set; }
            public string text_id { get; set; }
            public string text { get; set; }
        }
    }

    //とってくる時はこっち
    public class EventSceneText
    {
        public string text { get; set; }
        public string text_id { get; set; }
    }


    /// <summary>
    /// If the JSON has no scene_text list, asset_head is null and the ForEach call throws; an empty
    /// list yields an empty result.
    /// </summary>
    public static List<EventSceneText> GetEventText(TextAsset asset)
    {
        EventStandData event_stand = JsonMapper.ToObject<EventStandData>(asset.text);
        var asset_head = event_stand.scene_text;

        List<EventSceneText> text_list = new List<EventSceneText>();
        asset_head.ForEach(
            (obj) => {
                EventSceneText ess_obj = new EventSceneText();
                ess_obj.text = obj.text;
                ess_obj.text_id = obj.text_id;
                text_list.Add(ess_obj);
            }
            );
        return text_list;
    }
}
