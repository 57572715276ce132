using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Plain data holder; collections stay null until something assigns them.
/// </summary>
public class PoolObjectModel {
	public GameObject Prefab;
	public string PrefabName;
	public ArrayList All; //list of all instantiated objects for this model
	public Stack Available; //all generated objects thats are not active
}
