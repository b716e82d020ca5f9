/*
 * Keeps EQ preset files as .h1EQdat files in a HintMode folder under the application directory and
 * shows them as rows of DataGrid. Dragging selected rows out offers their files as a file drop.
 * Dropping files in copies them into the folder, asking first when a listed name would be
 * overwritten. A mode change reassigns FileMode among selected rows so no two share one. Arrow
 * keys in a band's dB or Hz field publish UpdataFreqOrGainEvent.
 */
using BlankApp.Common;
using BlankApp.CustomControl;
using BlankApp.Events;
using BlankApp.Models;
using MaterialDesignThemes.Wpf;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.Ports;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Telerik.Windows.DragDrop;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = Telerik.Windows.DragDrop.DragEventArgs;

namespace BlankApp.Views
{
    /// <summary>
    /// Interaction logic for HideView.xaml
    /// </summary>
    public partial class HideView
    {
        public HideView()
        {
            InitializeComponent();
            // Both handlers are attached through Telerik's DragDropManager on DataGrid, which is
            // both the drag source and the drop target.
            DragDropManager.AddDragInitializeHandler(DataGrid, OnDragInitialize);
            DragDropManager.AddDropHandler(DataGrid, OnDrop);
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
        }

        public IEventAggregator Aggregator { get; private set; }

        private void ListBoxItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the tunnelling right-button press handled keeps it from reaching the item's
            // own mouse handling.
            e.Handled = true;
        }
        private void OnDrop(object sender, DragEventArgs args)
        {
            // Only a drop carrying a file list is processed, and its data must be a WPF
            // DataObject.
            if (((DataObject)args.Data).GetData(DataFormats.FileDrop) is string[] files && files.Length >= 0)
            {
                string destinationFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                foreach (string file in files)
                {
                    // The test matches "h1EQdat" anywhere in the path, and the copy always gets
                    // that extension: a dropped x\Bass.h1EQdat lands as HintMode\Bass.h1EQdat.
                    if (file.Contains("h1EQdat"))
                    {
                        string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(file);
                        string destinationFilePath = System.IO.Path.Combine(destinationFolder, fileNameWithoutExtension + ".h1EQdat");

                        // A file dropped from the folder itself would be copied onto itself, so
                        // the whole drop ends here, including any files after it.
                        if (file == destinationFilePath) { return; }

                        // Only a ListBox sender has its rows checked for a matching FileName. OK
                        // leaves the check and overwrites. Any other answer ends the whole drop,
                        // copying neither this file nor later ones.
                        if (sender is ListBox listBox)
                        {
                            foreach (var item in listBox.ItemsSource)
                            {
                                if (item is FileModel fileModel)
                                {
                                    if (fileModel.FileName == fileNameWithoutExtension)
                                    {
                                        string message = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                        string title = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                                        MessageBoxResult result = BespokeFusion.MaterialMessageBox.ShowWithCancel(message, title, false);
                                        if (result == MessageBoxResult.OK)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                        }


                        // 复制文件到目标文件夹
                        File.Copy(file, destinationFilePath, true);
                        // 取消文件的只读属性
                        File.SetAttributes(destinationFilePath, File.GetAttributes(destinationFilePath) & ~FileAttributes.ReadOnly);
                    }
                }
            }
        }
        private void OnDragInitialize(object sender, DragInitializeEventArgs args)
        {
            args.AllowedEffects = DragDropEffects.Copy;
            // A selected row with an empty FileName cancels the drag altogether. Other rows add
            // their HintMode file only if it exists, and with no file found no drag starts.
            var selectedItems = DataGrid.SelectedItems;
            List<string> fileDropFiles = new List<string>();
            // 遍历拖动的项并添加到文件拖放列表中
            foreach (var item in selectedItems)
            {
                if (item is FileModel fileModel)
                {
                    if (string.IsNullOrEmpty(fileModel.FileName))
                    {
                        return;
                    }
                    string h1EQdatFilePath = System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), fileModel.FileName + ".h1EQdat");
                    // 检查文件是否存在
                    if (File.Exists(h1EQdatFilePath))
                    {
                        fileDropFiles.Add(h1EQdatFilePath);
                    }
                }

            }

            // 如果有文件可拖动，则启动拖放操作
            if (fileDropFiles.Count > 0)
            {
                var dragData = new DataObject(DataFormats.FileDrop, fileDropFiles.ToArray());
                DragDrop.DoDragDrop((FrameworkElement)args.OriginalSource, dragData, DragDropEffects.Copy);
            }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only rows with IsSelected count, both as files that may move and as holders of a
            // mode. ItemsSource must be an ObservableCollection<FileModel>.
            List<FileModel> fileModels = ((ObservableCollection<FileModel>)DataGrid.ItemsSource).Where(t => t.IsSelected).ToList();

            // Within each shared mode, files are ordered by FileNum descending, so the
            // highest-numbered file moves first and the lowest keeps the mode.
            var needUpdataFiles = fileModels.GroupBy(t => t.FileMode).Where(g => g.Count() > 1)
                .SelectMany(g => g.OrderByDescending(t => t.FileNum)).ToList();

            foreach (FileModel fileModel in needUpdataFiles)
            {
                // The last of its group left on a mode no longer shares it and stays.
                if (fileModels.Count(t => t.FileMode == fileModel.FileMode) < 2) continue;
                // Each mover takes the lowest mode from 0 to 15 that no selected file uses.
                // Example: A (FileNum 1) and B (FileNum 2) on mode 0, C on mode 1: B moves to 2,
                // no duplicates remain, the loop stops and A keeps 0. With all 16 modes taken, the
                // file stays put.
                for (int i = 0; i < 16; i++)
                {
                    bool slotUsed = fileModels.Any(t => t.FileMode == i);
                    if (slotUsed == false)
                    {
                        fileModel.FileMode = i;
                        break;
                    }
                }
                if (fileModels.GroupBy(t => t.FileMode).Where(g => g.Count() > 1).Count() <= 0)
                {
                    break;
                }
            }
            // Marking it handled stops the bubbling SelectionChanged from reaching handlers on
            // ancestor elements.
            e.Handled = true;
        }
        private void HandleRadNumericUpDownEvent(object sender, KeyEventArgs e)
        {
            var source = e.Source as RadNumericUpDown;
            if (source is not null && !string.IsNullOrEmpty(source.CustomUnit))
            {
                // Only the arrow keys step the band; any other key is left to the field.
                if ((source.CustomUnit.Contains("dB") || source.CustomUnit.Contains("Hz"))
                    && (e.Key is Key.Up or Key.Down or Key.Left or Key.Right))
                {
                    Keyboard.ClearFocus();
                    // The source must carry a GFQModel. Its one-based Num becomes the zero-based
                    // PEQ_N, e.g. Num 5 sends 4. Focus then returns to this same field, not to a
                    // sibling.
                    var num = (source.DataContext as GFQModel).Num - 1;
                    Aggregator.GetEvent<UpdataFreqOrGainEvent>()
                        .Publish(new FreqOrGainModel { PEQ_N = num, EventArgs = e, ModuleName = nameof(HideView) });
                    source.Focus();
                }
            }
        }
    }
}
