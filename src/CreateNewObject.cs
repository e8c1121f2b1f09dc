/*
 * Spawns each falling figure plus a preview of the next one, each tinted with a random color. The
 * index and color chosen for the preview are kept in rnd and rndColor, so the next spawn takes the
 * same entry from figure, which must therefore line up with figure2. A spawn runs when a landed
 * figure sets GameVariables.canCreateNewObject, and it adds to the score and the speed counter.
 */
using System;
using UnityEngine;


public class CreateNewObject : MonoBehaviour {
    public GameObject[] figure;
	public GameObject[] figure2;
	public static GameObject curObj;

	private int rnd;
	private int rndColor;
	private GameObject newObj;

	private Color[] colors = new Color[] {Color.green, Color.red, Color.yellow, Color.magenta, Color.cyan, Color.white};

	private void Start()
	{
		newObj = Instantiate(figure[UnityEngine.Random.Range(0, figure2.Length)],
			new Vector3(4f, GameVariables.field_height, GameVariables.zCoord),
			Quaternion.identity) as GameObject;
		ApplyRandomColor(newObj, colors[UnityEngine.Random.Range(0,colors.Length)]);

		rnd = UnityEngine.Random.Range(0, figure2.Length);
		rndColor = UnityEngine.Random.Range(0, colors.Length);

		// The preview always appears at the same fixed spot beside the field.
		curObj = Instantiate(figure2[rnd], new Vector3(16f, 14f, 0), Quaternion.identity) as GameObject;
		if (curObj != null)
		{
			ApplyRandomColor(curObj, colors[rndColor]);
		}

		GameVariables.changeSpeedCounter++;
		GameVariables.canCreateNewObject = false;
	}

	private void Update()
	{
		if (GameVariables.canCreateNewObject)
		{
			SpawnNewObjects();
			GameVariables.score ++;
			GameVariables.changeSpeedCounter ++;
			GameVariables.canCreateNewObject = false;
		}
	}

	private void SpawnNewObjects()
	{
		if (curObj != null)
		{
			Destroy(curObj);
		}
		// Uses the choice the preview showed before a new one is picked.
		newObj = Instantiate(figure[rnd],
			new Vector3(4f, GameVariables.field_height, GameVariables.zCoord),
			Quaternion.identity) as GameObject;

		ApplyRandomColor(newObj, colors[rndColor]);

		rnd = UnityEngine.Random.Range(0, figure2.Length);
		rndColor = UnityEngine.Random.Range(0, colors.Length);

		curObj = Instantiate(figure2[rnd], new Vector3(16f, 14f, 0), Quaternion.identity) as GameObject;
		if (curObj != null)
		{
			ApplyRandomColor(curObj, colors[rndColor]);
		}
	}

	private void ApplyRandomColor(GameObject figure, Color color)
	{
		for (int i = 0; i < figure.transform.childCount; ++i)
		{
			figure.transform.GetChild(i).renderer.material.color = color;
		}
	}
}
