using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The nickname panel of a new player. Confirming closes it and calls the action with 1.
/// </summary>
public class CreateUser : MonoBehaviour
{
    public InputField NickName;

    public Button mConfirm;

    private Action<int> mAction;

    void Start()
    {
        mConfirm.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            if (mAction != null)
                mAction(1);
        });
    }

    public void SetAction(Action<int> action)
    {
        mAction = action;
    }
}
