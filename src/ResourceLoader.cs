/*
 * Caches prefabs by Resources path in a static dictionary, so each name is loaded at most once,
 * and returns a new clone on every call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceLoader
{
	private static Dictionary<string,GameObject> gameObjects = new Dictionary<string, GameObject>();
    /// <summary>
    /// Parenting happens before the optional reset, so resetPos puts the clone at its parent's
    /// origin.
    /// </summary>
    public static GameObject Instantiate(string name, GameObject parent = null,bool resetPos = false)
    {
        if (!gameObjects.ContainsKey(name))
        {
            gameObjects[name] = Resources.Load<GameObject>(name);
        }
        GameObject obj = Object.Instantiate(gameObjects[name]) as GameObject;
        if (parent != null)
            obj.transform.parent = parent.transform;
        if (resetPos)
            obj.transform.localPosition = Vector3.zero;
        return obj;
    }
    
    public static GameObject Instantiate(string name, Vector3 position, Quaternion rotation)
    {
        if (!gameObjects.ContainsKey(name))
        {
            gameObjects[name] = Resources.Load<GameObject>(name);
        }
        return Object.Instantiate(gameObjects[name],position,rotation) as GameObject;
    }
}
