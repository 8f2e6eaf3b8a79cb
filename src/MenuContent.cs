using UnityEngine;

// One part of a menu tab's page (options list, preview); the tab shows or hides its contents together
public class MenuContent : MonoBehaviour
{
}
