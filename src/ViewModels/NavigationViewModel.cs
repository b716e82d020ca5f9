/*
 * Prism navigation view model that accepts every navigation request, so an existing view instance
 * is reused. Its hooks for navigating to or away from it do nothing, and virtual members let
 * subclasses override them.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;


namespace BlankApp.ViewModels
{
    /// <summary>
    /// 菜单页面
    /// </summary>
    public class NavigationViewModel : BindableBase, INavigationAware
    {
        public NavigationViewModel()
        {
        }
        /// <summary>
        /// Returning true makes the region navigation service reuse this instance instead of
        /// creating a new one.
        /// </summary>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            /***指示此实例是否可用于满足导航请求,默认情况下可重用现有 View***/
            return true;
        }

        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
            /***当此对象不再是导航的当前目标时调用***/
        }

        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            /***当导航事件命中此对象时调用***/
        }
    }
}
