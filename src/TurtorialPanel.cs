/*
 * Shows the tutorial until it has been finished once, storing that in PlayerPrefs. Awake hides the
 * panel, StartTutorial opens the child Catalogue at its first title, and FinishTutorial hides the
 * panel and writes the key.
 */
using EvlaLio.Plugins.UIEngine;
using UnityEngine;

public class TurtorialPanel : MonoBehaviour
{
    public const string key = "IsFirstGame";
    public Catalogue catalogue
    {
        get
        {
            if (!_catalogue)
            {
                _catalogue = GetComponentInChildren<Catalogue>();
            }

            return _catalogue;
        }
        set => _catalogue = value;
    }
    
    
    [HideInInspector] 
    [SerializeField] private Catalogue _catalogue;
    
    public bool isFirstGame = true;


    private void Awake()
    {
        gameObject.SetActive(false);
        // Only the presence of the key matters, not the 0 stored by FinishTutorial.
        if (PlayerPrefs.HasKey(key))
        {
            isFirstGame = false;
        }
    }

    public void StartTutorial()
    {
        // After the key exists, calls do nothing.
        if (!isFirstGame) return;
        gameObject.SetActive(true);
        catalogue.Init();
        catalogue.SelectTitle(0);
    }

    public void FinishTutorial()
    {
        gameObject.SetActive(false);
        PlayerPrefs.SetInt(key,0);
    }
}
