using UnityEngine;

public class Portal : MonoBehaviour
{
    //Verifica di che tipo essere Luce o Ombra 'serve per quando si deve cambiare forma'
    [SerializeField] private bool isADarkPortal;
    [SerializeField] private Material DarkPortalMaterial;
    [SerializeField] private Material LightPortalMaterial;
    [SerializeField] private MeshRenderer meshRenderer;

    /// <summary>
    /// Layer and material follow isADarkPortal once in Awake; changing the flag later has no
    /// effect.
    /// </summary>
    private void Awake()
    {
        if (isADarkPortal==true)
        {
            gameObject.layer = 8;
            meshRenderer.material = DarkPortalMaterial;
        }
        else
        {
            gameObject.layer = 7;
            meshRenderer.material = LightPortalMaterial;
        }

    }

}
