/*
 * Spawns one copy of each listed prefab on Awake, optionally placing the copies under a root.
 */
using UnityEngine;

public class InstantiatePrefabsOnAwake : MonoBehaviour {
    public GameObject prefabRoot;
    public GameObject[] prefabs;

    private void Awake() {
        if (prefabs == null) {
            return;
        }

        for (var i = 0; i < prefabs.Length; i++) {
            var item = Instantiate(prefabs[i]);
            var pos = item.transform.localPosition;
            if (null != prefabRoot) {
                // Setting the parent keeps the world position, so the prefab's saved position is
                // reapplied as a local offset.
                item.transform.parent = prefabRoot.transform;
                item.transform.localPosition = pos;
            }
        }
    }
}
