/*
 * Makes itself the current preview, so the next spawn destroys it.
 */
using UnityEngine;

public class DestroyPrefabs : MonoBehaviour
{
	private void Start()
	{
		CreateNewObject.curObj = gameObject;
	}
}
