/*
 * Drives the player sphere: each frame velocity comes from the input axes, both form meshes turn
 * toward the motion, and Space either jumps or dashes. Each grounded jump adds one rage point. At
 * three points jumping gives way to a dash, and the dark form, skybox, icon and layer follow after
 * a delay, until a dash brings the light ones back. Trigger volumes carry the player on platforms,
 * save checkpoints into a shared asset, and handle winning and dying.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MyCharacterController : MonoBehaviour
{
    [Header("Player Settings")]
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private float movementSpeed;
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float jumpForce;
    [SerializeField] private float dashForce;
    [SerializeField] private int rageValue;
    private bool isInRage=false;
    [SerializeField] private GameObject lightForm;
    [SerializeField] private GameObject darkForm;
    [SerializeField] private GameObject Win;
    [SerializeField] private GameObject Lose;
    [SerializeField] private GameObject IconD;
    [SerializeField] private GameObject IconL;
    [SerializeField] private GameObject skyboxDark;
    [SerializeField] private GameObject skyboxLight;
     [Header("Setting Quando Sei Sopra Una Pedana Mobile")]
    [SerializeField] private float BoostVelocità;
    [SerializeField] private float BoostSalto;
    [SerializeField] private GameObject StartPoint_GameObject;
    [SerializeField] private LastCheckPoint SpawnPoint;
    [Header("Canvas")]
    [SerializeField] private Slider rageSlider;
    private Rigidbody rb;
    private SphereCollider sphereCollider;
    private GameManager gameManager;
    private GameObject darkSocket;
    private GameObject lightSocket;
    private MeshRenderer myMeshRenderer;
    private Transform lastCheckpoint;
    private Animator animatorDark;
    private Animator animatorLight;
    private Renderer light;
    private Renderer dark;

    float xMov;
    float zMov;
    Vector3 direction;
    private Quaternion newRotation;

    private void Awake()
    {
        // Start overwrites this with the saved spawn position.
        transform.position = new Vector3(0.22f, 0.71f, -29.29f);
        rb = GetComponent<Rigidbody>();
        sphereCollider = GetComponent<SphereCollider>();
        gameManager = FindObjectOfType<GameManager>();
        // Child 0 is the dark socket and child 1 the light socket, matching darkSocket and
        // lightSocket set in Start.
        animatorDark = gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>();
        animatorLight = gameObject.transform.GetChild(1).gameObject.GetComponent<Animator>();
        // Each form's visible renderer is its child at index 1; TurnDark and TurnLight toggle
        // these.
        light = lightForm.gameObject.transform.GetChild(1).gameObject.GetComponent<Renderer>();
        dark = darkForm.gameObject.transform.GetChild(1).gameObject.GetComponent<Renderer>();
        rageValue = 0;
        rageSlider.value = rageValue;
        isInRage = false;
        TurnLight();
    }
    private void Start()
    {
        // Rage is false here, so this schedules TurnLight with no delay.
        Change(0);
        darkSocket = gameObject.transform.GetChild(0).gameObject;
        lightSocket = gameObject.transform.GetChild(1).gameObject;
        // Holds the level start after the menu, or the last checkpoint touched before a death
        // reload.
        transform.position = SpawnPoint.Check;
    }
    void Update()
    {
        Movement();
        UpdateAbility();
    }
    void Movement()
    {
        // Vertical input drives world X and Horizontal input drives world Z.
        xMov = Input.GetAxis("Vertical");
        zMov = Input.GetAxis("Horizontal");
        direction = new Vector3(xMov, 0, zMov) * movementSpeed;
        // Keeps the current vertical velocity so gravity and jump impulses are not cancelled.
        rb.velocity = direction + new Vector3(0, rb.velocity.y, 0);
        rb.angularVelocity = Vector3.zero;
        if ((xMov != 0 || zMov != 0))
        {
            animatorDark.SetBool("Running", true);
            animatorLight.SetBool("Running", true);
            RotateBody(direction, darkSocket);
            RotateBody(direction, lightSocket);
        }
        else
        {
            animatorDark.SetBool("Running", false);
            animatorLight.SetBool("Running", false);
        }
    }
    private void RotateBody(Vector3 direction, GameObject mesh)
    {
        newRotation = Quaternion.LookRotation(direction);
        // Slerp clamps t to 0..1, so once Time.time * rotationSpeed reaches 1 the mesh faces the
        // move direction at once.
        mesh.transform.rotation = Quaternion.Slerp(mesh.transform.rotation, newRotation, Time.time * rotationSpeed);
    }
    void UpdateAbility()
    {
        // Three grounded jumps reach this (0, 1, 2, 3); while the count stays at 3, this runs
        // every frame, calling Change(1) and scheduling TurnDark one second later.
        if (rageValue == 3)
        {
            isInRage = true;
            Change(1);
        }
        if (isInRage == true)
        {
            // Both calls see the same Space press in one frame, so two dash impulses are added,
            // one along each socket's facing.
            ActionDash(darkSocket);
            ActionDash(lightSocket);


        }
        else
        {
            ActionJump();
        }
    }
    void ActionJump()
    {

        if (IsGrounded() && Input.GetKeyDown(KeyCode.Space))
        {
            animatorLight.SetTrigger("Jump");
            rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
            rageValue++;
            rageSlider.value = rageValue;
        }
    }
    bool IsGrounded()
    {
        // The capsule runs from the sphere's center down to the bottom of its bounds, with 90% of
        // its radius, and tests only groundLayer.
        return Physics.CheckCapsule(sphereCollider.bounds.center, new Vector3(sphereCollider.bounds.center.x, sphereCollider.bounds.min.y, sphereCollider.bounds.center.z), sphereCollider.radius * .9f, groundLayer);
    }
    void ActionDash(GameObject mesh)
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            animatorDark.SetTrigger("Dash");
            // This is the forward direction of the socket mesh, which RotateBody turns toward the
            // input.
            var localForward = mesh.transform.localRotation * Vector3.forward;
            rb.AddForce(localForward * dashForce, ForceMode.Impulse);
            rageValue = 0;
            rageSlider.value = rageValue;
            isInRage = false;
            // isInRage is now false, so this schedules TurnLight after two seconds.
            Change(2);
        }
    }
    private void Change(float delay)
    {
        if (isInRage == true)        {
            // In rage the light form moves to a different local offset; the else branch restores
            // its resting offset.
            lightForm.gameObject.transform.localPosition=new Vector3(-0.038f, -0.5f, -0.09f);
            Invoke("TurnDark", delay);
        
        }
        else
        {
            lightForm.gameObject.transform.localPosition=new Vector3(0f, -0.537f, 0f);
            Invoke("TurnLight", delay);
        }
    }   
    private void TurnDark()
    {
        skyboxDark.SetActive(true);
        skyboxLight.SetActive(false);
        IconD.SetActive(true);
        IconL.SetActive(false);
        // The player's layer changes with the form: 10 here and 9 in TurnLight.
        gameObject.layer = 10;
        dark.enabled = true;
        light.enabled = false;
    }
    private void TurnLight()
    {
        skyboxDark.SetActive(false);
        skyboxLight.SetActive(true);
        IconD.SetActive(false);
        IconL.SetActive(true);
        gameObject.layer = 9; 
        dark.enabled = false;
        light.enabled = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Platform"))
        {
            // Parenting makes the player ride along with the moving platform.
            transform.parent = other.transform;
            // OnTriggerExit removes these boosts again; each enter needs a matching exit or the
            // boosts pile up.
            movementSpeed += BoostVelocità;
            jumpForce += BoostSalto;
        }
        if (other.gameObject.CompareTag("CheckPoint"))
        {
            lastCheckpoint = other.gameObject.transform;
            // Stored in the asset so that the scene reload in YouDied respawns the player here
            // through Start.
            SpawnPoint.Check = other.gameObject.transform.position;
            // A checkpoint with an EndPortal ends the level: the win panel shows, then the menu
            // scene loads two seconds later.
            if (other.transform.gameObject.GetComponent<EndPortal>())
            {
                Win.SetActive(true);
                Invoke("YouWin", 2);
            }
        }
        if (other.gameObject.CompareTag("DeathPlane"))
        {
            Lose.SetActive(true);
            light.enabled = false;
            dark.enabled = false;
            Invoke("YouDied", 1);
        }
    }
    void YouDied()
    {
        Lose.SetActive(false);
        // Reloads build index 1, the same scene PlayGame opens.
        SceneManager.LoadScene(1);
    }

    void YouWin()
    {
        Win.SetActive(false);
        SceneManager.LoadScene(0);
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Platform"))
        {
            transform.parent = null;
            movementSpeed -= BoostVelocità;
            jumpForce -= BoostSalto;
        }
    }

}
