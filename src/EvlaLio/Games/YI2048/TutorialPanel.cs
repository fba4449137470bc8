/*
 * Shows the tutorial only on a first game, which is decided by whether the PlayerPrefs key exists.
 * Init must run before StartTutorial, and FinishTutorial writes the key so that later Init calls
 * turn the tutorial off.
 */
using EvlaLio.Plugins.UIEngine;
using UnityEngine;

namespace EvlaLio.Games.YI2048
{
	/// <summary>
	/// 教程面板.
	/// </summary>
	public class TutorialPanel : MonoBehaviour
	{
		public const string key = "IsFirstGame";

		/// <summary>
		/// 是否是第一次游戏.
		/// </summary>
		public bool isFirstGame = true;

		/// <summary>
		/// This is a hidden serialized cache. When it is unset, the getter fills it with the first
		/// Catalogue on this object or its children.
		/// </summary>
		[HideInInspector, SerializeField] private Catalogue _catalogue;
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

		/// <summary>
		/// 初始化.
		/// </summary>
		public void Init()
		{
			gameObject.SetActive(false);

			// 检查是否有记录.
			if (PlayerPrefs.HasKey(key))
			{
				isFirstGame = false;
			}
		}

		/// <summary>
		/// 开始教程.
		/// </summary>
		public void StartTutorial()
		{
			if (!isFirstGame)
			{
				return;
			}

			gameObject.SetActive(true);

			catalogue.Init();
			catalogue.SelectTitle(0);
		}

		/// <summary>
		/// 结束教程.
		/// </summary>
		public void FinishTutorial()
		{
			gameObject.SetActive(false);

			// Init checks only whether the key exists, so the stored 0 carries no meaning. The
			// change takes effect at the next Init.
			PlayerPrefs.SetInt(key, 0);
		}
	}
}
