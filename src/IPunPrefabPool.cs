/*
 * Pool contract that supplies Instantiate by prefab id and Destroy for GameObjects.
 */
using UnityEngine;

public interface IPunPrefabPool
{
    void Destroy(GameObject gameObject);
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
}
