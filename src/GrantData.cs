/*
 * Accumulates the rewards and record changes given to a user: experience, gold, cash, kills,
 * deaths, score, wins and losses, all starting at zero. Each Add method adds its argument to one
 * counter, so a negative value subtracts and repeated calls sum. No method checks for overflow.
 */
using UnityEngine;

/// <summary>
/// 경험치, 코인, 캐시, 개인 K:D, 개인 점수, 개인 승패 등 유저에게 부여된 경험치와 유저 정보를 목적으로 하는 클래스입니다.
/// </summary>
[SerializeField]
public class GrantData
{
    public int _addexp;
    public int _addgold;
    public int _addcash;
    public int _addkill;
    public int _adddeath;
    public int _addscore;
    public int _addwin;
    public int _addlose;

    public GrantData()
    {
        _addexp = 0;
        _addgold = 0;
        _addcash = 0;
        _addkill = 0;
        _adddeath = 0;
        _addscore = 0;
        _addwin = 0;
        _addlose = 0;
    }
    public void AddExp(int add)
    {
        _addexp += add;
    }

    public void AddGold(int add)
    {
        _addgold += add;
    }

    public void AddCash(int add)
    {
        _addcash += add;
    }

    public void AddKill(int add)
    {
        _addkill += add;
    }
    public void AddDeath(int add)
    {
        _adddeath += add;
    }
    public void AddScore(int add)
    {
        _addscore += add;
    }
    public void AddWin(int add)
    {
        _addwin += add;
    }
    public void AddLose(int add)
    {
        _addlose += add;
    }

}
