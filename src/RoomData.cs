/*
 * Holds one room's listing fields. Player counts are strings, while mode and the playing flags are
 * ints.
 */
using UnityEngine;

public class RoomData
{

    public string key;
    public string title;
    public int mode;
    public string state;
    public string max_count;
    public string current_count;
    public bool pwd;
    public string map;
    public int isplaying;
    public int isIntrudeble;
}
