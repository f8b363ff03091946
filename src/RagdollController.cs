using System;
using UnityEngine;

/// <summary>
/// On the ragdoll's root: whether the ragdoll is active, and its parameters, both set in the scene.
/// </summary>
public class RagdollController : MonoBehaviour
{
    public bool isActive;
    public RagdollParameters totalParameters;
}

[Serializable]
public class RagdollParameters
{
    public int maxSpeed;
}
