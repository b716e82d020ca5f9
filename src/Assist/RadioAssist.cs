/*
 * Registers an attached CornerRadius for any DependencyObject, read and written through a static
 * Get/Set pair.
 */
using System.Windows;

namespace BlankApp.Assist;
public static class RadioAssist
{
    /// <summary>
    /// new(10) gives every corner a radius of 10 unless an element sets its own.
    /// </summary>
    private static readonly CornerRadius DefaultCornerRadius = new(10);

    public static readonly DependencyProperty CornerRadiusProperty
        = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(RadioAssist), new PropertyMetadata(DefaultCornerRadius));
    public static CornerRadius GetCornerRadius(DependencyObject element)
    {
        return (CornerRadius)element.GetValue(CornerRadiusProperty);
    }
    public static void SetCornerRadius(DependencyObject element, CornerRadius value)
    {
        element.SetValue(CornerRadiusProperty, value);
    }
}
