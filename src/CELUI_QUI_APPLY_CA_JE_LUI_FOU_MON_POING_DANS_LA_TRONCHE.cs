using UnityEngine;

/// <summary>
/// Empty behaviour: Start and Update have no body.
/// </summary>
public class CELUI_QUI_APPLY_CA_JE_LUI_FOU_MON_POING_DANS_LA_TRONCHE : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
