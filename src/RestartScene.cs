using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Token: 0x02000119 RID: 281
public class RestartScene : MonoBehaviour
{
	// Token: 0x06000731 RID: 1841 RVA: 0x00015635 File Offset: 0x00013835
	private void Start()
	{
		base.StartCoroutine(this.SceneChange());
	}

	// Token: 0x06000732 RID: 1842 RVA: 0x00002050 File Offset: 0x00000250
	private void Update()
	{
	}

	// Token: 0x06000733 RID: 1843 RVA: 0x00015644 File Offset: 0x00013844
	private IEnumerator SceneChange()
	{
		// Scene time is used, so a Time.timeScale of 0 holds the reload indefinitely.
		yield return new WaitForSeconds(2f);
		SceneManager.LoadScene("SampleScene");
		yield break;
	}
}
