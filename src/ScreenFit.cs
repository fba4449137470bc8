/*
 * Sets this Canvas's CanvasScaler to scale with screen size, matching height on screens wider than
 * the standard ratio and width otherwise. Fit runs in Awake and, if checkInUpdate is set, every
 * frame, returning early until the resolution differs from the last fitted one.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 屏幕自适应
/// </summary>
public class ScreenFit : MonoBehaviour
{
    #region Fields

    private Canvas _canvas;
    private CanvasScaler _scaler;

    [Header("---- Settings -----")]
    /// <summary>
    /// 标准屏幕 目前考虑的最长高度的屏幕是 2340... 2340/1080 = 2.1666666666666665
    /// </summary>
    public Vector2 standerScreen = new Vector2(1080, 2340);
    public bool checkInUpdate;
    [SerializeField]
    private float fitedWidth;
    [SerializeField]
    private float fitedHeight;
    #endregion

    #region Properties

    //canvas 代理获取
    private Canvas canvas
    {
        get
        {
            if (!_canvas)
            {
                _canvas = GetComponent<Canvas>();
            }
            return _canvas;
        }
        set { _canvas = value; }
    }

    private CanvasScaler scaler
    {
        get
        {
            if (!_scaler)
            {
                _scaler = canvas.GetComponent<CanvasScaler>();
            }
            return _scaler;
        }
        set { _scaler = value; }
    }

    /// <summary>
    /// The default 1080x2340 gives about 0.4615.
    /// </summary>
    public float standerRatio => standerScreen.x / standerScreen.y; //返回标准宽高比

    #endregion

    #region Unity methods

    private void Awake()
    {
        Fit();
    }

    private void Update()
    {
        if (checkInUpdate)
        {
            Fit();
        }
    }
    #endregion

    #region 自定义方法
    //适配
    public void Fit()
    {
        //如果已经适配过 并且分辨率没有改变 不需要重新适配
        if (fitedWidth == Screen.width && fitedHeight == Screen.height) return;

        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;

        //屏幕宽高比大于标准比例时匹配高度,否则匹配宽度
        scaler.matchWidthOrHeight = (float)Screen.width /Screen.height > standerRatio ? 1 : 0;

        // Cached only after the scaler is set, so the next Fit at the same resolution skips all
        // work.
        fitedWidth = Screen.width;
        fitedHeight = Screen.height;
    }
    #endregion
}
