/*
 * Shows a checkpoint as locked from Awake, then switches its mesh to the unlocked material
 * whenever anything physically collides with it.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    [SerializeField] private Material lockedCheckpointMaterial;
    [SerializeField] private Material unclockedCheckpointMaterial;
    [SerializeField] private MeshRenderer meshRenderer;
    private void Awake()
    {
        meshRenderer.material = lockedCheckpointMaterial;   
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Any collider triggers this, not only the player.
        meshRenderer.material = unclockedCheckpointMaterial;
    }
}
