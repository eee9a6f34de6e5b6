/*
 * Holds a serializable user profile that SetData fills from a Json.NET object. Each field is read
 * from the key of the same name.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

[System.Serializable]
public class UserInfo
{
    public string userNickname;
    public int userLevel;
    public int userCoin;
    public int userCash;

    public int userKill;
    public int userDeath;
    public int userScore;
    public int userWin;
    public int userLose;

    /// <summary>
    /// Overwrites every field, so keys must match the field names exactly.
    /// </summary>
    public void SetData(JObject data)
    {
        userNickname = data["userNickname"].Value<string>();
        userLevel = data["userLevel"].Value<int>();
        userCoin = data["userCoin"].Value<int>();
        userCash = data["userCash"].Value<int>();

        userKill =data["userKill"].Value<int>();
        userDeath =data["userDeath"].Value<int>();
        userScore = data["userScore"].Value<int>();
        userWin = data["userWin"].Value<int>();
        userLose = data["userLose"].Value<int>();
    }
}
