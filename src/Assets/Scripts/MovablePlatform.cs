/*
 * Moves a platform back and forth between two hidden marker objects at moveSpeed, reversing each
 * time it reaches one exactly.
 */
using UnityEngine;

public class MovablePlatform : MonoBehaviour
{
    [SerializeField] private float moveSpeed;
    [SerializeField] private bool startFromPointA;
    [SerializeField] private Collider SynchroCollider;
    [SerializeField] private GameObject PointA;
    [SerializeField] private GameObject PointB;
    private bool MoveA; //controllo d'azione
    private void Awake()
    {
        MoveA = startFromPointA;
        // Their transforms still serve as targets while the markers are hidden.
        PointA.SetActive(false);
        PointB.SetActive(false);
    }
    void Update()
    {
        if (MoveA)
        {
            MovingPlatform(PointA);
        }
        else
        {
            MovingPlatform(PointB);
        }
    }
    void MovingPlatform(GameObject target)
    {
        // MoveTowards never overshoots, so the exact equality below is reached; for example, speed
        // 2 at 0.02 s per frame steps 0.04 units.
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, moveSpeed * Time.deltaTime);
        if (transform.position == target.transform.position)
        {
            MoveA = !MoveA;
        }
    }
}
