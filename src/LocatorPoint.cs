/*
 * Marker component; LocatorNode anchors its HUD locator on the first one found under an object.
 */
using UnityEngine;

public class LocatorPoint : MonoBehaviour {

}
