using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's dialogue panel: it shows one line of the commander's dialogue, and a tap on it
/// runs the action set for that line. AWP_Obj, BENELLI_Obj and M249_Obj are the weapon icons shown
/// with the lines that hand over a gun.
/// </summary>
public class Tutorial_Panel : MonoBehaviour
{
    public Text mText;
    public Button mButton;

    public GameObject AWP_Obj;
    public GameObject BENELLI_Obj;
    public GameObject M249_Obj;

    private Action mAction;

    void Awake()
    {
        mButton.onClick.AddListener(OnTap);
    }

    public void SetText(string text)
    {
        mText.text = text;
    }

    /// <summary>
    /// Replaces the action of the next tap.
    /// </summary>
    public void SetAction(Action action)
    {
        mAction = action;
    }

    void OnTap()
    {
        // The action is kept after it runs: it usually sets the next line's action itself, which
        // must not be cleared afterwards.
        if (mAction != null)
        {
            mAction();
        }
    }
}
