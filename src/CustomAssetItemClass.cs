/*
 * Serializable named list of prefabs; the name defaults to NONE.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class CustomAssetItemClass
{
	public List<GameObject> perfabs;

	public string assetItemName = "NONE";
}
