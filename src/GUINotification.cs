/*
 * Holds the header, label and animator of one notification card, plus the isDonePlaying flag that
 * the queue polls.
 */
using UnityEngine;
using TMPro;

public class GUINotification : MonoBehaviour
{
    // UI
    public TMP_Text header;
    public TMP_Text label;

    // Animation
    public Animator anim;
    public bool isDonePlaying;
}
