using EvlaLio.Plugins.EIPoolSystem;
using UnityEngine;

/// <summary>
/// Placeholder component; it holds no state and its callbacks do nothing.
/// </summary>
public class AddressPool : MonoBehaviour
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
