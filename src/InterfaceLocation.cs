/*
 * At Awake, records the world and local position of each child named in references, so other code
 * can look them up by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class InterfaceLocation : MonoBehaviour {

    public string[] references;
    Transform locTrans; // reference to this transform
    Dictionary<string, Vector3> locations; // Positions of the different references
    Dictionary<string, Vector3> localLocations;

    public Dictionary<string, Vector3> Locations
    {
        get { return locations; }
    }

    public Dictionary<string, Vector3> LocalLocations
    {
        get { return localLocations; }
    }

    void Awake()
    {
        locTrans = transform;
        locations = new Dictionary<string, Vector3>();
        localLocations = new Dictionary<string, Vector3>();
        // Each name must match a child and appear once, because Dictionary.Add throws on a
        // repeated key; later moves of the children are not reflected.
        foreach(string name in references)
        {
            locations.Add(name, locTrans.FindChild(name).position);
            localLocations.Add(name, locTrans.FindChild(name).localPosition);
        }
    }
}
