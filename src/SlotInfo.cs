/*
 * Holds one member slot's UI for the room screen: isOn marks the slot as occupied, mSocketID ties
 * it to a member, and SetHost and SetReady show or hide the marker objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlotInfo : MonoBehaviour
{
    public bool isOn = false;
    public Text mName;
    public Text mLevel;
    public Image mMMR;
    public Image mBG;
    public GameObject isReady;
    public GameObject isHost;
    public string mSocketID;

    void Start ()
    {
        // isOn starts false whatever the inspector set.
        isOn = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void SetHost(bool _isHost)
    {
        isHost.gameObject.SetActive(_isHost);
    }
    public void SetReady(bool _isready)
    {
        isReady.gameObject.SetActive(_isready);
    }

    public string GetSocketID()
    {
        return mSocketID;
    }
}
