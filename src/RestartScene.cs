/*
 * After Start, a coroutine waits two seconds and then loads the scene named "SampleScene" by name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartScene : MonoBehaviour
{
	private void Start()
	{
		base.StartCoroutine(this.SceneChange());
	}

	private void Update()
	{
	}

	private IEnumerator SceneChange()
	{
		yield return new WaitForSeconds(2f);
		SceneManager.LoadScene("SampleScene");
		yield break;
	}
}
