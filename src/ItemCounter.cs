/*
 * Shows one of two objects for a done or failed result; both start hidden, and each call hides the
 * other object.
 */
using UnityEngine;

public class ItemCounter : MonoBehaviour
{
	public string key;

	public GameObject doneObject;

	public GameObject faildObject;

	private void Start()
	{
		this.faildObject.SetActive(false);
		this.doneObject.SetActive(false);
	}

	public void Done()
	{
		this.faildObject.SetActive(false);
		this.doneObject.SetActive(true);
	}

	public void Faild()
	{
		this.faildObject.SetActive(true);
		this.doneObject.SetActive(false);
	}
}
