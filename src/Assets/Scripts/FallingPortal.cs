/*
 * A platform that switches to a broken material when hit, then turns on gravity after fallingTime
 * seconds so its rigidbody drops.
 */
using UnityEngine;

public class FallingPortal : MonoBehaviour
{
    [SerializeField] private Material startMaterial;
    [SerializeField] private Material brokenMaterial;
    [SerializeField] private float fallingTime;
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Rigidbody rb;

    private void Awake()
    {
        meshRenderer.material = startMaterial;
    }

    private void OnCollisionEnter(Collision collision)
    {
        meshRenderer.material = brokenMaterial;
        // Each collision schedules another call, so several hits before the delay runs out queue
        // several Falling calls.
        Invoke("Falling", fallingTime);
    }

    private void Falling()
    {
        rb.useGravity = true;
        // Removes only this component, not the GameObject, so the falling body stays in the scene.
        Destroy(this);
    }
}
