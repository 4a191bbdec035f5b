/*
 * Spawns count copies of the prefab at start, stacked along y so that i=0 sits at height 3 and i=2
 * at height 5.
 */
using UnityEngine;

public class GenObj : MonoBehaviour
{
    public GameObject obj_prefab;
    public int count;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < count; i++)
        {
            GameObject go = Instantiate(obj_prefab) as GameObject;
            go.transform.position = Vector3.up * (i + 3);
        }
    }
}
