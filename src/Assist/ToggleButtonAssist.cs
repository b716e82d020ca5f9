/*
 * Registers an attached bool IsFocus, false by default, that any DependencyObject can carry and
 * XAML can bind through the static Get/Set pair.
 */
using System.Windows;

namespace BlankApp.Assist;
public static class ToggleButtonAssist
{
    private static readonly bool DefaultFocus = false;
    public static readonly DependencyProperty IsFocusProperty =
        DependencyProperty.RegisterAttached("IsFocus", typeof(bool), typeof(ToggleButtonAssist), new PropertyMetadata(DefaultFocus));
    /// <summary>
    /// Returns false for any element that never set the flag.
    /// </summary>
    public static bool GetIsFocus(DependencyObject element)
    {
        return (bool)element.GetValue(IsFocusProperty);
    }
    public static void SetIsFocus(DependencyObject element, bool value)
    {
        element.SetValue(IsFocusProperty, value);
    }
}
