/*
 * Holds a message layout as plain data: a spacing value and a list of Datum entries. Each entry
 * carries content, alignment, size, color, dimensions, two ids and an optional Action of four
 * string values, and nothing here computes or checks them.
 */
using System.Collections.Generic;

public class TextMessageData
{
    public int spacing { get; set; }
    public List<Datum> data { get; set; }

    public enum eType
    {
        text,
        img,
        box,
        button,
    }

    public enum eAlignment
    {
        left,
        center,
        right,
    }

    public class Action
    {
        public string action_type { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string value3 { get; set; }
        public string value4 { get; set; }
    }

    public class Datum
    {
        /// <summary>
        /// Kept as a string; no field here is typed with eType or eAlignment.
        /// </summary>
        public string type { get; set; }
        public string value { get; set; }
        public string alignment { get; set; }
        public int textsize { get; set; }
        public string color { get; set; }
        public Action action { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public int gachaid { get; set; }
        public int eventid { get; set; }
    }
}
