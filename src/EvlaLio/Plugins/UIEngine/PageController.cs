/*
 * Opens one page at a time from a list, with optional previous and next buttons whose interactable
 * state follows hasPre and hasNext every frame. Indices count only interactive pages, so
 * currentPageIndex is the open page's position in interactivePages. Catalogue calls Init and then
 * OpenPage by index; the buttons call PrePage and NextPage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EvlaLio.Plugins.UIEngine
{
    public class PageController : MonoBehaviour
    {
        #region 外部数据
        public List<Page> pages;
        public Button btn_pre;
        public Button btn_next;
        public Page currentPage;
        public int currentPageIndex = 0;
        public bool loopPage = false;

        #endregion
        public List<Page> interactivePages
        {
            // Rebuilt on each read, so hasNext and OpenPage see the current isInteractive flags.
            get => pages.Filter(page => page.isInteractive);
        }
        #region 基本属性

        public bool hasPre
        {
            get => loopPage || currentPageIndex != 0;
        }
        public bool hasNext
        {
            // Example: four interactive pages, loopPage off and index 3 give hasNext false, and
            // the next button becomes non-interactable.
            get => loopPage || currentPageIndex != (interactivePages.Count - 1);
        }

        #endregion

        #region 生命周期函数
        private void Awake()
        {
            if (btn_pre)
            {
                btn_pre.onClick.AddListener(PrePage);
            }
            if (btn_next)
            {
                btn_next.onClick.AddListener(NextPage);
            }
        }

        private void Update()
        {
            if (btn_pre)
            {
                btn_pre.interactable = hasPre;
            }
            if (btn_next)
            {
                btn_next.interactable = hasNext;
            }
        }
        #endregion

        #region 功能函数
        public void Init()
        {
            foreach (var page in pages)
            {
                page.pageActived = false;
                page.isInteractive = true;
                // Every page ends closed, interactive and inactive, whatever instanceHideOnClose
                // says.
                page.gameObject.SetActive(false);
            }
        }

        public void OpenPage(Page page)
        {
            if (page == null)
            {
                Debug.Log("翻开空页");
                return;
            }
            if (currentPage)
            {
                currentPage.pageActived = false;
            }
            currentPage = page;
            currentPage.pageActived = true;
            // IndexOf gives -1 if the page is not among the interactive pages.
            currentPageIndex = interactivePages.IndexOf(currentPage);
        }
        public void OpenPage(int pageIndex)
        {
            // Without looping, an index that GetClampIndex would change is dropped, so stepping
            // past either end does nothing.
            if (!loopPage && pageIndex != interactivePages.GetClampIndex(pageIndex))
            {
                return;
            }
            OpenPage(interactivePages.GetCiycleItem(pageIndex));
        }
        public void PrePage()
        {
            OpenPage(currentPageIndex - 1);
        }
        public void NextPage()
        {
            OpenPage(currentPageIndex + 1);
        }

        public void FindPagesInChildren()
        {
            // Passing true also finds pages on inactive objects, which Init leaves inactive.
            pages = GetComponentsInChildren<Page>(true).ToList();
        }
        #endregion
    }
}
