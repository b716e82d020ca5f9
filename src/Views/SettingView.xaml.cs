/*
 * Lets the user import and export .h1dat mode files by drag-and-drop, restricts what can be typed
 * into text boxes, keeps the selected files on distinct mode slots, and opens an advanced window.
 * The constructor registers Telerik drag handlers on DataGrid. Once the control is loaded, it
 * hooks the host window's message loop so that a left click outside the open AdvancedView calls
 * its TriggerFeedback. Both import and export use the Mode folder under the application base
 * directory.
 */
using BlankApp.CustomControl;
using BlankApp.Dialog;
using BlankApp.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Application = System.Windows.Application;
using MessageBox = BespokeFusion.MaterialMessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace BlankApp.Views;

/// <summary>
///     SettingView.xaml 的交互逻辑
/// </summary>
public partial class SettingView : UserControl
{
    /// <summary>
    /// Set in OnLoaded and stays null when the host window's presentation source is not an
    /// HwndSource.
    /// </summary>
    private HwndSource? _hwndSource;
    /// <summary>
    /// Set only by Button_Click, so WndProc does nothing until the advanced window has been opened
    /// once.
    /// </summary>
    public AdvancedView Advanced { get; private set; }


    public SettingView()
    {
        InitializeComponent();

        Telerik.Windows.DragDrop.DragDropManager.AddDragInitializeHandler(DataGrid, OnDragInitialize);
        Telerik.Windows.DragDrop.DragDropManager.AddDropHandler(DataGrid, OnDrop);
        Loaded += OnLoaded;
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // 允许输入的字符模式的正则表达式  
        var regex = new Regex("[^0-9.]");
        // Setting Handled swallows the input whenever it holds a character other than a digit or a
        // dot, so "1.5" is accepted and "a" is rejected.
        e.Handled = regex.IsMatch(e.Text);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Runs on Loaded because the control has a hosting window only once it is attached to the
        // visual tree.
        _hwndSource = PresentationSource.FromVisual(Window.GetWindow(this)) as HwndSource;
        _hwndSource?.AddHook(WndProc);
    }

    private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
        const int WM_LBUTTONDOWN = 0x0201;

        // Reacts only to left-button-down and leaves handled untouched, so the window still
        // processes the click normally.
        if (msg is WM_LBUTTONDOWN)
            if (Advanced != null && !Advanced.IsMouseOver)
                Advanced.TriggerFeedback();

        return IntPtr.Zero;
    }

    private void OnDrop(object sender, Telerik.Windows.DragDrop.DragEventArgs args)
    {
        // Yields null when the drag carries no file list, and then nothing is copied.
        var data = ((DataObject)args.Data).GetData(DataFormats.FileDrop) as string[];
        if (data != null && data.Length >= 0)
        {
            var dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");

            foreach (var filePath in data)
            {
                // Matches "h1dat" anywhere in the path and always writes the copy with an .h1dat
                // extension, so C:\x\a.h1dat becomes Mode\a.h1dat.
                if (filePath.Contains("h1dat"))
                {
                    var fileName = Path.GetFileNameWithoutExtension(filePath);
                    var targetPath = Path.Combine(dirPath, fileName + ".h1dat");
                    // A file already in the Mode folder under this name would be copied onto
                    // itself, so it is skipped.
                    if (filePath == targetPath)
                        continue;
                    // The name-clash prompt runs only when the sender is a ListBox. Cancel returns
                    // from the whole handler, so the remaining dropped files are skipped as well,
                    // while OK stops the search and goes on to overwrite.
                    if (sender is ListBox list)
                        foreach (var item in list.ItemsSource)
                            if (item is FileModel model && model.FileName == fileName)
                            {
                                var tip = "警告！！！";
                                var message = "当前存在相同名称，是否覆盖当前数据？";
                                // A Lang value of 0 selects the Chinese text, and any other value
                                // selects English.
                                if (BlankApp.Common.NLogConfig.Lang == 0)
                                {
                                    tip = "警告！！！";
                                    message = "当前存在相同名称，是否覆盖当前数据？";
                                }
                                else
                                {
                                    tip = "Warning";
                                    message = "Current data with the same name exists. Do you want to overwrite the current data?";
                                }

                                var result = MessageBox.ShowWithCancel(message, tip);
                                if (result != MessageBoxResult.OK) return;
                                break;
                            }

                    // The copy overwrites an existing target; the read-only flag is cleared
                    // afterwards so the file can be replaced later.
                    File.Copy(filePath, targetPath, true);
                    // 移除只读属性
                    File.SetAttributes(targetPath, File.GetAttributes(targetPath) & ~FileAttributes.ReadOnly);
                }
            }
        }
    }

    private void OnDragInitialize(object sender, Telerik.Windows.DragDrop.DragInitializeEventArgs args)
    {
        args.AllowedEffects = DragDropEffects.Copy;
        var data = DataGrid.SelectedItems;
        // 创建一个新的DataObject
        var dataObject = new DataObject();

        List<string> paths = new();

        foreach (var item in data)
            if (item is FileModel model)
            {
                // One selected model with an empty name cancels the whole drag, even when the
                // other selected models are valid.
                if (string.IsNullOrEmpty(model.FileName))
                    return;
                var dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                var newPath = Path.Combine(dirPath, model.FileName + ".h1dat");
                // Only files that actually exist on disk are offered to the drop target.
                if (File.Exists(newPath))
                    paths.Add(newPath);
            }

        if (paths.Count > 0)
        {
            dataObject.SetData(DataFormats.FileDrop, paths.ToArray());
            DragDrop.DoDragDrop((DependencyObject)args.OriginalSource, dataObject, DragDropEffects.Copy);
        }
    }

    private void TextBox_PreviewTextInput_1(object sender, TextCompositionEventArgs e)
    {
        // 允许输入的字符模式的正则表达式  
        var regex = new Regex("[^0-9]");
        // Unlike the other filter, this one rejects the dot, so only digits get through.
        e.Handled = regex.IsMatch(e.Text);
    }

    private void TextBox_PreviewKeyDown(object? sender, KeyEventArgs e)
    {
        // 检查是否按下的是 Ctrl+A  
        if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.A)
            // 禁用全选功能  
            e.Handled = true; // 标记事件为已处理，阻止其他处理程序处理它  
    }

    private void ListBoxItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true;
    }

    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // 假设DataGrid的ItemsSource是一个ObservableCollection<FileModel>  
        var selectedItems = ((System.Collections.ObjectModel.ObservableCollection<FileModel>)DataGrid.ItemsSource)
            .Where(t => t.IsSelected)
            .ToList(); // 转换为List以便于后续操作  

        // 检查是否有重复的FileMode  
        var duplicates = (from model in selectedItems
            group model by model.FileMode
            into g
            where g.Count() > 1
            from item in g.OrderByDescending(t => t.FileNum)
            select item
            ).ToList();

        foreach (var duplicate in duplicates)
        {
            // The last of its group left on a slot no longer shares it and stays.
            if (selectedItems.Count(t => t.FileMode == duplicate.FileMode) < 2) continue;
            // Only slots 0 to 15 are tried; when all of them are taken, the item keeps its shared
            // mode.
            for (var i = 0; i < 16; i++)
                if (!selectedItems.Any(t => t.FileMode == i))
                {
                    duplicate.FileMode = i;
                    break;
                }

            // The loop ends early once no mode is shared by two selected items.
            if (
                !(from model in selectedItems
                    group model by model.FileMode
                    into g
                    where g.Count() > 1
                    from item in g.OrderByDescending(t => t.FileNum)
                    select item
                ).Any()) break;
        }

        e.Handled = true;
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        var parentWindow = Window.GetWindow(this);
        // Each click creates a new window and replaces the previous reference.
        Advanced = new AdvancedView();
        Advanced.Owner = parentWindow;

        Application.Current.MainWindow.IsHitTestVisible = false;
        Advanced.Show();
    }
}
