using UnityEngine;
using UnityEngine.UI;

public class CustomFontText : MonoBehaviour
{
    public Text mText = null;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetText(string _text)
    {
        mText.text = _text;
    }

    /// <summary>
    /// Formats seconds as mm:ss, e.g. 125 gives "02:05". Minutes are not capped, so 3600 gives
    /// "60:00".
    /// </summary>
    public void SetTime(int _time)
    {
        int _min = (int)Mathf.Floor(_time / 60);
        int _sec = (int)Mathf.Floor(_time % 60);

        string.Format("{0:D2}", _min);

        mText.text = string.Format("{0:D2}", _min) + ":" + string.Format("{0:D2}", _sec);
    }

    public void ChangeTextColor(Color _color)
    {
        mText.color = _color;
    }
}
