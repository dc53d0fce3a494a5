/*
 * Runs a guide overlay whose child GuideManagers carry a positionIndex. A mask is shown while any
 * of them is at index 1 or 2.
 */
using UnityEngine;

public class GuideSystem : MonoBehaviour {

	public bool isActive;

	/// <summary>
	/// Sends every guide to index 3 and the chosen one to 1. The child at index must have a
	/// GuideManager.
	/// </summary>
	public void Call (int index)
	{
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild (i).GetComponent<GuideManager> ())
				transform.GetChild (i).GetComponent<GuideManager> ().positionIndex = 3;

		transform.GetChild (index).GetComponent<GuideManager> ().positionIndex = 1;
	}

	public GameObject mask;

	void FixedUpdate ()
	{
		// Recomputed from scratch every physics step, so the mask follows the guides' current
		// indices.
		isActive = false;

		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild (i).GetComponent<GuideManager> ())
				if (transform.GetChild (i).GetComponent<GuideManager> ().positionIndex == 1 ||
				    transform.GetChild (i).GetComponent<GuideManager> ().positionIndex == 2)
						isActive = true;

		if (isActive)
			mask.SetActive (true);
		else
			mask.SetActive (false);
	}

}
