using UnityEngine;

/// <summary>
/// A sound that the scene assigns to a slot in the Inspector.
/// </summary>
public class NTSound : MonoBehaviour
{
}
