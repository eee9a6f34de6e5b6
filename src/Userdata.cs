/*
 * Plain per-player fields: identity, level, grade, team, ready and host flags.
 */
using UnityEngine;

public class Userdata
{
    public string sockerid;
    public string nickname;
    public int lvl;
    public int grade;
    public int team;
    public bool isReady;
    public bool isHost;
}
