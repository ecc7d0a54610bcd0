/*
 * Moves a spawned toy and its children to the Toy layer after 1 second, then destroys it after 8,
 * requesting a new toy during a play session.
 */
using UnityEngine;

public class ToyDestroyer : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Invoke("Layer", 1);
		Invoke("Kill", 8);
	}

	private void Kill()
	{
		// behebt den Doppelspawn-Bug!!! (Tennisball)
		if(ToyController.Instance.PlayingWithToySession)
			ToyController.Instance.GetNewToy();

		Destroy(gameObject);
	}


	void Layer()
	{
		LayerMask lmToy = LayerMask.NameToLayer("Toy");

		gameObject.layer = lmToy;

		foreach (Transform child in this.transform.GetComponentsInChildren<Transform>())
		{
			child.gameObject.layer = lmToy;
		}
	}
}
