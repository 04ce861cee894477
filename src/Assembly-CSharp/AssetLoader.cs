/*
 * Declares an empty Unity component class that holds no state or logic.
 */
using UnityEngine;

public class AssetLoader : MonoBehaviour
{
	
}
