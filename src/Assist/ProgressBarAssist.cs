/*
 * Registers three attached properties that any DependencyObject can carry: a CornerRadius of 2 on
 * each corner by default, and RadiusX and RadiusY doubles that default to 0. Nothing in the class
 * reads them; each value is only stored on the element through its Get/Set pair, for styles or
 * templates to bind.
 */
using System.Windows;

namespace BlankApp.Assist;
public static class ProgressBarAssist
{
    /// <summary>
    /// new(2) gives all four corners a radius of 2.
    /// </summary>
    private static readonly CornerRadius DefaultCornerRadius = new(2);
    public static readonly DependencyProperty CornerRadiusProperty
        = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ProgressBarAssist), new PropertyMetadata(DefaultCornerRadius));

    public static CornerRadius GetCornerRadius(DependencyObject element)
    {
        return (CornerRadius)element.GetValue(CornerRadiusProperty);
    }
    public static void SetCornerRadius(DependencyObject element, CornerRadius value)
    {
        element.SetValue(CornerRadiusProperty, value);
    }

    /// <summary>
    /// The default is cast to double because WPF needs the metadata default to match the registered
    /// type; a plain int 0 would make registration throw.
    /// </summary>
    public static readonly DependencyProperty RadiusXProperty =
    DependencyProperty.RegisterAttached("RadiusX", typeof(double), typeof(ProgressBarAssist), new FrameworkPropertyMetadata((double)0));
    public static double GetRadiusX(DependencyObject element)
    {
        return (double)element.GetValue(RadiusXProperty);
    }
    public static void SetRadiusX(DependencyObject element, double radiusX)
    {
        element.SetValue(RadiusXProperty, radiusX);
    }

    public static readonly DependencyProperty RadiusYProperty =
    DependencyProperty.RegisterAttached("RadiusY", typeof(double), typeof(ProgressBarAssist), new FrameworkPropertyMetadata((double)0));
    public static double GetRadiusY(DependencyObject element)
    {
        return (double)element.GetValue(RadiusYProperty);
    }
    public static void SetRadiusY(DependencyObject element, double radiusY)
    {
        element.SetValue(RadiusYProperty, radiusY);
    }
}
