/*
 * Grants one free ticket per day, gated by a refresh hour, and spends tickets on the holiday and
 * rebuild actions before falling back to the game manager's alternative path. Init loads the saved
 * JSZData from PlayerPrefs, fetches the time and wires the three buttons. Update then advances a
 * local timer from that time to show the countdown, and each frame it toggles the claim button and
 * the free-versus-video objects. A claim always re-fetches network time first, and isLoading keeps
 * overlapping fetches and double clicks out. Every change to the ticket data is saved at once.
 */
using EvlaLio.Plugins;
using EvlaLio.Plugins.AD;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// Persisted as one serialized string under JSZPanel.key. A new instance has zero tickets and
    /// hasGetted false, which lets the first claim through without any time check.
    /// </summary>
    [Serializable]
    public class JSZData
    {
        public int freeCount;//剩余的免费次数
        public bool hasGetted;//是否领取过
        public DateTime lastRewardTime;//上一次领取免费次数的时间
    }
    public class JSZPanel : MonoBehaviour
    {
        public const string key = "JSZ_Free_Count";
        GameManager _manager;
        /// <summary>
        /// Resolves GameManager.instance lazily: if no instance exists yet, it finds one in the
        /// scene and runs its SingletonInit first. A value assigned through the setter is kept and
        /// returned as is.
        /// </summary>
        public GameManager manager { get {
                if (_manager)
                {
                    return this._manager;
                }else
                {
                    if (!GameManager.instance)
                    {
                        FindObjectOfType<GameManager>().SingletonInit();
                    }
                    if (!_manager)
                    {
                        _manager= GameManager.instance;
                    }
                    return this._manager;
                }
            }
            set { this._manager = value; }
        }
        public GameObject go_NewsIcon;
        public Button btn_GetFreeCount;
        public Button btn_Holiday;
        public Button btn_Rebuild;
        public TMP_Text text_Count;
        public TMP_Text text_TimeLeft;

        public GameObject go_Get;
        public GameObject go_HasGetted;

        public GameObject go_Holiday_Do;
        public GameObject go_Holiday_Video;
        public GameObject go_Rebulid_Do;
        public GameObject go_Rebulid_Video;

        /// <summary>
        /// Hour of day at which a new ticket becomes claimable. A claim made before this hour
        /// unlocks again at this hour the same day; a claim made at or after it unlocks at this
        /// hour the next day.
        /// </summary>
        public int refreshHour = 5;
        public JSZData data;

        /// <summary>
        /// Seconds elapsed since now was last set by OnEnable or a successful claim. Update adds it
        /// to now to estimate the current time without refetching.
        /// </summary>
        private float localTimer;

        bool _canGetFreeCount;
        /// <summary>
        /// The setter also shows or hides the news icon, so every assignment keeps the icon in step
        /// with claimability.
        /// </summary>
        public bool canGetFreeCount
        {
            get
            {
                return _canGetFreeCount;
            }
            set
            {
                _canGetFreeCount = value;
                this.go_NewsIcon?.SetActive(this._canGetFreeCount);
            }
        }

        /// <summary>
        /// True while a network time request is in flight; GetTime and GetFreeCount return early
        /// while it is set.
        /// </summary>
        public bool isLoading { get; set; }

        /// <summary>
        /// Base time for the checks, taken from the local clock and replaced by network time when a
        /// fetch succeeds.
        /// </summary>
        public DateTime now { get; set; }

        private void Update()
        {
            if (isInitialized)
            {
                // Counts down only while the ticket is not claimable. Once the flag is true it
                // stays true until GetTime or a claim clears it.
                if (!canGetFreeCount)
                {
                    localTimer += Time.deltaTime;
                    TimeSpan timeSpan;
                    // Rechecks every frame against now plus the local timer, so the button unlocks
                    // at the refresh hour without a network call. Example with refreshHour 5: a
                    // last claim at 10:00 unlocks at 05:00 the next day, so at 20:00 timeSpan is
                    // minus nine hours.
                    this.canGetFreeCount = this.CheckCanGetFreeCount(this.data.lastRewardTime, this.now.AddSeconds(localTimer), out timeSpan);
                    if (text_TimeLeft)
                    {    // 显示一天24小时的倒计时
                        // While waiting, timeSpan is negative, but the custom format prints no
                        // sign, so the example above shows 09:00:00.
                        text_TimeLeft.text = timeSpan.ToString("hh\\:mm\\:ss");
                    }
            
                }
               
            }
            this.text_TimeLeft?.SetActive(!this.canGetFreeCount);
            if (text_Count) {
                text_Count.text = "剩余:" + data.freeCount.ToString() + "张";
            }

            if (btn_GetFreeCount)
            {
                btn_GetFreeCount.interactable = this.canGetFreeCount;
            }

            // With tickets left, the direct-action objects show; with none, the video objects show
            // instead.
            bool hasCount = data.freeCount > 0;
            this.go_Holiday_Do?.SetActive(hasCount);
            this.go_Rebulid_Do?.SetActive(hasCount);
            this.go_Holiday_Video?.SetActive(!hasCount);
            this.go_Rebulid_Video?.SetActive(!hasCount);
        }

        private void OnEnable()
        {
            // Before Init has loaded data there is nothing to check against.
            if (!isInitialized)
            {
                return;
            }
            // Refreshes now and restarts the local timer each time the panel is shown.
            GetTime();
            localTimer = 0;
        }

        #region IEISavable
        public bool isInitialized
        {
            get;
            private set;
        }

        /// <summary>
        /// Must run before the panel works. It sets the flag that lets Update count down and
        /// OnEnable refresh, then loads data, requests the time and hooks up the buttons.
        /// </summary>
        public void Init()
        {
            isInitialized = true;
            Load();
            GetTime();
            btn_GetFreeCount.onClick.AddListener(GetFreeCount);
            btn_Holiday.onClick.AddListener(Holiday);
            btn_Rebuild.onClick.AddListener(Rebulide);
        }
        public void Save()
        {
            PlayerPrefs.SetString(key, data.SerializeObject());
        }
        public void Load()
        {
            if (PlayerPrefs.HasKey(key))
            {
                // Replaces data wholesale with the saved copy, so any values set in the inspector
                // are discarded.
                data = PlayerPrefs.GetString(key).DeserializeObject<JSZData>();
            }
            else
            {
                data = new JSZData();
            }
        }
        public void Apply()
        {

        }
        #endregion
        /// <summary>
        /// Sets now from the local clock right away, even while a fetch is already running. If no
        /// fetch is running, it hides the claim until the network answers. On success now becomes
        /// network time and claimability is rechecked; on failure now stays local and Update's
        /// per-frame check decides.
        /// </summary>
        public void GetTime()
        {
            this.now = EITime.localTime;

            if (this.isLoading)
            {
                return;
            }
            this.canGetFreeCount = false;
            this.isLoading = true;
            EITime.GetNetworkTime((x) =>
            {
                if (x)
                {
                    this.now = EITime.networkTime;
                    this.canGetFreeCount = CheckCanGetFreeCount(this.data.lastRewardTime, this.now);
                }
                this.isLoading = false;

            });
        }

        /// <summary>
        /// Returns true when no ticket was ever claimed; otherwise it finds the next refresh point
        /// after the last claim and compares now against it. Example with refreshHour 5: a last
        /// claim at 03:00 gives 05:00 that day, and a claim at 05:00 or later gives 05:00 the next
        /// day. timeSpan is now minus that point, and zero when no ticket was ever claimed.
        /// </summary>
        private bool CheckCanGetFreeCount(DateTime last, DateTime now, out TimeSpan timeSpan)
        {
            timeSpan = TimeSpan.Zero;
            bool result = false;
            if (!data.hasGetted)
            {
                //没领取过
                result = true;
            }
            else
            {

                //定义上一个刷新时间点
                DateTime lastZero = new DateTime(last.Year, last.Month, last.Day, this.refreshHour, 0, 0);
                if (last.Hour >= this.refreshHour)
                {
                    lastZero = lastZero.AddDays(1);
                }
                timeSpan = now - lastZero;
                result = timeSpan.Ticks > 0;
            }
            return result;
        }
        /// <summary>
        /// Same rule as the overload above but without the time span, used where no countdown is
        /// shown.
        /// </summary>
        private bool CheckCanGetFreeCount(DateTime last, DateTime now)
        {

            bool result = false;
            if (!data.hasGetted)
            {
                result = true;
            }
            else
            {
                DateTime lastZero = new DateTime(last.Year, last.Month, last.Day, this.refreshHour, 0, 0);
                if (last.Hour >= this.refreshHour)
                {
                    lastZero = lastZero.AddDays(1);
                }
                result = (now - lastZero).Ticks > 0;
            }
            return result;
        }
        /// <summary>
        /// Claims only against freshly fetched network time, so a ticket depends on the server
        /// clock rather than the device clock. A failed fetch grants nothing.
        /// </summary>
        public void GetFreeCount()
        {
            if (this.isLoading)
            {
                return;
            }
            this.isLoading = true;

            EITime.GetNetworkTime((x) =>
            {
                if (x)
                {
                    Debug.Log("获取网络时间成功");
                    now = EITime.networkTime;
                    localTimer = 0;
                    // The assignment stores the check result in the flag. After the grant the flag
                    // is cleared again, so the new lastRewardTime starts the next wait.
                    if (this.canGetFreeCount = this.CheckCanGetFreeCount(this.data.lastRewardTime, this.now))
                    {
                        Debug.Log("可以刷新");
                        AddFreeCount();
                        canGetFreeCount = false;
                    }
                }
                else
                {
                    Debug.Log("获取网络时间失败");
                }
                this.isLoading = false;

            });
        }

        public void AddFreeCount()
        {
            // Stamps lastRewardTime with now, which GetFreeCount has just set to network time, and
            // saves straight away.
            this.data.freeCount += 1;
            this.data.hasGetted = true;
            this.data.lastRewardTime = this.now;
            this.Save();
        }

        public void Holiday()
        {
            // A ticket makes the action succeed at once, and the count is saved before the manager
            // is called. With no ticket, the manager's Act_Holiday path runs instead. The panel
            // closes in both cases.
            if(data.freeCount > 0)
            {
                data.freeCount -= 1;
                this.Save();
                this.manager.Holiday_Success();
            }
            else
            {
                this.manager.Act_Holiday();
            }
            this.gameObject.SetActive(false);
            this.Apply();
        }
            
        public void Rebulide()
        {
            // Same flow as Holiday, applied to the bankruptcy rebuild.
            if (data.freeCount > 0)
            {
                data.freeCount -= 1;
                this.Save();
                this.manager.Bankruptcy_Success();
            }
            else
            {
                this.manager.Act_Bankruptcy();
            }
            this.gameObject.SetActive(false);
            this.Apply();
        }
            
        /// <summary>
        /// Clears the claimed flag so the next check passes whatever the time, then refreshes and
        /// saves. The GM panel calls this.
        /// </summary>
        public void DeleteGettdDate()
        {
            data.hasGetted = false;
            this.GetTime();
            this.Save();
        }
    }
}
