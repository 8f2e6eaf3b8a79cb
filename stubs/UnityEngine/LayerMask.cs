// Stand-in for UnityEngine.LayerMask with the project's fixed layer table (Interactable 9, Wall 11, Floor 12, ...).
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            // Names come from this fixed table; Unity reads them from the project's layer
            // settings.
            string[] table = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
                "Player", "Interactable", "Preview", "Wall", "Floor", "Door", "DoorFrame", "NPC" };
            Array.Copy(table, names, table.Length);
        }

        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
