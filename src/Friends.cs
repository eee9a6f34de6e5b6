/*
 * Makes the friend-list and friend-request toggles act as a pair. The one turned on is locked, and
 * the other is turned off and made clickable.
 */
using TorusNetworkLibrary;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Spine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventType = Spine.EventType;

public class Friends : MonoBehaviour
{
  public Toggle mFriendList;
  public Toggle mFriendRequest;

  void Start()
  {
    mFriendList.onValueChanged.AddListener((a) =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      ToggleValueChanged(mFriendList, mFriendRequest);
    });
    mFriendRequest.onValueChanged.AddListener((a) =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      ToggleValueChanged(mFriendRequest, mFriendList);
    });
  }

  void Update()
  {
  }

  private void ToggleValueChanged(Toggle focus, Toggle off)
  {
    if (focus.isOn)
    {
      focus.interactable = false;
      off.interactable = true;
      // This raises off's own listener, which calls back with off as focus. Off is now false, so
      // that call changes nothing.
      off.isOn = false;
    }
  }
}
