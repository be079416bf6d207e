/*
 * Hosts the main content area. It swaps UIElements fetched by key from a UIContentFactory and
 * slides them horizontally by animating TranslateTransform.X. ChangeToView looks up the key and,
 * when the factory returns an element, records CurrentKey and assigns MainContent. If an element
 * with a render transform is already shown, the setter plays the leave animation first and defers
 * the swap to that animation's completion callback. Otherwise it swaps at once and plays the enter
 * animation. The constructor shows the factory's default key.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WordVstoTest.TaskPanelControl.WPFControls;
using WordVstoTest.Unities;
namespace WordVstoTest.ViewModels
{
    public class MainViewModel : NotifyPropertyObject, IPageChange
    {
        /// <summary>
        /// 动态的主视图内容
        /// </summary>
        public UIElement MainContent
        {
            get
            {
                return _uiElement;
            }
            set
            {
                // Assigning the element already shown does nothing, so no animation restarts.
                if (_uiElement != value)
                {
                    var depProp = TranslateTransform.XProperty;
                    if (_uiElement != null && _uiElement.RenderTransform != null)
                    {

                        //有旧的uiElement，需要将上一个动画完成之后再修改
                        _animationHelper.SetLeaveCompletedAction(() =>
                        {
                            // Runs only after the leave animation ends. Until then the getter
                            // still returns the old element, even though CurrentKey has already
                            // changed.
                            _uiElement = value;
                            OnpropertyChanged("MainContent");
                            // Each incoming element gets a new transform, replacing whatever
                            // transform it had, so the enter animation always starts from a fresh
                            // X offset.
                            _uiElement.RenderTransform = new TranslateTransform();
                            _uiElement.RenderTransform.BeginAnimation(depProp, _animationHelper.EnterElementAnimation);
                        });
                        _uiElement.RenderTransform.BeginAnimation(depProp, _animationHelper.LeaveElementAnimation);
                    }
                    else
                    {
                        _uiElement = value;
                        OnpropertyChanged("MainContent");
                        _uiElement.RenderTransform = new TranslateTransform();
                        _uiElement.RenderTransform.BeginAnimation(depProp, _animationHelper.EnterElementAnimation);
                    }
                }
            }
        }

        UIElement _uiElement;
        UIContentFactory _contentFactory;
        AnimationHelper _animationHelper = new AnimationHelper();

        public MainViewModel(UIContentFactory uIContentFactory)
        {
            _contentFactory = uIContentFactory;
            //初始化首页
            ChangeToView(_contentFactory.DefaultKey);
        }

        public string CurrentKey { get; set; }

        /// <summary>
        /// 切换到其他视图
        /// </summary>
        public void ChangeToView(string stringKey)
        {
            // When the factory returns null for a key, CurrentKey and the shown content stay as
            // they were. This check also keeps null out of the MainContent setter, which
            // dereferences the new element.
            if (_contentFactory[stringKey] != null)
            {
                CurrentKey = stringKey;
                MainContent = _contentFactory[stringKey];
            }
        }
    }
}
