/*
 * Holds one room's data and joins that room through TorusNetworkManager. SetRoomData copies a
 * RoomData into public fields and the title, and shows the password field only for protected
 * rooms. Confirm builds a JSON body with the room link, plus the typed password when needed, and
 * emits it as room.join. SetRoomData must run before Confirm is clicked, because the handler reads
 * roomData.
 */
using TorusNetworkLibrary;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoinRoom : MonoBehaviour
{
  public Text Title;
  public InputField Pwd;
  public Button Confirm;

  RoomData roomData;
  JObject tempemit = null;

  public string key;
  public string title;
  public int mode;
  public int isPlaying;
  public string max_count;
  public string current_count;
  public bool pwd;

  void Start()
  {
    Confirm.onClick.RemoveAllListeners();
    Confirm.onClick.AddListener(() =>
    {
      SoundManager.instance.PlayFXMakeSound(SoundManager.instance.Click);
      // Protected rooms need a non-blank password. With a blank one, the click only plays the
      // sound; nothing is emitted and the panel stays open.
      if (roomData.pwd)
      {
        if (CheckBlank())
        {
          if (isPlaying == 0)
          {
            tempemit = new JObject();
            tempemit.Add("link", roomData.key);
            tempemit.Add("pwd", Pwd.text);
            // Strips the CRLF breaks and two-space indent from the indented ToString output.
            // {"link": "k", "pwd": "p"} over four lines becomes {"link": "k","pwd": "p"} on one
            // line.
            string emit = tempemit.ToString().Replace("\r\n  ", string.Empty);
            emit = emit.Replace("\r\n}", "}");

            TorusNetworkManager.instance.mMyRoomkey = roomData.key;
            TorusNetworkManager.instance.EmitJson("room.join", emit);
            // The password is cleared once it has been sent.
            Pwd.text = string.Empty;
          }
          else
          {
            tempemit = new JObject();
            tempemit.Add("link", roomData.key);
            tempemit.Add("pwd", Pwd.text);
            string emit = tempemit.ToString().Replace("\r\n  ", string.Empty);
            emit = emit.Replace("\r\n}", "}");

            TorusNetworkManager.instance.mMyRoomkey = roomData.key;
            TorusNetworkManager.instance.EmitJson("room.join", emit);
            Pwd.text = string.Empty;
          }

          // After emitting, the panel hides and the loading indicator is turned off.
          if (gameObject.activeSelf)
          {
            gameObject.SetActive(false);
          }

          TorusNetworkManager.instance.ShowLoadingIndicator(false);
        }
      }
      else
      {
        if (isPlaying == 0)
        {
          tempemit = new JObject();
          tempemit.Add("link", roomData.key);
          string emit = tempemit.ToString().Replace("\r\n  ", string.Empty);
          emit = emit.Replace("\r\n}", "}");

          TorusNetworkManager.instance.mMyRoomkey = roomData.key;
          TorusNetworkManager.instance.EmitJson("room.join", emit);
        }
        else
        {
          tempemit = new JObject();
          tempemit.Add("link", roomData.key);
          string emit = tempemit.ToString().Replace("\r\n  ", string.Empty);
          emit = emit.Replace("\r\n}", "}");

          TorusNetworkManager.instance.mMyRoomkey = roomData.key;
          TorusNetworkManager.instance.EmitJson("room.join", emit);
        }

        if (gameObject.activeSelf)
        {
          gameObject.SetActive(false);
        }

        TorusNetworkManager.instance.ShowLoadingIndicator(false);
      }
    });


  }

  void OnDisable()
  {
    // A reopened panel starts with an empty password field.
    Pwd.text = string.Empty;
  }

  void Update()
  {

  }

  public bool CheckBlank()
  {
    // A password of only spaces trims to length 0 and counts as blank.
    if (Pwd.text.Trim().Length > 0)
    {
      return true;
    }

    return false;
  }

  public RoomData GetRoomData()
  {
    return roomData;
  }

  public void SetRoomData(RoomData data)
  {
    roomData = new RoomData();
    roomData = data;
    key = roomData.key;
    title = roomData.title;
    mode = roomData.mode;
    isPlaying = roomData.isplaying;
    max_count = roomData.max_count;
    current_count = roomData.current_count;
    pwd = roomData.pwd;

    Title.text = title;
    // The password field is visible only for rooms whose pwd flag is set.
    Pwd.gameObject.SetActive(roomData.pwd);
  }
}
