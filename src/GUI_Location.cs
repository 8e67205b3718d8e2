/*
 * Draws a sphere gizmo of the given radius at the object's position in the editor, picking the
 * colour from a lowercase name and falling back to white for any unmatched string.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUI_Location : MonoBehaviour {

	public string color;
	public float radius;

	private static Dictionary<string, int> rq;

	private void OnDrawGizmos () {
		switch(color) {
		case "red":
			Gizmos.color = Color.red; break;
		case "yellow":
			Gizmos.color = Color.yellow; break;
		case "magenta":
			Gizmos.color = Color.magenta; break;
		case "green":
			Gizmos.color = Color.green; break;
		case "black":
			Gizmos.color = Color.black; break;
		case "cyan":
			Gizmos.color = Color.cyan; break;
		case "blue":
			Gizmos.color = Color.blue; break;
		case "grey":
			Gizmos.color = Color.grey; break;
		default:
			Gizmos.color = Color.white; break;
		}
		
		Gizmos.DrawSphere(transform.position, radius);
	}
}
