/*
 * Drives the new-game screen, where a company name is put together from a random or typed name
 * plus a province code and a city code. Awake fills in a random name and hooks up the input field.
 * Start draws a random location, fills the province list, selects that province and rebuilds the
 * matching city list. Dropdown callbacks turn the shown captions back into codes by searching
 * LocationManager.province_dic, and Update copies the composed full name into its label every
 * frame. GetLocation instead takes the codes from the first four digits of an IP-located adcode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using TMPro;
using EvlaLio.Plugins.UIEngine;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 新游戏的页面面板
    /// </summary>
    public class NewGamePanel : MonoBehaviour
    {
        private GameManager _manager;
        public GameManager manager
        {
            // Initialises the singleton from a scene object when GameManager.instance is unset,
            // then caches it; a value set through the setter is kept.
            get
            {
                if (!GameManager.instance)
                    FindObjectOfType<GameManager>().SingletonInit();
                if (!_manager)
                    _manager = GameManager.instance;
                return _manager;
            }
            set { _manager = value; }
        }
        /// <summary>
        /// 定位管理器
        /// </summary>
        public LocationManager location { get { return manager.locationManager; } }

        public Catalogue gameModelSelector;

        public TMP_Dropdown drop_province;
        public TMP_Dropdown drop_city;
        public TMP_InputField text_companyName;
        public TMP_Text text_location;
        public TMP_Text text_fullName;

        public CompanyName companyName;

        public string companyFullName => companyName.ToString();

        public GameModel gameModel
        {
            get
            {
                // Falls back to CompanyMode when there is no selector. Otherwise the catalogue's
                // tab index is cast, so the tab order must follow GameModel's order.
                if (!gameModelSelector)
                    return GameModel.CompanyMode;
                return (GameModel)gameModelSelector.currentTitleIndex;
            }
        }

        private void Awake()
        {
            GetRandomName();

            // The listener is added after the first random name, and GetRandomName writes without
            // notify anyway, so OnNameChanged never sees generated names.
            text_companyName.onValueChanged.AddListener(OnNameChanged);
        }

        private void Start()
        {
            // Picked before the dropdowns are set up, so they show the randomised province and
            // city.
            GetRandomLocation();
            if (drop_province)
            {
                ReSetupProvinceDropDown();
                SetupDropDownWithCurrentLocation();
            }
            if (string.IsNullOrEmpty(text_companyName.text))
                GetRandomName();
        }


        private void Update()
        {
            if (text_fullName)
                text_fullName.text = companyFullName;
        }

        public void GetRandomName()
        {
            companyName.mName = manager.nameSystem.GetRandomName();

            if (text_companyName)
                text_companyName.SetTextWithoutNotify(companyName.mName);
        }

        public void GetLocation()
        {
            UnityAction act = () =>
            {
                // Splits the adcode's decimal digits: 320500 gives province 32 and city 5. The
                // code needs at least four digits for Substring to work.
                int adcode = location.iPLocation.address.adcode;
                int pv_code = int.Parse(adcode.ToString().Substring(0, 2));
                int c_code = int.Parse(adcode.ToString().Substring(2, 2));
                companyName.province = pv_code;
                companyName.city = c_code;
                RefreshLocationText();
            };
            // The codes are written only when the address refresh invokes this callback.
            location.iPLocation.RefreshAddress(act);
        }

        public void GetRandomLocation()
        {
            // Defaults used if no entry is picked; they match the fallbacks of GetPvCode and
            // GetCtCode.
            int pv_code = 11;
            int ct_code = 1;
            Province province = new Province();

            #region 找出一个省份

            // Dictionaries cannot be indexed, so a random position r in [0, Count) is reached by
            // walking the enumeration. Cities are picked the same way below.
            int r = Random.Range(0, LocationManager.province_dic.Count);
            int index = 0;
            foreach (var province_kv in LocationManager.province_dic)
            {
                if (index++ == r)
                {
                    pv_code = province_kv.Key;
                    province = province_kv.Value;
                    break;
                }
            }
            #endregion

            #region 找出一个城市

            r = Random.Range(0, province.city_dic.Count);
            index = 0;
            foreach (var city_kv in province.city_dic)
            {
                if (index++ == r)
                {
                    ct_code = city_kv.Key;
                    break;
                }
            }
            #endregion
            companyName.province = pv_code;
            companyName.city = ct_code;

            RefreshLocationText();
        }

        public void ReSetupProvinceDropDown()
        {
            if (!drop_province)
                return;
            drop_province.ClearOptions();
            List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
            // Options follow dictionary enumeration order. Selections are mapped back by name in
            // GetPvCode, not by index.
            foreach (var dic in LocationManager.province_dic)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                option.text = dic.Value.province_name;
                options.Add(option);
            }
            drop_province.AddOptions(options);
        }

        public void ReSetupCityDropDown()
        {
            if (!drop_province || !drop_city)
                return;

            Province pv = new Province();
            foreach (var dic in LocationManager.province_dic)
            {
                // Finds the province by the caption currently shown, so the province dropdown must
                // already display the wanted entry.
                if(drop_province.captionText.text== dic.Value.province_name)
                {
                    pv = dic.Value;
                    break;
                }
            }
            // If no province matches or it has no cities, the existing city options stay
            // untouched.
            if (pv.city_dic == null || pv.city_dic.Count == 0)
                return;

            drop_city.ClearOptions();
            List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
            foreach (var dic in pv.city_dic)
            {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();
                option.text = dic.Value;
                options.Add(option);
            }
            drop_city.AddOptions(options);
        }

        public void RefreshLocationText()
        {
            if (text_location)
                text_location.text = companyName.string_ct;
        }

        public void SetupDropDownWithCurrentLocation()
        {
            string pv = companyName.string_pv;
            string ct = companyName.string_ct;

            // Selects by matching the names from companyName, without notify, so OnProvinceChanged
            // and OnCityChanged are not re-entered. The city list is rebuilt in between so that
            // the city lookup sees the new province's cities.
            foreach (TMP_Dropdown.OptionData option in drop_province.options)
            {
                if (pv == option.text)
                {
                    drop_province.SetValueWithoutNotify(drop_province.options.IndexOf(option));
                    break;
                }
            }
            ReSetupCityDropDown();
            foreach (TMP_Dropdown.OptionData option in drop_city.options)
            {
                if (ct == option.text)
                {
                    drop_city.SetValueWithoutNotify(drop_city.options.IndexOf(option));
                    break;
                }
            }

            // Closes either list if it was left open.
            if (drop_province.IsExpanded)
                drop_province.Hide();
            if (drop_city.IsExpanded)
                drop_city.Hide();

        }

        public void OnProvinceChanged(int value)
        {
            // Reads the dropdown's own value rather than the argument, then maps the caption back
            // to a code.
            string text = drop_province.options[drop_province.value].text;
            companyName.province = GetPvCode(text);

            // Resets to city code 1 so the city dropdown can select that city's name for the new
            // province.
            companyName.city = 1;
            SetupDropDownWithCurrentLocation();
        }

        public void OnCityChanged(int value)
        {

            string text = drop_city.options[drop_city.value].text;
            // Looks the city name up inside the Province given by companyName.pv.
            companyName.city = GetCtCode(companyName.pv, text);
        }

        public void OnNameChanged(string text)
        {
            companyName.mName = text;
        }

        public int GetPvCode(string string_pv)
        {
            foreach (var dic in LocationManager.province_dic)
            {
                if (dic.Value.province_name == string_pv)
                    return dic.Key;
            }
            // Unknown names fall back to 11, the same default GetRandomLocation starts from.
            return 11;
        }

        public int GetCtCode(Province pv, string string_ct)
        {
            // A null province or an unmatched name returns city code 1.
            if (pv == null) return 1;
            foreach (var dic in pv.city_dic)
            {
                if (dic.Value == string_ct)
                    return dic.Key;
            }
            return 1;
        }
    }
}
