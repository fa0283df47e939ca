using UnityEngine;
using UnityEngine.UI;

// Helper for UI Lookup 

public class UIHelper {

	// Find a Component and return it by name
	public static T FindComponent<T>(string name) {
		// GameObject.Find returns only active objects, so inactive ones yield default here.
		GameObject obj = GameObject.Find (name);
		if (obj == null)
			return default(T);
		return obj.GetComponent<T>();
	}

	// Find a Component and return it by name (Array <T>)
	public static T[] FindComponents<T>(string name) {
		GameObject obj = GameObject.Find (name);
		// Returns null, not an empty array, when no object has this name.
		if (obj == null)
			return null;
		return obj.GetComponents<T>();
	}

	// Find a Component by name
	public static T FindComponentInChildren<T>(string name) {
		GameObject obj = GameObject.Find (name);
		if (obj == null)
			return default(T);
		return obj.GetComponentInChildren<T>();
	}

	// Find a Component and return it by name (Array <T>)
	public static T[] FindComponentsInChildren<T>(string name) {
		// Returns null when the name is not found; callers must check before iterating.
		GameObject obj = GameObject.Find (name);
		if (obj == null)
			return null;
		return obj.GetComponentsInChildren<T>();
	}
}
