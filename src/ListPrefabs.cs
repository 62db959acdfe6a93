/*
 * Holds prefabs in an indexed list and clones the one at a given index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListPrefabs : MonoBehaviour
{
    public List<GameObject> list;

    public GameObject TInstantiate(int iIndex)
    {
        return Instantiate(list[iIndex]) as GameObject;
    }
}
