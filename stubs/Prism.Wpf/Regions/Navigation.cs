// Stand-in for Prism.Regions.INavigationAware and NavigationContext, written from the program's calls.

namespace Prism.Regions
{
    /// <summary>
    /// What a navigation request carries. The program only passes it through, so it holds nothing.
    /// </summary>
    public class NavigationContext
    {
    }

    /// <summary>
    /// A view model told about navigation to and from its view.
    /// </summary>
    public interface INavigationAware
    {
        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);

        void OnNavigatedTo(NavigationContext navigationContext);
    }
}
