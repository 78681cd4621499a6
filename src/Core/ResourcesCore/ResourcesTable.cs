/*
 * Looks up an atlas path by using the enum value's position as an index into the parallel string
 * array.
 */
using UnityEngine;

namespace Core.ResourcesCore
{
    //Resources用のテーブル
    public static class ResourcesTable
    {
        //Resourcesのパステーブル
        public static string[] ResourcePathTable = {
            //Atlas
            "Atlas/Chara",
            "Atlas/NotFolder",
            "Atlas/Room",
            "Atlas/UI",
        };

        //Resourcesパス列挙型
        public enum eResourcePath
        {
            //Atlas
            Resources_Atlas_Chara,
            Resources_Atlas_NotFolder,
            Resources_Atlas_Room,
            Resources_Atlas_UI,
        }

        //Resourcesのパスを返す
        public static string GetResourcesPath(eResourcePath resource)
        {
            // Resources_Atlas_Room casts to 2 and returns "Atlas/Room"; any value outside 0 to 3
            // throws IndexOutOfRangeException.
            return ResourcePathTable[ (int) resource ];
        }
    }
}
