/*
 * Plays a DOTween local jump with one hop toward endPos. StartShow adds a finish step that returns
 * the object to its pool, or destroys it if it has no PoolObject.
 */
using DG.Tweening;
using EvlaLio.Plugins.EIPoolSystem;
using EvlaLio.Plugins.UIEngine;
using UnityEngine;
public class JumpText : MonoBehaviour
{
    public UITextTarget text
    {
        get
        {
            // A destroyed component also tests false, so the lookup in the children runs again.
            if (!_text)
            {
                _text = GetComponentInChildren<UITextTarget>();
            }

            return _text;
        }
        set => _text = value;
    }
    
    
    [HideInInspector] 
    [SerializeField] private UITextTarget _text;
    public float duration = 0.5f;
    
    public Vector3 endPos = new Vector3(20,50);
    public float power = 50f;
    // Update is called once per frame
    void Update()
    {
        
    }

    public void TestShow()
    {
        
        // No completion handler is attached here, so the object stays after the jump.
        transform.DOLocalJump(endPos,power,1,duration);
       
    }
    public void StartShow()
    {
        
       var t = transform.DOLocalJump(endPos,power,1,duration);
       // Finish runs once the tween completes.
       t.onComplete += Finish;
    }

    public void Finish()
    {
        var po = GetComponent<PoolObject>();
        if (po)
        {
            po.Despawn();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
}
