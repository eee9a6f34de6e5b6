using UnityEngine;

/// <summary>
/// Behaviour with no logic of its own.
/// </summary>
public class IngameMapData : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
