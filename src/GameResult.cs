using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stays active for delay seconds, then disables itself. Disabling it for any reason ends the game
/// on the network manager.
/// </summary>
public class GameResult : MonoBehaviour
{
    public float delay;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Runs whenever the object is disabled, whether by the timer or by anything else.
    /// </summary>
    private void OnDisable()
    {
        TorusNetworkManager.instance.EndGame();
    }

    private void OnEnable()
    {
        StartCoroutine(Destroy());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(delay);
        this.gameObject.SetActive(false);
    }
}
