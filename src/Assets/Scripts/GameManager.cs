/*
 * Holds a public rage flag; the character controller finds this object at Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public bool playerIsInRage;
    void Start()
    {
        
    }

   
    void Update()
    {
        
    }
}
