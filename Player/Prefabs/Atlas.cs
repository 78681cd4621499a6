// What the atlas textures under Resources hold: the sprites the game's own AtlasTable lists for each atlas path.
using Core.Atlas;
using UnityEngine;

namespace Player.Prefabs
{
    public static class Atlas
    {
        /// <summary>Registers every atlas of AtlasTable.AtlasPathTable ("Atlas/NN_Folder/name" -> AtlasTable._Folder.AtlasTablename).</summary>
        public static void Register()
        {
            foreach (var path in AtlasTable.AtlasPathTable)
            {
                var parts = path.Split('/');
                var table = typeof(AtlasTable).GetNestedType("_" + parts[1].Substring(parts[1].IndexOf('_') + 1));
                var names = table == null ? null : table.GetField("AtlasTable" + parts[2]);
                if (names != null) Resources.RegisterAtlas(path, (string[])names.GetValue(null));
            }
        }
    }
}
