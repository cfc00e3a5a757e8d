/*
 * Holds only a world ID string for other components to read.
 */
using UnityEngine;

public class BelviriaWorldList : MonoBehaviour
{
    public string worldID;
}
