// Stand-in for Unity's API: UnityEngine.LayerMask, and the project's tags and layers read from
// ProjectSettings/TagManager.txt (lines `tag NAME` and `layer INDEX NAME`) next to Unity's built-in ones.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's LayerMask, this one holds no mask value and offers only NameToLayer.
    /// </summary>
    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => TagManager.NameToLayer(layerName);
    }

    internal static class TagManager
    {
        static HashSet<string> s_Tags;
        static string[] s_Layers;

        static void Load()
        {
            s_Tags = new HashSet<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
            s_Layers = new string[32];
            s_Layers[0] = "Default";
            s_Layers[1] = "TransparentFX";
            s_Layers[2] = "Ignore Raycast";
            s_Layers[4] = "Water";
            s_Layers[5] = "UI";
            var file = Path.Combine(Application.dataPath, "ProjectSettings", "TagManager.txt");
            if (!File.Exists(file)) return;
            foreach (var raw in File.ReadAllLines(file))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("tag ")) s_Tags.Add(line.Substring(4).Trim());
                else if (line.StartsWith("layer "))
                {
                    var rest = line.Substring(6).Trim();
                    int sp = rest.IndexOf(' ');
                    if (sp > 0 && int.TryParse(rest.Substring(0, sp), out int index) && index >= 0 && index < 32)
                        s_Layers[index] = rest.Substring(sp + 1).Trim();
                }
            }
        }

        internal static void Reset() { s_Tags = null; s_Layers = null; }

        internal static bool IsTag(string tag)
        {
            if (s_Tags == null) Load();
            return tag != null && s_Tags.Contains(tag);
        }

        internal static int NameToLayer(string name)
        {
            if (s_Layers == null) Load();
            return Array.IndexOf(s_Layers, name);
        }
    }
}
