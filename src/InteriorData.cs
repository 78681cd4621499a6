/*
 * LitJson mapping target whose data object carries x and y as strings.
 */
using LitJson;

public class InteriorData
{

    public Data data { get; set; }
    public class Data
    {
        public string x { get; set; }
        public string y { get; set; }
    }
}
