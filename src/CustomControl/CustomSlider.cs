using System.Windows.Controls;

namespace BlankApp.CustomControl
{
    /// <summary>
    /// The slider of a master volume and the bar of a level meter.
    /// </summary>
    public class CustomSlider : Slider
    {
    }
}
