using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Holds only a static reference to the last instance that awoke.
/// </summary>
public class DataLoadManager : MonoBehaviour
{
    public static DataLoadManager instance = null;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
