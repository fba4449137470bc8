/*
 * One star that shows its high object when active and its gray object otherwise. Either object may
 * be unset and is then skipped. Both methods act the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class Star : MonoBehaviour
{
    public Image img_icon;
    public GameObject high;
    public GameObject gray;
    public void SetStar(bool active)
    {
        if (high)
        {
            high.SetActive(active);
        }
        if (gray)
        {
            gray.SetActive(!active);
        }
    }


    public void SetStar_WithoutNotifcation(bool active)
    {
        if (high)
        {
            high.SetActive(active);
        }
        if (gray)
        {
            gray.SetActive(!active);
        }

    }

}
