/*
 * Registers one attached Visibility property, Collapsed unless set, with the static Get and Set
 * pair that XAML uses to read and write it on any DependencyObject.
 */
using System.Windows;

namespace BlankApp.Assist;
public static class NumericUpDownAssist
{
    private static readonly Visibility DefaultVisibility = Visibility.Collapsed;
    public static readonly DependencyProperty VisibilityProperty =
        DependencyProperty.RegisterAttached("Visibility", typeof(Visibility), typeof(NumericUpDownAssist), new PropertyMetadata(DefaultVisibility));
    public static Visibility GetVisibility(DependencyObject element)
    {
        // The cast holds because registration fixes the stored type to Visibility.
        return (Visibility)element.GetValue(VisibilityProperty);
    }
    public static void SetVisibility(DependencyObject element, Visibility value)
    {
        element.SetValue(VisibilityProperty, value);
    }
}
