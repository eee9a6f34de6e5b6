using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dropped weapon. Its name is split on '~' and the second part labels the pick-up button, so the
/// name needs at least one '~'. All drops share the one GetItem button.
/// </summary>
public class DropItem : MonoBehaviour
{
    bool isFollow = false;
    Button GetItem;
    Transform PlayerPos;
    string[] nameParts;

    public int mMainTotalMagazineCount = 0;
    public int mSubTotalMagazineCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        isFollow = false;
        GetItem = TorusGameManager.instance.GetItem;
        nameParts = base.gameObject.name.Split('~');
        PlayerPos = TorusGameManager.instance.GetOwnPlayer().transform;

        // Removes the drop after 10 s if nobody picks it up.
        StartCoroutine(SelfDestroy());
    }

    // Update is called once per frame
    void Update()
    {
        if (isFollow)
        {
            // Keeps the button beside the own player, 0.5 right and 0.5 down.
            GetItem.gameObject.transform.position = new Vector3(PlayerPos.position.x + 0.5f, PlayerPos.position.y - 0.5f, 0);
        }
        

    }
    /// <summary>
    /// Hides the shared button when it is this drop's, the one the own player stands on.
    /// </summary>
    private void OnDestroy()
    {
        if (isFollow)
            GetItem.gameObject.SetActive(false);
        isFollow = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.CompareTo("OwnPlayer") == 0)
        {
            // A dead own player gets no pick-up button.
            if (!TorusGameManager.instance.GetOwnPlayer().isDead)
            {
                Debug.Log("Enter Hit DropWeapon : " + collision.gameObject.name);
                isFollow = true;
                GetItem.gameObject.SetActive(true);
                // The button is shared, so old listeners are removed and the drop stepped onto
                // owns the label and the click.
                GetItem.GetComponentInChildren<Text>(true).text = nameParts[1];
                GetItem.onClick.RemoveAllListeners();
                GetItem.onClick.AddListener(() =>
                {
                    ChangeGun();
                    GetItem.gameObject.SetActive(false);
                    Destroy(gameObject);
                });
                
            }
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag.CompareTo("OwnPlayer") == 0)
        {
            isFollow = false;
            GetItem.gameObject.SetActive(false);
        }
    }


    private void ChangeGun()
    {
        // Needs a BaseGun2 on this object; its uuid selects the gun, and the stored magazine
        // counts are passed along.
        TorusGameManager.instance.GetOwnPlayer().PickUpGunfromFloor(TorusGameManager.instance.GetOwnPlayer().GetCurrentBaseGun(this.gameObject.GetComponent<BaseGun2>().uuid), true, gameObject.name, mMainTotalMagazineCount, mSubTotalMagazineCount, false);
    }
    IEnumerator SelfDestroy()
    {
        yield return new WaitForSeconds(10.0f);

        if (isFollow)
            GetItem.gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
