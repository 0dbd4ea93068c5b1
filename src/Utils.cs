using UnityEngine;
using Ink.Runtime;
using System.Collections.Generic;

public static class Utils {

	public static T randomItem<T>(this T[] items) {
		return items[Random.Range(0, items.Length)];
	}

	/// <summary>
	/// Clones the object and puts the copy under parent, or at the scene root for null.
	/// </summary>
	public static GameObject duplicate(GameObject original, Transform parent) {
		GameObject copy = Object.Instantiate(original);
		copy.transform.SetParent(parent);
		return copy;
	}

	/// <summary>
	/// The story's knot names, in the order they are written.
	/// </summary>
	public static List<string> getKnots(this Story story) {
		return new List<string>(story.mainContentContainer.namedContent.Keys);
	}
}
