using UnityEngine;

/// <summary>
/// Component with empty Unity lifecycle hooks; it loads nothing and holds no state.
/// </summary>
public class ResourceLoadManager : MonoBehaviour
{



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
