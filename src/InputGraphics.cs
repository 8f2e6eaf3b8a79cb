/*
 * Sprite sets for controller button prompts, assigned in the inspector: one Xbox layout each for
 * the 360 and One controllers, and a PlayStation layout for the PS4.
 */
using System;
using UnityEngine;

// Controller button sprites shown in prompts, per controller family
[Serializable]
public class InputGraphics
{
    [Serializable]
    public class Xbox
    {
        public Sprite A, X, Y, LB, RB, LT, RT, LeftStick, Right_Stick;
    }

    [Serializable]
    public class PlayStation
    {
        public Sprite Cross, Square, Triangle, L1, R1, L2, R2, LeftStick, Right_Stick;
    }

    public Xbox xbox360 = new Xbox();
    public Xbox xboxone = new Xbox();
    public PlayStation ps4 = new PlayStation();
}
