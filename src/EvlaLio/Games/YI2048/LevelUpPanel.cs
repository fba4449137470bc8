/*
 * Shows the level-up screen and handles its two ways of closing. When shown, it fills in an
 * investor message naming the card removed at this level, star ratings for the previous and
 * current level, and two crowCount labels. Closing normally gives a 5% chance of one extra
 * freeCount. Closing through a rewarded ad adds three to crowCount and one freeCount. Init must
 * run once before the buttons do anything, and every GameManager access goes through a lazily
 * resolved property.
 */
using EvlaLio.Plugins.AD;
using EvlaLio.Plugins.UIEngine;
using DG.Tweening;
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Games.YI2048
{
	/// <summary>
	/// 升级界面.
	/// </summary>
	public class LevelUpPanel : MonoBehaviour
	{

		#region 属性

		private GameManager _manaegr;

		/// <summary>
		/// Uses the cached reference if it is set. Otherwise, if GameManager.instance is not set
		/// yet, it calls SingletonInit on the first GameManager found in the scene and then caches
		/// instance.
		/// </summary>
		private GameManager manager
		{
			get
			{
				// 是否需要初始化
				if (_manaegr)
				{
					return _manaegr;
				}

				if (!GameManager.instance)
				{
					// 初始化
					FindObjectOfType<GameManager>().SingletonInit();
				}

				if (!_manaegr)
				{
					_manaegr = GameManager.instance;
				}

				return _manaegr;
			}
			set => _manaegr = value;
		}

		public Button btn_Normal;

		public Button btn_Video;

		public Image img_animal;
		public Transform tr_Stemp;
		public TMPro.TMP_Text text_Inverstor;

		[Space(10)]
		public TMP_Text text_crow;

		public TMP_Text text_turn_last;

		public TMP_Text text_turn_current;

		public TMP_Text text_normal;
		public TMP_Text text_plus;

		public StarGrid star_last;
		public StarGrid star_current;

		public bool isLoading = false;
		/// <summary>
		/// 组件是否已经初始化.
		/// </summary>
		public bool isInitialized { get; private set; }
		#endregion

		/// <summary>
		/// Each call adds another listener to each button, so this is meant to run once per panel.
		/// </summary>
		public void Init()
		{
			isInitialized = true;
			Load();
			Apply();

			btn_Normal.onClick.AddListener(NormalClose);
			btn_Video.onClick.AddListener(VideoClose);
		}

		public void Save()
		{

		}

		public void Load()
		{

		}

		public void Apply()
		{

		}

		public void Show()
		{
			gameObject.SetActive(true);
			int lvl = manager.level;
			var curRate = manager.levelUpSystem.currentRate.rateName;
			var curNeedExp = manager.levelUpSystem.currentRate.needExp.ToString();
			// The removed card comes from index lvl - 2, one step behind the previous level used
			// below. For example, at level 5 the card index is 3, while the star rows show levels
			// 4 and 5.
			var firedCardData = EIExtension.GetCiycleItem(manager.cardManager.customCardDatas, lvl - 2);
			text_Inverstor.text = $"你们公司前景不错!我决定投了!目前我给你们公司评级为<color=#C41B1B>{curRate}</color>,下一轮投资请完成<color=#C41B1B>{curNeedExp}</color>点业绩。<color=#C41B1B>{firedCardData.cardName}</color>已经不再适合现在的公司规模了，我已经帮你开除掉了!";
			img_animal.sprite = firedCardData.icon;

			// 上一轮数据.
			int lastTurnstarCount = 0;
			int lastTurnStarMaxCount = 0;
			// The -1 is only a starting value, because the out call always assigns it.
			int lastTurnMaxCount = -1;
			manager.GetStarCountMaxCountTurn(lvl - 1, out lastTurnstarCount, out lastTurnStarMaxCount, out lastTurnMaxCount);

			text_turn_last.text = manager.GetTurnNameByTurnIndex(lastTurnMaxCount);
			star_last.SetStarCount(lastTurnstarCount, lastTurnStarMaxCount);

			// 当前轮数据.
			int curTurnstarCount = 0;
			int curTurnStarMaxCount = 0;
			int curTurnMaxCount = -1;
			manager.GetStarCountMaxCountTurn(lvl, out curTurnstarCount, out curTurnStarMaxCount, out curTurnMaxCount);

			text_turn_current.text = manager.GetTurnNameByTurnIndex(curTurnMaxCount);
			star_current.SetStarCount(curTurnstarCount, curTurnStarMaxCount);

			// Resets the stamp to its parent's origin. From() then tweens it from world z -200
			// back to that position over 0.2 seconds.
			tr_Stemp.localPosition = Vector3.zero;
			tr_Stemp.DOMoveZ(-200, 0.2f).From();

			text_normal.text = String.Format("{0}天", manager.levelUpSystem.data.crowCount);
			// This label previews the total after the ad reward, which adds the same 3 in
			// VideoClose. For example, crowCount 4 shows 4天 here and 7天 above.
			text_plus.text = String.Format("{0}天", manager.levelUpSystem.data.crowCount + 3);

		}

		public void NormalClose()
		{
			gameObject.SetActive(false);

			float chance = 0.05f;

			// Range(0f, 1f) returns a float in [0, 1], so a value below 0.05 gives roughly a 5%
			// chance to add one freeCount and save it.
			if (UnityEngine.Random.Range(0f, 1f) < chance)
			{
				manager.jSZ.data.freeCount++;
				manager.jSZ.Save();
			}
		}

		public void VideoClose()
		{
			// Ignores repeat taps while an ad is pending. The callback clears the flag whatever
			// the result.
			if (isLoading) return;

			isLoading = true;

			UnityAction<PlayADResultType> action = res =>
			{
				// Unknow is rewarded the same as Success. Any other result grants nothing and
				// leaves the panel open.
				if (res == PlayADResultType.Success || res == PlayADResultType.Unknow)
				{
					manager.levelUpSystem.data.crowCount+=3;
					gameObject.SetActive(false);

					manager.jSZ.data.freeCount++;
					manager.jSZ.Save();
				}

				isLoading = false;
			};

			// 播放广告.
			ADRequest request = new ADRequest()
			{
				adType = ADType.Reward,
				channel = ADChannelType.Any,
			};

			EIAD.Instance.PlayAD(request, action);
		}
	}
}
