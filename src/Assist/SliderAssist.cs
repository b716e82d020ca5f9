/*
 * Registers four attached double properties, ImageWidth, ImageHeight, HideHeight and
 * TopHideHeight, each defaulting to 0 and read or written through its own static Get/Set pair. The
 * class only stores these values on the element; nothing here uses them or links one to another.
 */
using System.Windows;

namespace BlankApp.Assist;
public static class SliderAssist
{
    /// <summary>
    /// (double)0 keeps the default a double; an int literal would not match the registered type and
    /// registration would throw.
    /// </summary>
    public static readonly DependencyProperty ImageWidthProperty =
       DependencyProperty.RegisterAttached("ImageWidth", typeof(double), typeof(SliderAssist), new FrameworkPropertyMetadata((double)0));

    public static double GetImageWidth(DependencyObject element)
    {
        return (double)element.GetValue(ImageWidthProperty);
    }

    public static void SetImageWidth(DependencyObject element, double imageWidth)
    {
        element.SetValue(ImageWidthProperty, imageWidth);
    }

    public static readonly DependencyProperty ImageHeightProperty =
       DependencyProperty.RegisterAttached("ImageHeight", typeof(double), typeof(SliderAssist), new FrameworkPropertyMetadata((double)0));

    public static double GetImageHeight(DependencyObject element)
    {
        return (double)element.GetValue(ImageHeightProperty);
    }

    public static void SetImageHeight(DependencyObject element, double imageHeight)
    {
        element.SetValue(ImageHeightProperty, imageHeight);
    }

    /// <summary>
    /// Declared as double so the metadata default already has the registered type without a cast.
    /// </summary>
    private static readonly double DefaultHideHeight = 0;
    public static readonly DependencyProperty HideHeightProperty =
       DependencyProperty.RegisterAttached("HideHeight", typeof(double), typeof(SliderAssist), new FrameworkPropertyMetadata(DefaultHideHeight));

    /// <summary>
    /// Returns 0 for any element that never set the value, since that is the registered default.
    /// </summary>
    public static double GetHideHeight(DependencyObject element)
    {
        return (double)element.GetValue(HideHeightProperty);
    }

    public static void SetHideHeight(DependencyObject element, double hideHeight)
    {
        element.SetValue(HideHeightProperty, hideHeight);
    }

    private static readonly double DefaultTopHideHeight = 0;
    public static readonly DependencyProperty TopHideHeightProperty =
       DependencyProperty.RegisterAttached("TopHideHeight", typeof(double), typeof(SliderAssist), new FrameworkPropertyMetadata(DefaultTopHideHeight));

    public static double GetTopHideHeight(DependencyObject element)
    {
        return (double)element.GetValue(TopHideHeightProperty);
    }

    public static void SetTopHideHeight(DependencyObject element, double TopHideHeight)
    {
        element.SetValue(TopHideHeightProperty, TopHideHeight);
    }
}
