/*
 * Keeps one selected title out of an ordered list and drives one or more page controllers from it.
 * Selecting a title, directly, by index or by stepping, clears the old title's flag, sets the new
 * one's and stores its position in titles. It then opens the page with that same index in every
 * page controller and raises evt_OnTitleChanged. Init must run before the first selection; Awake
 * calls it, and OnEnable then reapplies the stored index.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class Catalogue : MonoBehaviour
    {
        #region 外部数据
        public RectTransform titleGrid;
        public List<CatalogueTitle> titles;
        public List<PageController> pageControllers;
        /// <summary>
        /// Guards Init so the titles and page controllers are set up only once per component.
        /// </summary>
        public bool isInitialized;

        public CatalogueTitle currentTitle;
        public int currentTitleIndex;

        public bool loopSelect = true;

        public UnityEvent<int> evt_OnTitleChanged;
        #endregion

        #region 基本属性
        /// <summary>
        /// With loopSelect off and three titles, index 0 gives hasPre false and index 2 gives
        /// hasNext false; with it on, both are always true.
        /// </summary>
        public bool hasPre => loopSelect || currentTitleIndex != 0;
        public bool hasNext => loopSelect || currentTitleIndex != (titles.Count - 1);
        #endregion

        #region 生命周期函数
        private void Awake()
        {
            Init();
        }

        private void OnEnable()
        {
            // Re-selects the stored index; if that title is already current, SelectTitle returns
            // early and no events fire.
            SelectTitle(currentTitleIndex);
        }
        #endregion

        #region 功能函数
        public void Init()
        {
            if (isInitialized)
            {
                Debug.Log("重复初始化");
                return;
            }
            foreach (var title in titles)
            {
                // Moving each title to the end of its parent in list order makes their sibling
                // order match the list.
                title.transform.SetAsLastSibling();
                title.catalogue = this;
                title.isSelected = false;
            }
            foreach (var pageController in pageControllers)
            {
                pageController.Init();
                // currentPage is set to the first page without opening it, so the first OpenPage
                // call closes that page before opening the chosen one.
                pageController.currentPage = pageController.pages[0];
            }
            isInitialized = true;
        }

        public void SelectTitle(CatalogueTitle title)
        {
            if (!title)
            {
                return;
            }
            if (currentTitle && currentTitle == title)
            {
                return;
            }
            if (currentTitle)
            {
                currentTitle.isSelected = false;
            }
            currentTitle = title;
            currentTitle.isSelected = true;
            // The index is the title's position in titles, and it is the page index passed to
            // every controller.
            currentTitleIndex = titles.IndexOf(currentTitle);
            foreach (var pageController in pageControllers)
            {
                pageController.OpenPage(currentTitleIndex);
            }
            evt_OnTitleChanged?.Invoke(currentTitleIndex);
        }
        public void SelectTitle(int titleIndex)
        {
            SelectTitle(titles.GetCiycleItem(titleIndex));
        }
        public void Select_Next()
        {
            if (!hasNext)
            {
                return;
            }
            // With looping on, the index may step past either end and is handed to GetCiycleItem
            // unchanged.
            SelectTitle(currentTitleIndex + 1);
        }

        public void Select_Pre()
        {
            if (!hasPre)
            {
                return;
            }
            SelectTitle(currentTitleIndex - 1);
        }

        public void FindTitleInChildren()
        {
            titles = GetComponentsInChildren<CatalogueTitle>().ToList();
        }
        #endregion
    }
}
