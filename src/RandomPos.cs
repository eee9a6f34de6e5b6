using UnityEngine;

// Token: 0x02000118 RID: 280
public class RandomPos : MonoBehaviour
{
	// Token: 0x0600072E RID: 1838 RVA: 0x00002050 File Offset: 0x00000250
	private void Start()
	{
	}

	// Token: 0x0600072F RID: 1839 RVA: 0x00002050 File Offset: 0x00000250
	private void Update()
	{
	}
}
