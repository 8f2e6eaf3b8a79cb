/*
 * Level entry that copies the level number, appeal and daily visitor count from one JSONLevel row.
 */
using System;
using UnityEngine;

[Serializable]
public class AppealLevel : Level
{
    public int appeal;
    public int dailyvisitors;
    public AppealLevel() { }

    public AppealLevel(JSONLevel i) {
        level = i.level;
        appeal = i.appeal;
        dailyvisitors = i.dailyvisitors;
    }
}
