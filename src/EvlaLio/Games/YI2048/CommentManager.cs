/*
 * Shows one comment at a time in a popup: an avatar image flips in and a dialog types out the
 * text. Comments wait in a list kept sorted by descending priority. Update takes the next one when
 * nothing is showing or the current one has passed maxShowTime, and closes the popup once the list
 * is empty. At Start, the per-type inspector lists are gathered into commentsDic, and Replace
 * fills bracketed placeholders in their templates from a dictionary. Update, DisplayComment,
 * EndDisplay and the enqueue rules all share isDisplaying, showTime and currentComment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvlaLio;
using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

namespace EvlaLio.Games.YI2048
{
    /// <summary>
    /// 评论弹窗管理
    /// </summary>
    public class CommentManager : MonoBehaviour
    {
        private GameManager _manager;
        /// <summary>
        /// Same lazy lookup as CardManager: it initialises the scene's GameManager if the static
        /// instance is unset, then caches it.
        /// </summary>
        public GameManager manager
        {
            get
            {
                if (!GameManager.instance)
                {
                    FindObjectOfType<GameManager>().SingletonInit();
                }
                if (!_manager)
                {
                    _manager = GameManager.instance;
                }
                return _manager;
            }
            set => _manager = value;
        }
        public Image img_reporter;
        public TMP_Text text_content;
        public RectTransform dialog;
        /// <summary>
        /// sprite_qier is the fallback avatar for comments without an icon. CardManager passes
        /// sprite_pig and sprite_crow for its event comments.
        /// </summary>
        public Sprite sprite_qier, sprite_pig,sprite_crow;
        /// <summary>
        /// 最小显示时长
        /// </summary>
        public float minShowTime = 3f;
        /// <summary>
        /// 最大显示时长
        /// </summary>
        public float maxShowTime = 10f;

        /// <summary>
        /// Seconds for each avatar flip, and the pause DisplayComment waits before opening the
        /// dialog.
        /// </summary>
        public float duration = 0.2f;
        /// <summary>
        /// 评论配置字典
        /// </summary>
        public Dictionary<CommentType, List<CommentDataReceive>> commentsDic;
        /// <summary>
        /// 第一学季评论
        /// </summary>
        public List<CommentDataReceive> comments_firstSeason;
        /// <summary>
        /// 第一学年评论
        /// </summary>
        public List<CommentDataReceive> comments_firstYear;
        /// <summary>
        /// 学季评论
        /// </summary>
        public List<CommentDataReceive> comments_season;
        /// <summary>
        /// 学年评论
        /// </summary>
        public List<CommentDataReceive> comments_year;
        /// <summary>
        /// 卡片解锁评论
        /// </summary>
        public List<CommentDataReceive> comments_unlock;
        public List<CommentDataReceive> comments_bademo;
        /// <summary>
        /// SSR评论
        /// </summary>
        public List<CommentDataReceive> comments_SSR;
        /// <summary>
        /// SR评论
        /// </summary>
        public List<CommentDataReceive> comments_SR;
        public List<CommentDataReceive> comments_depart;
        public List<CommentDataReceive> comments_undo;
        public List<CommentDataReceive> comments_lowout;
        public List<CommentDataReceive> comments_rebuild;
        public List<CommentDataReceive> comments_holiday;
        public List<CommentDataReceive> comments_cut;
        public List<CommentDataReceive> comments_cardup;
        /// <summary>
        /// 当前评论
        /// </summary>
        public Comment currentComment;
        /// <summary>
        /// 评论展示队列
        /// </summary>
        public List<Comment> commentQueue;
        /// <summary>
        /// 正在展示评论
        /// </summary>
        bool isDisplaying = false;
        /// <summary>
        /// 显示时间
        /// </summary>
        float showTime = 0f;
        /// <summary>
        /// The typing tween on text_content. It is killed before new text is set so an unfinished
        /// typing effect stops.
        /// </summary>
        private Tweener tweener_Text;

        /// <summary>
        /// Dialog width captured at Start. It is reapplied on every show because the height is
        /// recalculated from the text each time.
        /// </summary>
        private float dialogSize;
        // Start is called before the first frame update
        void Start()
        {
            // Both popup parts start hidden. commentsDic is built here, and CardManager's comment
            // helpers read it, so it must exist before they run.
            img_reporter.gameObject.SetActive(false);
            dialog.gameObject.SetActive(false);
            commentsDic = GetCommentsDic();
            dialogSize = dialog.sizeDelta.x;
        }

        // Update is called once per frame
        void Update()
        {
            //展示时间计时
            if (isDisplaying)
            {
                // showTime counts only while a comment is showing. DisplayComment and EndDisplay
                // reset it to 0.
                showTime += Time.deltaTime;
            }
            //条件下切换弹窗展示数据
            if (!isDisplaying || showTime > maxShowTime)
            {
                // Once the current comment passes maxShowTime, a queued comment replaces it. With
                // nothing queued, EndDisplay hides the popup.
                if (commentQueue.Count > 0)
                {
                    DisplayComment();
                }
                else
                {
                    EndDisplay();
                }
            }

        }
        /// <summary>
        /// Maps each CommentType to its inspector list. Dictionary.Add throws on a repeated key, so
        /// each type may appear once. The lists are stored by reference, so later changes to a
        /// field's list show through the map.
        /// </summary>
        public Dictionary<CommentType, List<CommentDataReceive>> GetCommentsDic()
        {
            var dic = new Dictionary<CommentType, List<CommentDataReceive>>();
            dic.Add(CommentType.firstSeason, comments_firstSeason);
            dic.Add(CommentType.firstYear, comments_firstYear);
            dic.Add(CommentType.season, comments_season);
            dic.Add(CommentType.year, comments_year);
            dic.Add(CommentType.unlock, comments_unlock);
            dic.Add(CommentType.bademo, comments_bademo);
            dic.Add(CommentType.SSR, comments_SSR);
            dic.Add(CommentType.SR, comments_SR);
            dic.Add(CommentType.depart, comments_depart);
            dic.Add(CommentType.undo, comments_undo);
            dic.Add(CommentType.lowout, comments_lowout);
            dic.Add(CommentType.rebuild, comments_rebuild);
            dic.Add(CommentType.holiday, comments_holiday);
            dic.Add(CommentType.cut, comments_cut);
            dic.Add(CommentType.cardup, comments_cardup);

            return dic;
        }

        /// <summary>
        /// 展示评论
        /// </summary>
        public async void DisplayComment()
        {
            // As an async void method it returns to its caller at the first await. isDisplaying
            // and showTime are set before that point, so Update does not dequeue again until
            // maxShowTime has passed.
            if (commentQueue.Count == 0)
            {
                return;
            }
            //出队
            var comment = CommentQueue_Dequeue();
            Debug.Log("展示:" + comment.content);
            // Read before isDisplaying is set, so the branch below can tell a fresh popup apart
            // from one that replaces a shown comment. A fresh popup flips in from -90 degrees; a
            // replacement flips out, swaps the sprite and flips in.
            var isDisplayed = isDisplaying;
            currentComment = comment;
            isDisplaying = true;
            showTime = 0f;
            img_reporter.gameObject.SetActive(true);
            //头像翻转
            if (img_reporter)
            {
                //首次启动动画
                if (!isDisplayed)
                {
                    img_reporter.sprite = comment.sprite_icon;
                    img_reporter.gameObject.SetActive(true);
                    img_reporter.transform.localEulerAngles = Vector3.zero;
                    // From() runs the tween from -90 degrees on X back to the zero rotation set
                    // just above, with a bounce.
                    img_reporter.transform.DORotate(new Vector3(-90f, 0f, 0f), duration).SetEase(Ease.OutBounce).From();
                }
                else//已经启动,重新开始计时
                {
                    // When the avatar sprite is unchanged there is no flip, only the pause below.
                    if (img_reporter.sprite != comment.sprite_icon)
                    {
                        img_reporter.transform.localEulerAngles = Vector3.zero;
                        img_reporter.transform.DORotate(new Vector3(-90f, 0f, 0f), duration).SetEase(Ease.InSine);
                        img_reporter.gameObject.SetActive(true);
                        // Waits for the flip-out to finish before the sprite is swapped, so the
                        // new avatar appears only as it flips back in.
                        await new WaitForSeconds(duration);
                        img_reporter.gameObject.SetActive(true);
                        img_reporter.sprite = comment.sprite_icon;
                        img_reporter.transform.localEulerAngles = Vector3.zero;
                        img_reporter.transform.DORotate(new Vector3(-90f, 0f, 0f), duration).SetEase(Ease.OutBounce).From();
                    }
                }
            }
            // The dialog opens only after this pause, so the text appears once the avatar flip has
            // had time to end.
            await new WaitForSeconds(duration);
            img_reporter.gameObject.SetActive(true);
            //字体变化
            if (text_content)
            {
                // Kills any running typing tween before the text changes. The coroutine then
                // starts a new tween on the new text.
                tweener_Text?.Kill();
                text_content.text = comment.content;
            }
            CallDialog(duration);
        }
        /// <summary>
        /// 展示结束
        /// </summary>
        async void EndDisplay()
        {
            // State is cleared first, so Update and the enqueue rules see an idle popup at once.
            // The image is hidden only after the flip-out has had duration seconds.
            isDisplaying = false;
            showTime = 0f;
            currentComment = null;
            if (img_reporter)
            {
                img_reporter.transform.localEulerAngles = Vector3.zero;
                img_reporter.transform.DORotate(new Vector3(-90f, 0f, 0f), duration).SetEase(Ease.InSine);
            }
            if (dialog)
            {
                dialog.gameObject.SetActive(false);
            }
            await new WaitForSeconds(duration);
            img_reporter.gameObject.SetActive(false);
        }

        /// <summary>
        /// 展示评论
        /// </summary>
        /// <param name="comment"></param>
        public void ShowComment(Comment comment)
        {
            // A comment without an icon gets sprite_qier before it is queued.
            if (!comment.sprite_icon)
            {
                comment.sprite_icon = sprite_qier;
            }
            CommentQueue_Enqueue(comment);
        }

        /// <summary>
        /// Converts a data entry: its priority is copied, and Replace fills the content's
        /// placeholders using dic.
        /// </summary>
        public void ShowComment(CommentDataReceive data, Dictionary<string, string> dic, Sprite sprite_icon = null)
        {
            Comment comment = new Comment()
            {
                priority = data.priority,
                sprite_icon = sprite_icon,
                content = Replace(data.content, dic),
            };
            ShowComment(comment);
        }
        /// <summary>
        /// 指定Type的评论词条
        /// </summary>
        /// <param name="type"></param>
        public void ShowComment(CommentType type, Sprite sprite_icon = null)
        {
            var list = commentsDic[type];
            switch (type)
            {
                case CommentType.season:
                    sprite_icon = sprite_qier;
                    break;
                case CommentType.year:
                    sprite_icon = sprite_qier;
                    break;
                case CommentType.SSR:
                    sprite_icon = sprite_pig;
                    break;
                case CommentType.SR:
                    break;
                case CommentType.depart:
                    break;
                case CommentType.undo:
                    break;
                case CommentType.lowout:
                    break;
                case CommentType.rebuild:
                    break;
                case CommentType.holiday:
                    break;
            }
            if (list.Count == 0)
            {
                Debug.Log("该类型的评论为空");
                return;
            }
            UnityEngine.Random.Range(0, list.Count);
        }
        /// <summary>
        /// 显示评论
        /// </summary>
        /// <param name="content"></param>
        public void ShowComment(string content, int priority = 0, Sprite sprite_icon = null)
        {
            Comment comment = new Comment()
            {
                content = content,
                priority = priority,
                sprite_icon = sprite_icon,
            };
            ShowComment(comment);
        }
        /// <summary>
        /// 评论入队
        /// </summary>
        /// <param name="comment"></param>
        public void CommentQueue_Enqueue(Comment comment)
        {
            // A null comment is logged and dropped.
            if (comment == null)
            {
                Debug.Log("元素为空,不能入队");
                return;
            }
            // While a priority-5 comment is showing, anything below 5 is dropped, not queued. For
            // example, a 3 arriving then is lost, while another 5 is accepted.
            if (currentComment != null && currentComment.priority == 5 && comment.priority < 5)
            {
                Debug.Log("当5类报告出现时,直到5类报告强制时间结束前,不能入队");
                return;
            }
            Debug.Log("入队");
            commentQueue.Add(comment);
            // Negating CompareTo sorts by descending priority, so index 0 holds the highest
            // priority. List.Sort is not stable, so equal priorities may not keep their arrival
            // order.
            commentQueue.Sort(delegate (Comment x, Comment y)
            {
                return -(x.CompareTo(y));
            });
            // A comment with priority 4 or more that is at least the current one's priority ends
            // the current comment at once. For example, current 4 and new 5 shows the top of the
            // list now, which is the new comment unless an equal or higher one was already
            // waiting.
            if (currentComment != null && comment.priority > 3 && comment.priority >= currentComment.priority)
            {
                Debug.Log("当出现按钮评论时,如当前展示评论优先级<=按钮评论的优先级,无视强制时间,直接展示");
                DisplayComment();
                return;
            }
        }

        /// <summary>
        /// 评论出队
        /// </summary>
        /// <returns></returns>
        public Comment CommentQueue_Dequeue()
        {
            // Takes index 0, the highest priority after sorting. It returns null on an empty list;
            // DisplayComment checks Count before calling.
            if (commentQueue.Count <= 0)
            {
                return null;
            }
            Comment value = commentQueue[0];
            commentQueue.Remove(value);
            return value;
        }
        /// <summary>
        /// 检索关键字
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public List<string> GetReplaceKeys(string origin)
        {
            // A non-greedy match returns each token with its brackets. For example, "a[x]b[y]"
            // gives "[x]" and "[y]". A token that appears twice in the text is returned twice.
            string regex = "\\[(?<v>.*?)\\]";
            MatchCollection mc = new Regex(regex).Matches(origin);
            List<string> keys = new List<string>();
            for (int i = 0; i < mc.Count; i++)
            {
                keys.Add(mc[i].Value);
            }
            return keys;
        }
        /// <summary>
        /// 覆写
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public string Replace(string origin, Dictionary<string, string> dic, bool delete = true)
        {
            // Keys are gathered from origin before any substitution, and string.Replace swaps
            // every occurrence of a key. Keys missing from dic are removed when delete is true, or
            // otherwise left in and only logged.
            List<string> keys = GetReplaceKeys(origin);
            string target = origin;
            for (int i = 0; i < keys.Count; i++)
            {
                var key = keys[i];
                if (dic.ContainsKey(keys[i]))
                {
                    string value = dic[key];
                    target = target.Replace(key, value);
                }
                else
                {
                    if (delete)
                    {
                        target = target.Replace(key, "");
                    }
                    Debug.Log("检索到未定义关键字:" + key);
                }
            }
            return target;
        }
        /// <summary>
        /// 唤起对话窗口
        /// </summary>
        void CallDialog(float delay = 0.1f)
        {
            // Hides the dialog and restores its width, then restarts the coroutine by name so only
            // one show is pending. StopCoroutine with a string stops only coroutines started with
            // a string, so both calls use the name.
            if (dialog)
            {
                dialog.gameObject.SetActive(false);
                dialog.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dialogSize);
                StopCoroutine("IE_WaitforSecend");
                StartCoroutine("IE_WaitforSecend");
            }
        }
        IEnumerator IE_WaitforSecend()
        {
            //必须要wait一帧
            yield return new WaitForEndOfFrame();
            dialog.gameObject.SetActive(true);
            dialog.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, dialogSize);
            // The height comes from preferredHeight, read after the end-of-frame wait and after
            // the width reset, so it fits the new text at that width.
            dialog.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, text_content.preferredHeight);
            // Typing takes 0.1 s per character, capped at minShowTime / 3. For example, 50
            // characters would take 5 s, but with minShowTime 3 the cap is 1 s.
            float maxDuration = minShowTime / 3f;
            float currentDuration = 0.1f * text_content.text.Length;
            tweener_Text?.Kill();
            // DOText with From() animates from empty to the full text already assigned, which
            // gives the typewriter effect.
            tweener_Text = text_content.DOText("", currentDuration > maxDuration ? maxDuration : currentDuration).SetEase(Ease.Linear).From();
        }
    }
}
