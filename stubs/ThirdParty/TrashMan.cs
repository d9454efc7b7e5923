// Stand-in for the TrashMan object pool (not available here): only the members the game calls.
// Each bin pools the instances of one prefab; despawned instances wait inactive under the pool's
// object, spawned ones are root objects. Bookkeeping is by bin, not by name.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrashManRecycleBin
{
    public GameObject prefab;
    public int instancesToPreallocate;

    [NonSerialized] internal List<GameObject> available = new List<GameObject>();
}

public class TrashMan : MonoBehaviour
{
    public List<TrashManRecycleBin> recycleBinCollection;

    public static TrashMan instance;

    // Bins made on the fly by SafeSpawn while there is no TrashMan in the scene.
    static readonly List<TrashManRecycleBin> looseBins = new List<TrashManRecycleBin>();
    static readonly Dictionary<GameObject, TrashManRecycleBin> binOf = new Dictionary<GameObject, TrashManRecycleBin>(ReferenceEqualityComparer.Instance);

    void Awake()
    {
        instance = this;
        // Instances destroyed with an earlier scene are forgotten.
        foreach (var go in new List<GameObject>(binOf.Keys))
            if (go == null) binOf.Remove(go);
        if (recycleBinCollection == null) recycleBinCollection = new List<TrashManRecycleBin>();
        foreach (var bin in recycleBinCollection)
        {
            if (bin == null || bin.prefab == null) continue;
            if (bin.available == null) bin.available = new List<GameObject>();
            for (int i = 0; i < bin.instancesToPreallocate; i++) Store(bin, Create(bin));
        }
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public static GameObject spawn(string gameObjectName)
    {
        return spawn(gameObjectName, Vector3.zero, Quaternion.identity);
    }

    public static GameObject spawn(string gameObjectName, Vector3 position, Quaternion rotation)
    {
        if (instance == null)
        {
            Debug.LogError("TrashMan: no TrashMan in the scene to spawn " + gameObjectName);
            return null;
        }
        foreach (var bin in instance.recycleBinCollection)
            if (bin != null && bin.prefab != null && bin.prefab.name == gameObjectName) return Take(bin, position, rotation);
        Debug.LogError("TrashMan: no recycle bin for " + gameObjectName);
        return null;
    }

    public static GameObject SafeSpawn(GameObject prefab)
    {
        return prefab == null ? null : SafeSpawn(prefab, prefab.transform.position, prefab.transform.rotation);
    }

    public static GameObject SafeSpawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return null;
        return Take(BinFor(prefab), position, rotation);
    }

    public static void despawn(GameObject go)
    {
        if (go == null) return;
        TrashManRecycleBin bin;
        if (!binOf.TryGetValue(go, out bin))
        {
            Destroy(go);
            return;
        }
        if (bin.available.Contains(go)) return;
        Store(bin, go);
    }

    static TrashManRecycleBin BinFor(GameObject prefab)
    {
        var bins = instance != null ? instance.recycleBinCollection : looseBins;
        foreach (var b in bins)
            if (b != null && (object)b.prefab == (object)prefab) return b;
        if (instance != null)
            foreach (var b in looseBins)
                if ((object)b.prefab == (object)prefab) return b;
        var bin = new TrashManRecycleBin { prefab = prefab };
        bins.Add(bin);
        return bin;
    }

    // A new instance, made as the prefab is (Awake and OnEnable run now), then put away inactive.
    static GameObject Create(TrashManRecycleBin bin)
    {
        var go = (GameObject)Instantiate(bin.prefab);
        binOf[go] = bin;
        go.SetActive(false);
        return go;
    }

    static GameObject Take(TrashManRecycleBin bin, Vector3 position, Quaternion rotation)
    {
        GameObject go = null;
        while (go == null && bin.available.Count > 0)
        {
            go = bin.available[bin.available.Count - 1];
            bin.available.RemoveAt(bin.available.Count - 1);
            // An instance destroyed with its scene or by a caller is forgotten.
            if (go == null) binOf.Remove(go);
        }
        if (go == null) go = Create(bin);
        if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f) rotation = Quaternion.identity;
        go.transform.SetParent(null, true);
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    static void Store(TrashManRecycleBin bin, GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(instance != null && bin != null && instance.recycleBinCollection.Contains(bin) ? instance.transform : null, false);
        bin.available.Add(go);
    }
}
