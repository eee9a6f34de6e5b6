/*
 * Forwards the round time and each team's score to three CustomFontText fields. SetReleaseScore
 * resets them to zero time, zero scores and a white time colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCtrl : MonoBehaviour
{
    public CustomFontText RoundToTime;
    public CustomFontText RedTeamScore;
    public CustomFontText BlueTeamScore;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetTime(int _time)
    {
        RoundToTime.SetTime(_time);
    }

    public void SetTimeChangeColor(Color _color)
    {
        RoundToTime.ChangeTextColor(_color);
    }

    public void SetRedTeamScore(int _score)
    {
        RedTeamScore.SetText(_score.ToString());
    }

    public void SetBlueTeamScore(int _score)
    {
        BlueTeamScore.SetText(_score.ToString());
    }

    public void SetReleaseScore()
    {
        SetTime(0);

        SetRedTeamScore(0);
        SetBlueTeamScore(0);

        SetTimeChangeColor(new Color(1f,1f,1f));
    }
}
