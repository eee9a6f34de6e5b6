using UnityEngine;

//게임오브젝트에 부착되는 캐릭터 스킨
//보통 캐릭터(ZombieCharacter)안에 부착된 [CharacterSkin]를 참초하게됨
public class CharacterSkin : MonoBehaviour
{
    /// <summary>
    /// Identifies this skin.
    /// </summary>
    public string uuid;
    public string mName;
    public string mImageName;
    public Sprite mShopImage;
    public Sprite mInvenImage;
    public string mShopDescription;
    /// <summary>
    /// Price shown in the shop for this skin.
    /// </summary>
    public int mCost;

    public WEAPONTYPE mWeaponType;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
