/*
 * Base for factories that map string keys to prebuilt WPF elements. The constructor calls the
 * abstract InitDic, so each subclass fills ContentDic as soon as it is created. Callers look views
 * up with the string indexer and use DefaultKey for the view to show first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    public abstract class UIContentFactory
    {
        #region 属性

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so InitDic must add each key once.
        /// </summary>
        protected Dictionary<string,FrameworkElement> ContentDic = new Dictionary<string, FrameworkElement>();

        /// <summary>
        /// UI内容构建字典
        /// </summary>
        public FrameworkElement this[string index]
        {
            get
            {
                // An unknown key yields null rather than an exception; a null key still throws
                // from TryGetValue.
                if (ContentDic.TryGetValue(index, out FrameworkElement ui))
                {
                    return ui;
                }
                return null;
            }
        }

        /// <summary>
        /// UI内容Key
        /// </summary>
        public HashSet<string> Keys { get; set; } = new HashSet<string>();

        #endregion

        /// <summary>
        /// 默认的试图
        /// </summary>
        public abstract string DefaultKey { get; }

        public UIContentFactory()
        {
            // Virtual call from the constructor: it runs before any subclass constructor body, so
            // InitDic must not depend on state set there.
            InitDic();
        }

        /// <summary>
        /// 初始化界面字典
        /// </summary>
        public abstract void InitDic();
    }
}
