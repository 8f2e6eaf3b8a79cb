using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;
using Shopkeeper;

namespace Shopkeeper
{
    /// <summary>
    /// TextMeshPro sprite tags for inline glyphs, referenced by index into the sprite asset of the
    /// text that shows them.
    /// </summary>
    class InlineGraphic
    { // https://fontawesome.com/icons

        /// <summary>
        /// Names sharing an index produce the identical tag, so they show the same sprite from a
        /// given asset. The fields are static and writable, so an assignment changes the tag for
        /// every later use.
        /// </summary>
        public static string xbox_a = "<sprite=0>";
        public static string ps_cross = "<sprite=0>";
        public static string mouse_left = "<sprite=0>";

        public static string xbox_b = "<sprite=1>";
        public static string ps_circle = "<sprite=1>";
        public static string key_esc = "<sprite=1>";

        public static string xbox_x = "<sprite=2>";
        public static string ps_square = "<sprite=2>";
        public static string mouse_right = "<sprite=2>";

        public static string xbox_y = "<sprite=3>";
        public static string ps_triangle = "<sprite=3>";
        public static string key_tab = "<sprite=3>";

        public static string leftstick = "<sprite=4>";
        public static string arrowkeys = "<sprite=4>";

        public static string rightstick = "<sprite=5>";
        public static string mouse_middle = "<sprite=5>";

        /// <summary>
        /// Indexes 6 to 8 are not referenced here.
        /// </summary>
        public static string heart = "<sprite=9>";
        public static string emoji_sad = "<sprite=10>";
        public static string emoji_neutral = "<sprite=11>";
        public static string emoji_happy = "<sprite=12>";

        public static string shopbuilder = "<sprite=13>";
        public static string buy = "<sprite=14>";
        public static string coin = "<sprite=15>";
    }
    /// <summary>
    /// Sprites loaded from Resources/Icons when the class is first used. Resources.Load returns
    /// null for a missing path and must run on Unity's main thread.
    /// </summary>
    class Icon
    {
        public static Sprite accept = Resources.Load<Sprite>("Icons/icon_accept");
        /// <summary>
        /// Game.GetItemIcon falls back to this for unknown keys.
        /// </summary>
        public static Sprite cancel = Resources.Load<Sprite>("Icons/icon_cancel");
        /// <summary>
        /// Field names do not always match the file: buyItems loads icon_coin, inventory
        /// icon_chest, trade icon_pouch and layout icon_plans.
        /// </summary>
        public static Sprite buyItems = Resources.Load<Sprite>("Icons/icon_coin");
        public static Sprite inventory = Resources.Load<Sprite>("Icons/icon_chest");
        public static Sprite trade = Resources.Load<Sprite>("Icons/icon_pouch");
        public static Sprite upgrade = Resources.Load<Sprite>("Icons/icon_upgrade");
        public static Sprite unlock = Resources.Load<Sprite>("Icons/icon_unlock");
        public static Sprite objectives = Resources.Load<Sprite>("Icons/icon_objectives");
        public static Sprite layout = Resources.Load<Sprite>("Icons/icon_plans");
        public static Sprite floor = Resources.Load<Sprite>("Icons/icon_floor");
        public static Sprite wall = Resources.Load<Sprite>("Icons/icon_wall");
        public static Sprite entrance = Resources.Load<Sprite>("Icons/icon_entrance");
        public static Sprite axe = Resources.Load<Sprite>("Icons/icon_axe");
        public static Sprite bread = Resources.Load<Sprite>("Icons/icon_bread");
        public static Sprite cheese = Resources.Load<Sprite>("Icons/icon_cheese");
        public static Sprite grain = Resources.Load<Sprite>("Icons/icon_grain");
        public static Sprite hammer = Resources.Load<Sprite>("Icons/icon_hammer");
        public static Sprite iron = Resources.Load<Sprite>("Icons/icon_iron");
        public static Sprite shoes = Resources.Load<Sprite>("Icons/icon_shoes");
        public static Sprite tunic = Resources.Load<Sprite>("Icons/icon_tunic");
        public static Sprite wood = Resources.Load<Sprite>("Icons/icon_wood");

        public static Sprite linen = Resources.Load<Sprite>("Icons/icon_linen");
        public static Sprite sword = Resources.Load<Sprite>("Icons/icon_sword");
        public static Sprite apple = Resources.Load<Sprite>("Icons/icon_apple");
        public static Sprite trousers = Resources.Load<Sprite>("Icons/icon_trousers");
        public static Sprite silk = Resources.Load<Sprite>("Icons/icon_silk");
        public static Sprite turf = Resources.Load<Sprite>("Icons/icon_turf");
        public static Sprite pitchfork = Resources.Load<Sprite>("Icons/icon_pitchfork");

        public static Sprite dress = Resources.Load<Sprite>("Icons/icon_dress");
        public static Sprite spade = Resources.Load<Sprite>("Icons/icon_spade");
        public static Sprite clogs = Resources.Load<Sprite>("Icons/icon_clogs");
        public static Sprite meat = Resources.Load<Sprite>("Icons/icon_meat");
        /// <summary>
        /// Loads icon_artichoke. Game.GetItemIcon returns it for the vegetable key.
        /// </summary>
        public static Sprite vegetable = Resources.Load<Sprite>("Icons/icon_artichoke");

        public static Sprite events = Resources.Load<Sprite>("Icons/icon_events");

        public static Sprite winter = Resources.Load<Sprite>("Icons/icon_winter");
        public static Sprite spring = Resources.Load<Sprite>("Icons/icon_spring");
        public static Sprite summer = Resources.Load<Sprite>("Icons/icon_summer");
        /// <summary>
        /// Named autumn, while the Season value Game uses is Fall.
        /// </summary>
        public static Sprite autumn = Resources.Load<Sprite>("Icons/icon_autumn");
        public static Sprite war = Resources.Load<Sprite>("Icons/icon_war");
    }
}
