/*
 * Keeps one HUD counter per key, cloned from a hidden sample under the container, and passes done
 * or failed marks to the counter with that key.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class HUD_ItemCounter:MonoBehaviour
{
	public static HUD_ItemCounter instance;
	public ItemCounter sampleItem;
	public RectTransform container;


	void Awake ()
	{
		instance = this;
		sampleItem.gameObject.SetActive (false);
	}

	public void AddItem(Sprite sprite,string key)
	{
		// The sample is inactive, so this search skips it and finds only the clones.
		ItemCounter item =container.GetComponentsInChildren<ItemCounter> ().ToList ().Find (x => x.key == key);
		// An existing key keeps its counter, and its sprite is not replaced.
		if (item == null) {
			ItemCounter clone = GameObject.Instantiate (sampleItem, container);
			// The "#" name marks clones so that Clear removes them but keeps the sample.
			clone.gameObject.name = "#";
			clone.gameObject.SetActive (true);
			clone.GetComponent<Image> ().sprite = sprite;
			clone.key = key;
		}
	}


	public void Done(string key)
	{
		ItemCounter item =container.GetComponentsInChildren<ItemCounter> ().ToList ().Find (x => x.key == key);
		if (item != null) {
			item.Done ();
		}
	}


	public void Faild(string key)
	{
		ItemCounter item =container.GetComponentsInChildren<ItemCounter> ().ToList ().Find (x => x.key == key);
		if (item != null) {
			item.Faild ();
		}
	}


	public void Clear()
	{
		foreach (Transform O in container) {
			if (O.name.Equals ("#")) {
				Destroy (O.gameObject);
			}
		}

	}

}
