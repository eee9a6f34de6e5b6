using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the result table. Name doubles as the occupied marker that GameResultPage checks.
/// </summary>
public class GameResultSlot : MonoBehaviour
{
    public Text Name;
    public Text Kill;
    public Text Death;
    public Text Point;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
