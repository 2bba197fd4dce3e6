using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding the shop items.
/// </summary>
[CreateAssetMenu(fileName = "Store Asset", menuName = "Create/Create Store Asset")]
public class Store : ScriptableObject
{
    public List<StoreObjectInfo> storeObjects = new List<StoreObjectInfo>();
}

/// <summary>
/// One shop item in Store.
/// </summary>
[Serializable]
public class StoreObjectInfo
{
}
