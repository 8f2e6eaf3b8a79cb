/*
 * Serializable record of a level number and whether it is unlocked.
 */
using System;

[Serializable]
public class Level
{
    public int level;
    public bool unlocked;
}
