using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's room list: one row per room, copied from mRoomPrefab under mContent. A row names its
/// parts by child name: Texts "Title", "Mode", "Map" and "Count" (current/max), and the icons
/// "Lock" (password room) and "Playing" (match running). Clicking a row opens the join dialog
/// mJoinRoom for its room.
/// </summary>
public class GenerateRoom : MonoBehaviour
{
    public GameObject mRoomPrefab;
    public Transform mContent;
    public JoinRoom mJoinRoom;

    // Mode labels by RoomData.mode, as the waiting room's mode pages read.
    static readonly string[] MODE_NAMES = { "데스매치", "폭파미션" };

    /// <summary>
    /// Replaces the rows with one per room of _rooms, in list order. Each row is named by the
    /// room's key.
    /// </summary>
    public void SetRoom(List<RoomData> _rooms)
    {
        // Old rows are hidden at once, because Destroy only takes effect at the end of the frame and
        // the list's scroll extent is read right after this.
        for (int i = mContent.childCount - 1; i >= 0; --i)
        {
            GameObject old = mContent.GetChild(i).gameObject;
            if (old == mRoomPrefab)
                continue;
            old.SetActive(false);
            Destroy(old);
        }

        for (int i = 0; i < _rooms.Count; ++i)
        {
            RoomData room = _rooms[i];
            GameObject row = Instantiate(mRoomPrefab, mContent);
            row.name = room.key;

            row.transform.Find("Title").GetComponent<Text>().text = room.title;
            row.transform.Find("Mode").GetComponent<Text>().text =
                (room.mode >= 0 && room.mode < MODE_NAMES.Length) ? MODE_NAMES[room.mode] : string.Empty;
            row.transform.Find("Map").GetComponent<Text>().text = room.map;
            row.transform.Find("Count").GetComponent<Text>().text = string.Format("{0}/{1}", room.current_count, room.max_count);
            row.transform.Find("Lock").gameObject.SetActive(room.pwd);
            row.transform.Find("Playing").gameObject.SetActive(room.isplaying != 0);

            row.GetComponent<Button>().onClick.AddListener(() =>
            {
                mJoinRoom.gameObject.SetActive(true);
                mJoinRoom.SetRoomData(room);
            });
            row.SetActive(true);
        }
    }
}
