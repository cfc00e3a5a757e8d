using UnityEngine;

#if UNITY_EDITOR

using UnityEditor;
#endif
public class BelviriaMapBuilding : MonoBehaviour 
{

	void Start ()
    {
	}
	
	void Update ()
    {
	}
}
