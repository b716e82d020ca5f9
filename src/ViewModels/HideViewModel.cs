/*
 * Backs a page that edits a five-band equalizer for three hidden channels (Music, MIC A and MIC
 * B), names the device's 16 modes, and keeps a folder of saved .h1EQdat presets that can be saved,
 * copied, pasted, deleted and sent to the device. EQParam is the one working copy that the
 * controls bind to. HideModeChanged fills it from GlobalParameter.Instance.AllEQParam for the
 * chosen channel, and each band or bypass command writes the edit back to that store and, when the
 * device is online, sends that one parameter. The preset grid follows the HintMode folder through
 * a FileSystemWatcher. Sending presets starts in UpLoadDataFromPC and goes one file per
 * UpAlldataFromPC call, taken from LoadPcLists. IsChanged is cleared while the code sets bound
 * values itself, so the change commands ignore those writes.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Text;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Events;
using BlankApp.Events;
using BlankApp.Models;
using BlankApp.Common;
using System.IO;
using System.Text.Json;
using System.Linq;
using BlankApp.Link;
using BlankApp.Service;
using BlankApp.Enums;
using BespokeFusion;
using BlankApp.Properties;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Threading;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// View model for the hidden-channel page. All preset files live in the HintMode folder under
    /// the application base directory, with the extension .h1EQdat.
    /// </summary>
    public class HideViewModel : BindableBase
    {
        /// <summary>
        /// Name typed for a new preset. SelectionChanged also fills it with the selected rows'
        /// names joined by commas, and SaveDataToPC uses it as the file name.
        /// </summary>
        string? fileSaveName;

        public string? FileSaveName
        {
            get { return fileSaveName; }
            set
            {
                fileSaveName = value;
                RaisePropertyChanged("FileSaveName"); ;
            }
        }


        /// <summary>
        /// The 16 mode entries shown in the mode list. CreateDate fills them with placeholders, and
        /// UpdateControlRegion and SendHideMode rewrite them as "n-name". Index i is device mode i.
        /// </summary>
        ObservableCollection<string> modeItemSource;

        public ObservableCollection<string> HideModeItemSource
        {
            get { return modeItemSource; }
            set
            {
                modeItemSource = value;
                RaisePropertyChanged("HideModeItemSource");
            }
        }



        /// <summary>
        /// Bare mode name in the rename box. ModeComboxChanged fills it and SaveMode sends it.
        /// </summary>
        string modeName;

        public string ModeName
        {
            get { return modeName; }
            set
            {
                modeName = value;
                RaisePropertyChanged("ModeName");
            }
        }


        /// <summary>
        /// Made visible by SelectionChanged when two or more preset rows are selected, and hidden
        /// otherwise.
        /// </summary>
        Visibility isHideMode = Visibility.Hidden;

        public Visibility IsHideMode
        {
            get { return isHideMode; }
            set
            {
                isHideMode = value;
                RaisePropertyChanged("IsHideMode");
            }
        }


        /// <summary>
        /// Selected position in the mode list, 0 to 15, or -1 when the list has no selection;
        /// ModeComboxChanged ignores -1.
        /// </summary>
        int modeIndex;

        public int ModeIndex
        {
            get { return modeIndex; }
            set
            {
                modeIndex = value;
                RaisePropertyChanged("ModeIndex");
            }
        }


        /// <summary>
        /// Preset rows, one per .h1EQdat file, with FileNum running 1..n in grid order. The
        /// constructor, the watcher handlers and Delete keep that numbering.
        /// </summary>
        ObservableCollection<FileModel> dataGridItemSource;

        public ObservableCollection<FileModel> DataGridItemSource
        {
            get { return dataGridItemSource; }
            set
            {
                dataGridItemSource = value;
                RaisePropertyChanged("DataGridItemSource");
            }
        }

        /// <summary>
        /// Guard for every change handler: while false they return at once. Code that sets bound
        /// values itself clears it first and sets it back afterwards.
        /// </summary>
        public bool IsChanged { get; set; } = false;

        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// Working equalizer that the page's controls and chart show. It holds copies of one hidden
        /// channel's values, picked by HideMode.
        /// </summary>
        EQModel eQParam;
        /// <summary>
        /// Source of the live spectrum. UpdateControlRegion and OpenOrCloseSpectrum point it at
        /// EQParam.Name.
        /// </summary>
        readonly ISoundCaptureSerive? soundCaptureSerive;
        /// <summary>
        /// 隐藏模式
        /// </summary>
        int hideMode;
        /// <summary>
        /// Index of the mode last given to SendHideMode. SaveMode reselects it afterwards.
        /// </summary>
        int beforeIndex;
        /// <summary>
        /// Held in a field so that it lives as long as the view model and keeps raising events.
        /// </summary>
        FileSystemWatcher? watcher;
        /// <summary>
        /// Rows still to be sent. UpLoadDataFromPC fills it from the selection, and each
        /// UpAlldataFromPC call takes off the first entry.
        /// </summary>
        public List<FileModel> LoadPcLists { get; set; } = new();

        /// <summary>
        /// Setting this replaces the working object; the ItemChanged handler from the constructor
        /// stays on the old one.
        /// </summary>
        public EQModel EQParam
        {
            get { return eQParam; }
            set
            {
                eQParam = value;
                RaisePropertyChanged("EQParam");
            }
        }
        /// <summary>
        /// 隐藏模式 0：Music 1：麦A 2：麦B
        /// </summary>
        public int HideMode
        {
            get { return hideMode; }
            set
            {
                hideMode = value;
                RaisePropertyChanged("HideMode");
            }
        }


        /// <summary>
        /// Zero-based index of the band last edited. Every band handler sets it from its 1-based
        /// argument before it touches GFQT.
        /// </summary>
        int pEQ_N=-1;

        public int PEQ_N
        {
            get { return pEQ_N; }
            set
            {
                pEQ_N = value;
               GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged("PEQ_N");
            }
        }

        public int CurrentChannal { get; set; } = -1;

        bool isCapture;

        public bool IsCapture
        {
            get { return isCapture; }
            set
            {
                isCapture = value;
                RaisePropertyChanged("IsCapture");
            }
        }

        /// <summary>
        /// Starts from the saved setting; UpdateControlRegion reads it again on each refresh.
        /// </summary>
        bool spectrumOnOff = Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set
            {
                spectrumOnOff = value;
                RaisePropertyChanged("SpectrumOnOff");
            }
        }

        /// <summary>
        /// Default centre frequency for each of the five bands. CreateEQParam gets them at
        /// start-up, and ResetChanged restores them.
        /// </summary>
        public int[] frequencies = { 20, 75, 292, 1120, 4320 };

        public DelegateCommand<object>? SelectionChangedCommand { get; set; }
        public DelegateCommand? LoadModeCommand { get; set; }
        public DelegateCommand? SaveModeCommand { get; set; }
        public DelegateCommand? UpLoadPCCommand { get; set; }
        public DelegateCommand? SavePCCommand { get; set; }
        public DelegateCommand? DeleteCommand { get; set; }
        public DelegateCommand? OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object>? GainValueChangedCommand { get; set; }
        public DelegateCommand<object>? PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object>? FreqValueChangedCommand { get; set; }
        public DelegateCommand<object>? QValueChangedCommand { get; set; }
        public DelegateCommand? ResetChangedCommand { get; set; }
        public DelegateCommand? ByPassChangedCommand { get; set; }
        public DelegateCommand? CaptureSpectrumCommand { get; set; }
        public DelegateCommand? HideModeCommand { get; set; }
        public DelegateCommand? ModeComboxChangedCommand { get; set; }
        public DelegateCommand? CopyCommand { get; set; }
        public DelegateCommand? PasteCommand { get; set; }

        /// <summary>
        /// Made visible or hidden by UpdateControlRegion when HideModeString equals one of the two
        /// manager codes; with any other value it stays as it was.
        /// </summary>
        Visibility isVisibility=Visibility.Hidden;

        public Visibility IsVisibility
        {
            get { return isVisibility; }
            set
            {
                isVisibility=value;
                RaisePropertyChanged("IsVisibility"); ;
             }
        }

        /// <summary>
        /// CreateDate must run before anything indexes HideModeItemSource, because
        /// UpdateControlRegion and SendHideMode assign entries 0 to 15 and never add any.
        /// </summary>
        public HideViewModel(IEventAggregator Aggregator,ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            DataGridItemSource=new ObservableCollection<FileModel>();
            CreateDate();
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
            if (Directory.Exists(path))
            {
                // Rows are numbered in the order that GetFiles returns the files, starting from 1.
                string[] strings = Directory.GetFiles(path, "*.h1EQdat");
                foreach (var item in strings)
                {
                    string filename = Path.GetFileNameWithoutExtension(item);
                    int NUM = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel { FileNum = NUM, FileName = filename, FileMode = 0 });

                }
            }
            else
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                directoryInfo.Create();
            }
            // Started after the initial scan. OnCreated skips names that already have a row, so a
            // file picked up by both does not appear twice.
            NotificationFiles(path);
            ModeComboxChangedCommand = new DelegateCommand(ModeComboxChanged);
            // Five bands, one per entry of frequencies.
            EQParam = GlobalParameter.Instance.CreateEQParam(5, frequencies, 0, 0);
            
            EQParam.IsDrawHL = false;
            EQParam.Name = "HideView";
            // Any band change redraws the chart for this page, whatever set the value, including
            // the guarded writes.
            EQParam.GFQT.ItemChanged += (e, s) => { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name); };
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            HideModeCommand = new DelegateCommand(HideModeChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            LoadModeCommand = new DelegateCommand(LoadMode);
            SaveModeCommand = new DelegateCommand(SaveMode);
            UpLoadPCCommand = new DelegateCommand(UpLoadDataFromPC);
            SavePCCommand = new DelegateCommand(SaveDataToPC);
            DeleteCommand = new DelegateCommand(Delete);
            CopyCommand = new DelegateCommand(Copy);
            PasteCommand = new DelegateCommand(Paste);
            SelectionChangedCommand=new DelegateCommand<object>(SelectionChanged);
            // Registers UpdateControlRegion to run whenever the "HideView" region is shown, so the
            // page loads its values again from the global store each time.
            this.Aggregator.UpdateControlRegion(UpdateControlRegion, "HideView");
            // Runs at the end of every device load. Only a load started by LoadMode has set
            // IsLoadHideMode. That load then refreshes the page from the data just read, hides the
            // progress box with a message, and clears the flag so later loads from elsewhere leave
            // this page alone.
            DataHandler.LoadFinishEvent += (s, e) =>
            {
                if (GlobalParameter.Instance.IsLoadHideMode)
                {
                    UpdateControlRegion(null);
                    GlobalParameter.Instance.IsLoadHideMode = false;
                    var showMsg = NLogConfig.Lang == 0 ? "调用隐藏PC数据完成" : "Loading Data completed.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode()
                    {
                        IsShow = false,
                        Message = showMsg
                    });
                }
            };
        }

        private void Paste()
        {
            // Pastes file paths that Copy or a file manager put on the clipboard as a file drop.
            // Other clipboard content does nothing.
            var data = Clipboard.GetDataObject();
            if (data is not null && data.GetDataPresent(DataFormats.FileDrop))
            {
                var files = (string[]?)data.GetData(DataFormats.FileDrop);
                if (files is not null && files.Length >= 0)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                    foreach (var item in files)
                    {
                        // The path only has to contain the extension text; the stored name is the
                        // file name without its last extension, plus .h1EQdat.
                        if (item.Contains("h1EQdat"))
                        {
                            var str = Path.GetFileNameWithoutExtension(item);
                            string fileName = Path.Combine(path, $"{str}.h1EQdat");
                            // A file copied from this same folder is skipped, so copying and
                            // pasting within the page changes nothing.
                            if (item == fileName)
                            {
                                continue;
                            }
                            // An existing row with the same name asks for confirmation. OK goes on
                            // to overwrite, and Cancel leaves the whole paste, so the files after
                            // it are not copied either.
                            foreach (var row in DataGridItemSource)
                            {
                                    if (row is not null)
                                    {
                                            if (row.FileName == str)
                                            {
                                                var showMsg = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                                var warn = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                                                var result = MaterialMessageBox.ShowWithCancel(showMsg, warn, false);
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
                            // The overwrite flag replaces a file of the same name. The watcher's
                            // OnCreated then adds a row only for a new name, so an overwritten
                            // preset keeps its row and number.
                            File.Copy(item, fileName, true);
                            // Clears the read-only bit carried over from the source, so that
                            // Delete and a later overwrite can still change the copy.
                            File.SetAttributes(fileName, File.GetAttributes(fileName) & ~FileAttributes.ReadOnly);
                        }
                    }
                }
            }
        }

        private void Copy()
        {
            // Puts the full HintMode paths of the selected rows on the clipboard as a file drop,
            // so they can be pasted here or into a file manager.
            var datas = DataGridItemSource.Where(t => t.IsSelected).ToList().Select(item => item.FileName).ToList();

            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
            List<string> LoadModes = new();
            foreach (var item in datas)
            {
                string strpath = Path.Combine(path, item + ".h1EQdat");
                LoadModes.Add(strpath);
            }
            Clipboard.SetDataObject(new DataObject(DataFormats.FileDrop, LoadModes.ToArray()));
        }

        private void SelectionChanged(object obj)
        {
            // Ignored while the page is being refreshed by code.
            if (!IsChanged) return;
            foreach (var item in DataGridItemSource)
            {
                item._Visibility=Visibility.Hidden;
            }
            // The argument is the grid's selected items, in the order in which they were selected.
            var datas = (obj as ObservableCollection<object>).Cast<FileModel>().ToList();
            if (datas.Count>=2)
            {
                foreach (var item in datas)
                {
                    item._Visibility = Visibility.Visible;
                }
            }
            // More than 16 shows an error and stops. The row visibility above is already set, but
            // FileMode, FileSaveName and IsHideMode keep their previous values.
            int num = datas.Count;
            if (num > 16)
            {
                var showMsg = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var error = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(showMsg, error, false);
                return;
            }
            // Each selected file gets the device mode slot of its place in the selection: with A,
            // B and C selected in that order, the modes are 0, 1 and 2. The multi-file branch of
            // UpAlldataFromPC sends each file into that slot.
            for (int i = 0; i < num; i++)
            {
                datas[i].FileMode = i;
            }
            var dataName= datas.Select(item => item.FileName).ToList();
            // Selecting "Live" and then "Studio" gives "Live,Studio".
            FileSaveName= string.Join(",", dataName);
            if (dataName.Count>=2)
            {
                IsHideMode = Visibility.Visible;
            }
            else
            {
                IsHideMode= Visibility.Hidden;
            }
        }

        private void NotificationFiles(string currentDirectory)
        {
            // Watches the folder so the grid follows files added, removed or renamed outside the
            // app. Paste and SaveDataToPC add no rows themselves; OnCreated adds them. The field
            // holds the watcher, so it is not collected and keeps raising events.
            watcher = new FileSystemWatcher(currentDirectory ?? "")
            {
                NotifyFilter = NotifyFilters.FileName
                       | NotifyFilters.DirectoryName
                       | NotifyFilters.Attributes
                       | NotifyFilters.Size
                       | NotifyFilters.LastWrite
                       | NotifyFilters.LastAccess
                       | NotifyFilters.CreationTime
                       | NotifyFilters.Security,
            };
            // Created and deleted events keep the grid's rows in step with the folder; renames
            // change a row's name in place.
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;
            watcher.Filter = "*.h1EQdat";
            // Files in subfolders also raise events, and the handlers match rows only by the name
            // without extension.
            watcher.IncludeSubdirectories = true;
            watcher.EnableRaisingEvents = true;

        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // Watcher events arrive on a worker thread; the grid's collection is changed through
            // the UI dispatcher.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                var oldName = Path.GetFileNameWithoutExtension(e.OldName);
                var newName = Path.GetFileNameWithoutExtension(e.Name);

               // The row is matched by its old name and keeps its number and selection. A file
               // with no row (another extension before the rename) changes nothing.
               var row = DataGridItemSource.FirstOrDefault(x => x.FileName == oldName);
               if (row != null)
               {
                   row.FileName = newName;
               }
                
            });

        }

        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // This local hides the FileSaveName property, so the property keeps its value.
                var FileSaveName = Path.GetFileNameWithoutExtension(e.Name);

                // A new name gets the next number. An overwritten file raises the same event but
                // already has a row, so nothing is added.
                if (!DataGridItemSource.Any(t => t.FileName == FileSaveName))
                {
                    int NUM = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel { FileNum = NUM, FileName = FileSaveName, FileMode = 0 });

                }
            });
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                // Delete removes its own rows first, so for those files this event finds no row
                // and only renumbers.
                var FileName = Path.GetFileNameWithoutExtension(e.Name);

                if (DataGridItemSource.Any(t=>t.FileName==FileName))
                {
                    var item= DataGridItemSource.FirstOrDefault(t=>t.FileName==FileName);
                    DataGridItemSource.Remove(item);
                }
                // Numbers the remaining rows 1..n again in grid order, so that after deleting row
                // 2 of 4 the rows read 1, 2, 3.
                int index = 0;
                foreach (var item in DataGridItemSource)
                {
                    index++;
                    item.FileNum = index;
                }
            });
        }

        private async void UpLoadDataFromPC()
        {
            // Requires a connected device before anything is selected or asked.
            if (!CommunicationFactory.communication!.IsOnline)
            {
                var showMsg = NLogConfig.Lang == 0 ? "请先连接到设备！" : "Please connect to the device first!";
                var error = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(showMsg, error, false);
                return;
            }
            // Kept in grid order; each row carries the mode slot that SelectionChanged gave it.
            LoadPcLists = DataGridItemSource.Where(t => t.IsSelected).ToList();


            // The device offers 16 mode slots, so at most 16 files can go in one batch.
            if (LoadPcLists.Count > 16)
            {
                var showMsg = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var error = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(showMsg, error, false);
                return;
            }
            var saveModes = LoadPcLists.Select(item => item.FileName).ToList();
            if (LoadPcLists.Count == 0)
            {
                var value = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！" : "Please select the data you want to load first!";
                var error = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(value, error, false);
                return;
            }
            // Names the files in the confirmation, for example "Are you sure you want to Load
            // A,B?".
            var showMSG = NLogConfig.Lang == 0 ? "是否加载" + string.Join(",", saveModes) + "数据?" :"Are you sure you want to Load  "+ string.Join(",", saveModes) + "?";
            var wara = NLogConfig.Lang == 0 ? "提示！" : "Info";
            var result = MaterialMessageBox.ShowWithCancel(showMSG, wara, false);
            if (result == MessageBoxResult.OK)
            {
                try
                {
                    // Sets up the shared progress state that the progress display reads: the file
                    // count, a counter of files sent so far, and the flag for this batch.
                    GlobalParameter.Instance.PcDownLoadProgres = 21d;
                    GlobalParameter.Instance.LoadPCNum = LoadPcLists.Count();
                    GlobalParameter.Instance.IsLoadHidePC = true;
                    GlobalParameter.Instance.CurrentLoadPcNumber = 0;
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode()
                    {
                        IsShow = true,
                    });

                    // Sends only the first file. The rest stay in LoadPcLists for the following
                    // UpAlldataFromPC calls. An exception from reading or parsing a file, or from
                    // sending, is caught below.
                    await UpAlldataFromPC();
                }
                catch (Exception ex)
                {
                    // The batch ends, so the next load-finish signal sends none of its remaining
                    // files.
                    GlobalParameter.Instance.IsLoadHidePC = false;
                    IsChanged = true;
                    var showMsg = NLogConfig.Lang == 0 ? "加载隐藏PC数据失败" : "Failed to load PC data.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode()
                    {
                        IsShow = false,
                        Message = showMsg
                    });
                    App.logger.Error(ex, "加载隐藏PC数据失败");
                }
            }
        }

        /// <summary>
        /// Takes the first entry of LoadPcLists, removes it and sends it, returning 0. When the list
        /// is empty the upload has ended: the page is refreshed from the stored values and -1 is
        /// returned. The file's contents replace the three hidden channels in
        /// AllEQParam before sending.
        /// </summary>
        public async Task<int> UpAlldataFromPC()
        {
            // No files are left, so the batch is over. The page is refreshed from AllEQParam,
            // which now holds the last file's values.
            if (LoadPcLists.Count == 0)
            {
                UpdateControlRegion(null);
                return -1;
            }
            // Counts the file about to be sent, for the progress display; it reads 1 for the first
            // file.
            GlobalParameter.Instance.CurrentLoadPcNumber++;
            // The branch follows how many rows are selected in the grid now, not how many remain
            // in LoadPcLists. With one row or none, the file goes into the device's current mode
            // without a mode switch.
            if (DataGridItemSource.Count(t => t.IsSelected) <= 1)
            {
                var item = LoadPcLists.First();
                LoadPcLists.Remove(item);
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                string fullPath = Path.Combine(path, item.FileName + ".h1EQdat");
                var datas = JsonSerializer.Deserialize<AudioChannelsData>(File.ReadAllText(fullPath));
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicHidden] = datas.MusicHidden;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MICAHidden] = datas.MICAHidden;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MICBHidden] = datas.MICBHidden;

                CreateDownLoadPacket();
            }
            else
            {
                var item = LoadPcLists.First();
                LoadPcLists.Remove(item);
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                // The row's FileMode is the device mode slot, 0 to 15, assigned by
                // SelectionChanged.
                ushort[] data = { (ushort)item.FileMode };
                GlobalParameter.Instance.CurrentHideMode = item.FileMode;
                // Switches the device to the target mode first, so that the packets below land in
                // that mode.
                CommunicationFactory.communication!.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.HideLoadDeviceMode, data, ReadWriteEnums.WriteCtl);
                // Gives the device half a second to change mode before the data is sent.
                await Task.Delay(500);
                string fullPath = Path.Combine(path, item.FileName + ".h1EQdat");
                var datas = JsonSerializer.Deserialize<AudioChannelsData>(File.ReadAllText(fullPath));
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicHidden] = datas.MusicHidden;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MICAHidden] = datas.MICAHidden;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MICBHidden] = datas.MICBHidden;

                CreateDownLoadPacket();
                // Sends the name that the global list already holds for that slot. This makes the
                // local entry "n-name" again and, when online, writes the name to the device.
                SendHideMode(GlobalParameter.Instance.HideModeItemSource[data[0]], data[0]);
                // Replacing the entry can clear the mode list's selection; it shows the mode the
                // device is now in.
                ModeIndex = item.FileMode;
            }

            return 0;
        }

        /// <summary>
        /// ReverseDataHideInit runs for all three channels before any send, and each send reads
        /// ChannelData for its channel: 52 bytes, in two passes of SendMessage (50 and 2).
        /// </summary>
        private void CreateDownLoadPacket()
        {
            // Each init call runs before any send, as the existing summary states; the channels
            // then go out Music, MIC A, MIC B in that order.
            ReverseData.ReverseDataHideInit(AudioChannels.MusicHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICAHidden);
            ReverseData.ReverseDataHideInit(AudioChannels.MICBHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], 2, AudioChannels.MusicHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], 2, AudioChannels.MICAHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], 2, AudioChannels.MICBHidden);
        }

        /// <summary>
        /// Sends the bytes in num packets of up to 50 data words, one byte per word, after two
        /// header words. Only the first num × 50 bytes can go out; with fewer, the loop sends what
        /// there is and stops.
        /// </summary>
        private void SendMessage(List<byte> bytes, int num, AudioChannels moduleEnums)
        {
            // Number of data bytes in each packet.
            int SendCount = 50;
            for (int i = 0; i < num; i++)
            {
                int allcount = bytes.Count;
                // Packet i starts at byte i × 50; word 1 carries that start divided by 2, for
                // example 25 for the second packet.
                int startIndex = i * SendCount;
                int remainingCount = allcount - startIndex;
                ushort[] byteData;
                // A full chunk gives a 52-word packet. A shorter tail gives a packet of the
                // remaining bytes plus 2: with 52 bytes, the second pass sends 2 data words in a
                // 4-word packet at offset 25. Nothing is sent when no bytes remain.
                if (remainingCount >= SendCount)
                {
                    //**帧数修改+2  
                    byteData = new ushort[SendCount + 2];
                    byteData[0] = (byte)moduleEnums;
                    //偏移量
                    byteData[1] = (ushort)(startIndex / 2);
                    for (int j = 0; j < SendCount; j++)
                    {
                        byteData[j + 2] = bytes[startIndex + j];
                    }
                    // Command sent on the device-settings channel; word 0 names the hidden channel
                    // that the data belongs to.
                    CommunicationFactory.communication!.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.DownPCDataToDevice, byteData, ReadWriteEnums.WriteCtl);
                }
                else if (remainingCount > 0)
                {
                    //**帧数修改+2  
                    byteData = new ushort[remainingCount + 2];
                    byteData[0] = (byte)moduleEnums;
                    //偏移量
                    byteData[1] = (ushort)(startIndex / 2);
                    for (int j = 0; j < remainingCount; j++)
                    {
                        byteData[j + 2] = bytes[startIndex + j];
                    }
                    CommunicationFactory.communication!.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.DownPCDataToDevice, byteData, ReadWriteEnums.WriteCtl);
                }
            }
        }

        /// <summary>
        /// Deletes the selected presets' files after one confirmation for all of them.
        /// </summary>
        private void Delete()
        {
            if (!DataGridItemSource.Any(t => t.IsSelected))
            {
                var error1 = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                var warn1 = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！！！" : "Please select the data to be loaded first!";
                MaterialMessageBox.ShowError(warn1, error1, false);
            }
            else
            {
                var loadData = DataGridItemSource.Where(t => t.IsSelected).ToList();
                var data = loadData.Select(item => item.FileName).ToList();
                var showMsg = NLogConfig.Lang == 0 ? "是否删除" + string.Join(",", data) + "数据?" : "Are you sure you want to delete the data for " + string.Join(",", data) + "?";
                var warn = NLogConfig.Lang == 0 ? "提示！" : "Info";
                var result = MaterialMessageBox.ShowWithCancel(showMsg, warn, false);
                if (result == MessageBoxResult.OK)
                {
                    foreach (var item in loadData)
                    {
                        try
                        {
                            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode");
                            string fullPath = Path.Combine(path, item.FileName + ".h1EQdat");
                            // A row whose file is already gone is left in the grid, and the
                            // success message still appears.
                            if (File.Exists(fullPath))
                            {
                                File.Delete(fullPath);
                                DataGridItemSource!.Remove(item);

                                // Renumbers at once, so the grid reads 1..n after each removal.
                                for (int i = 0; i < DataGridItemSource!.Count; i++)
                                {
                                    DataGridItemSource[i].FileNum = i + 1;
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // The first failure stops the loop. Files deleted before it stay
                            // deleted, and the rest are kept.
                            var showMsg1 = NLogConfig.Lang == 0 ? "删除数据失败！！！" : "Fail To Delete Data !";
                            var error = NLogConfig.Lang == 0 ? "失败" : "Error";
                            MaterialMessageBox.Show(showMsg1, error, false);
                            App.logger.Error(ex, "删除数据失败");
                            return;
                        }

                    }
                    var showMsg2 = NLogConfig.Lang == 0 ? "删除数据成功！！！" : "Data deletion successful!";
                    var warn2 = NLogConfig.Lang == 0 ? "成功" : "success";
                    MaterialMessageBox.Show(showMsg2, warn2, false);
                }
            }
        }

        private void SaveDataToPC()
        {

            // An empty name does nothing, without a message.
            if (!string.IsNullOrEmpty(FileSaveName))
            {
                // Overwriting an existing name needs confirmation. The watcher then adds a row
                // only for a new name.
                if (DataGridItemSource.Any(t => t.FileName == FileSaveName))
                {
                    var showMsg = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                    var warn = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                    var result = MaterialMessageBox.ShowWithCancel(showMsg, warn, false);
                    if (result != MessageBoxResult.OK)
                    {
                        return;
                    }
                }

                // Saves the stored values of all three hidden channels from AllEQParam, not just
                // the channel shown in EQParam.
                var audioChannelsData = new AudioChannelsData
                {
                    MusicHidden = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicHidden],
                    MICAHidden = GlobalParameter.Instance.AllEQParam[AudioChannels.MICAHidden],
                    MICBHidden = GlobalParameter.Instance.AllEQParam[AudioChannels.MICBHidden]
                };
                var strData = JsonSerializer.Serialize(audioChannelsData);
                try
                {
                    // Writes JSON to HintMode/<name>.h1EQdat; UpAlldataFromPC reads the same
                    // layout back.
                    File.WriteAllText($"{Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "HintMode"), FileSaveName)}.h1EQdat", strData);
                }
                catch (Exception ex)
                {
                    // A name the file system refuses, as the settings page reports it.
                    var error = NLogConfig.Lang == 0 ? "命名错误，请输入一个正确的名称！" : "Please enter a correct name.";
                    var title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(error, title, false);
                    App.logger.Error(ex, "命名错误");
                    return;
                }
                var showMsg1 = NLogConfig.Lang == 0 ? "成功保存数据到PC！" : "Data saved successfully to your PC!";
                var warn1 = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(showMsg1, warn1, false);
            }
        }

        /// <summary>
        /// Renames device mode ModeIndex (0..15) in the local combo list, shown as "n-name", and in
        /// the global list, which keeps the bare name. An empty or blank name is ignored.
        /// </summary>
        private void SendHideMode(string ModeName, int ModeIndex)
        {
            // Saved before the list entry is replaced, because replacing the selected entry can
            // change ModeIndex through the binding.
            beforeIndex = ModeIndex;
            if (!string.IsNullOrWhiteSpace(ModeName))
            {
                // Mode index 3 named "Live" becomes "4-Live" in the list and "Live" in the global
                // list.
                HideModeItemSource[beforeIndex] = $"{ModeIndex + 1}-" + ModeName;
                GlobalParameter.Instance.HideModeItemSource[ModeIndex] = ModeName;

                if (CommunicationFactory.communication!.IsOnline)
                {
                    // The packet is 22 words: the mode index, a zero word, then the name's UTF-8
                    // bytes one per word, cut at 20 bytes and padded with spaces to 20. "Live" is
                    // 4 bytes followed by 16 spaces. NUL characters become spaces before encoding.
                    byte[] dataBytes = Encoding.UTF8.GetBytes(ModeName.Replace('\0', ' '));
                    int length = dataBytes.Length >= 20 ? 20 : dataBytes.Length;
                    ushort[] data = new ushort[22];
                    data[0] = (byte)ModeIndex;
                    data[1] = 0;
                    for (int i = 0; i < length; i++)
                    {
                        data[i + 2] = dataBytes[i];
                    }

                    for (int i = length; i < 20; i++)
                    {
                        data[i + 2] = (byte)' ';
                    }
                    CommunicationFactory.communication!.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.RenameDeviceMode, data, ReadWriteEnums.WriteCtl);
                }
            }
        }

        private void SaveMode()
        {
            // SendHideMode ignores an empty or blank name: nothing is saved.
            if (string.IsNullOrWhiteSpace(ModeName)) return;
            // Guarded so that the list change made by SendHideMode does not run ModeComboxChanged
            // and overwrite ModeName.
            IsChanged = false;
            SendHideMode(ModeName, ModeIndex);
            // Selects the renamed mode again after its list entry has been replaced.
            ModeIndex = beforeIndex;
            IsChanged = true;
            var showMsg = NLogConfig.Lang == 0 ? "模式保存成功" : "The mode has been saved successfully";
            var titleMsg = NLogConfig.Lang == 0 ? "成功！" : "success";
            MaterialMessageBox.Show(showMsg, titleMsg, false);
        }

        /// <summary>
        /// Switches the device to the selected mode and reads its hidden-channel data back into the
        /// app.
        /// </summary>
        private void LoadMode()
        {
            // Set even when offline, so the next UpdateControlRegion shows this mode.
            GlobalParameter.Instance.CurrentHideMode = ModeIndex;
            if (CommunicationFactory.communication!.IsOnline)
            {
                //加载前恢复原来的界面
                Aggregator.GetEvent<LoadingEvent>().Publish(0);
                // Tells the LoadFinishEvent handler in the constructor that this page started the
                // load and must refresh when it ends.
                GlobalParameter.Instance.IsLoadHideMode = true;
                // Empties the three buffers so that the read that follows fills them from the
                // start.
                GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden].Clear();
                GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden].Clear();
                GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden].Clear();
                ushort[] dataValue = new ushort[1];
                dataValue[0] = (ushort)ModeIndex;
                //发送读取模式指令
                CommunicationFactory.communication!.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.HideLoadDeviceMode, dataValue, ReadWriteEnums.WriteCtl);

                //发送读取命令
                ushort[] data = { (ushort)AudioChannels.MusicHidden, //Music
                0};//从头读取
                // Asks for the Music hidden channel from offset 0. The MIC channels are left to
                // whatever handles the replies; this method sends no request for them.
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, (byte)SystemEnums.LoadDeviceDataToPC, data, ReadWriteEnums.ReadCtl);
            }
        }

        /// <summary>
        /// Puts the bare name of the chosen mode into the rename box, without the "n-" prefix the
        /// list shows.
        /// </summary>
        private void ModeComboxChanged()
        {
            //切换隐藏命令
            if (IsChanged && ModeIndex != -1)
            {
                // Skipped during code refreshes, and when the selection is cleared (-1), where
                // indexing would fail.
                ModeName = GlobalParameter.Instance.HideModeItemSource[ModeIndex];
            }
        }
        /// <summary>
        /// Creates the 16 list entries that the rest of the code assigns by index; their
        /// placeholder text is replaced by the first UpdateControlRegion.
        /// </summary>
        private void CreateDate()
        {
            HideModeItemSource = new ObservableCollection<string>();
            for (int index = 0; index <= 15; index++)
            {
                HideModeItemSource.Add($"Mode{index + 1}");
            }
        }

        /// <summary>
        /// Stores the bypass state of the working copy for the channel picked by HideMode and, when
        /// online, sends 1 for on or 0 for off.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            byte Moduleselect = (byte)SystemEnums.ByPass;
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            // HideMode 1 selects MIC A, 2 selects MIC B, and any other value the Music channel;
            // every handler below uses the same mapping.
            GlobalParameter.Instance.AllEQParam[moduleEnums].ByBass = EQParam.ByBass;

            if (CommunicationFactory.communication!.IsOnline)
            {
                ushort[] data = new ushort[] { (ushort)(EQParam.ByBass ? 1 : 0) };
                CommunicationFactory.communication!.SendCommand(moduleEnums, Moduleselect, data, ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// Refreshes the whole page from the global state whenever the region is shown or a
        /// hidden-mode load ends. It runs with the guard off, so none of the values it sets reach
        /// the device.
        /// </summary>
        private void UpdateControlRegion(MenuModel? model)
        {
            IsChanged = false;
            // HideModeString compared with the two manager codes decides whether the manager-only
            // controls are shown.
            if (GlobalParameter.Instance.HideModeString == NLogConfig.ManagerCode)
            {
                IsVisibility = Visibility.Visible;
            }
            else if (GlobalParameter.Instance.HideModeString == NLogConfig.LimitedManagerCode)
            {
                IsVisibility = Visibility.Hidden;
            }
            // Spectrum settings are read again, so changes made elsewhere appear here.
            SpectrumOnOff = Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Settings.Default.CaptureSpectrum;
            
            // Rebuilds all 16 entries as "n-name" from the global names, for example "1-Mode A".
            for (int i = 0; i < 16; i++)
            {
                HideModeItemSource[i] = $"{i + 1}-" + GlobalParameter.Instance.HideModeItemSource[i];
            }
            // CurrentHideMode is expected to be 0 to 15 here, since it indexes the global name
            // list.
            ModeIndex = GlobalParameter.Instance.CurrentHideMode;
            ModeName = GlobalParameter.Instance.HideModeItemSource[ModeIndex];
            // Loads the working equalizer from the store for the current channel. It sets
            // IsChanged back to true at its end.
            HideModeChanged();
            IsChanged = true;
        }

        /// <summary>
        /// Resets every band of the current hidden channel, in the working copy and in the store,
        /// and when online sends one reset command for that channel.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            byte Moduleselect = (byte)SystemEnums.EqualizerReset;
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
                // The reset id steps by one per channel: Music uses the base id, MIC A base + 1
                // and MIC B base + 2.
                Moduleselect = (byte)SystemEnums.EqualizerReset + 1;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
                Moduleselect = (byte)SystemEnums.EqualizerReset + 2;
            }
            // Each band returns to Q 1, S 1, gain 0, type 1 and its default frequency from
            // frequencies.
            for (int index = 0; index < EQParam.AmountOfDot; index++)
            {
                EQParam.GFQT[index].QValue = 1.00f;
                EQParam.GFQT[index].SValue = 1.00f;
                EQParam.GFQT[index].Gain = 00.0f;
                EQParam.GFQT[index].PEQ_T = 1;
                EQParam.GFQT[index].Freq = frequencies[index];

                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[index].QValue = 1.00f;
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[index].SValue = 1.00f;
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[index].Gain = 00.0f;
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[index].PEQ_T = 1;
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[index].Freq = frequencies[index];
            }

            // Offline, only the stored values change.
            if (CommunicationFactory.communication!.IsOnline)
            {
                ushort[] data = { 1 };
                CommunicationFactory.communication!.SendCommand(AudioChannels.EqualizerReset, Moduleselect, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;

        }
        /// <summary>
        /// Copies the stored values of the channel picked by HideMode into the working equalizer,
        /// with the guard off so that the band handlers send nothing.
        /// </summary>
        private void HideModeChanged()
        {
            IsChanged = false;
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[i].PEQ_T;
                // Types 2 and 3 show the stored S value in the Q control, while other types show
                // Q. A band of type 3 with S 0.7 and Q 1.4 shows 0.7.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[i].Freq;
            }
            // Bypass is copied as well, so switching channels shows that channel's bypass state.
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[moduleEnums].ByBass;
            IsChanged = true;
        }

        /// <summary>
        /// Acts on SpectrumOnOff as it stands when the command runs: on starts capture for this
        /// page, off stops it and also clears the saved capture flag.
        /// </summary>
        private void OpenOrCloseSpectrum()
        {

            try
            {
                if (SpectrumOnOff)
                {
                    soundCaptureSerive.ModuleName = EQParam.Name;
                    soundCaptureSerive.Start();
                }
                else
                {
                    // Turning the spectrum off also ends capturing, and that is stored in the
                    // settings.
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
                Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // A start or stop failure turns the spectrum off in the view and in the settings.
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                var showMsg = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                var error = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(showMsg, error, false);
            }

        }

        /// <summary>
        /// Pauses or restarts capture according to IsCapture, only while the spectrum is on and the
        /// capture service has started; otherwise the saved flag stays as it was.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    var showMsg = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    var error = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(showMsg, error, false);
                    return;
                }
                if (soundCaptureSerive.IsStart)
                {
                    // IsCapture true pauses the service and false restarts it; the value is then
                    // saved as it stands.
                    if (IsCapture)
                    {
                        soundCaptureSerive.Pause();
                    }
                    else
                    {
                        soundCaptureSerive.ReStart();
                    }
                    Settings.Default.CaptureSpectrum = IsCapture;

                }
            }
            catch (Exception)
            {
                var showMsg = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                var error = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(showMsg, error, false);
            }
        }
        /// <summary>
        /// The argument is the 1-based band number. The handler snaps the band's gain to a 0.2 dB
        /// step, stores it, and sends it when online.
        /// </summary>
        private void GainValueChanged(object? num)
        {
            if (num == null||!IsChanged)
            {
                return;
            }
            IsChanged = false;

            // Band 1 gives index 0; a value that is not a number throws here.
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Each band uses five consecutive parameter ids, so band 3 (index 2) uses the band-1
            // gain id + 10.
            byte Moduleselect = (byte)((byte)HiddenChannelParameterId.EQ_Ban1_Gain + (byte)((PEQ_N) * 5));
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if(HideMode==2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            // Rounds to the nearest 0.2: 3.13 / 0.2 = 15.65, rounded to 16, gives 3.2.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;

            if (CommunicationFactory.communication!.IsOnline)
            {
                // Offset by 24 and counted in 0.2 steps: 3.2 gives 27.2 / 0.2 = 136, and -24 gives
                // 0.
                ushort data = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                CommunicationFactory.communication!.SendCommand(moduleEnums, Moduleselect, new ushort[] { data }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// The argument is the 1-based band number. The value in the Q control is stored as Q or as
        /// S, depending on the band's type, and sent when online.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            byte Moduleselect;
            // Types 0 and 1 store Q; other types store S and use the S id.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                
                Moduleselect = (byte)((byte)HiddenChannelParameterId.EQ_Ban1_PEQQ_Value + (byte)((PEQ_N) * 5));
                
            }
            else
            {
                // For S values the control is capped at 2 before the value is stored.
                if (EQParam.GFQT[PEQ_N].QValue >= 2f)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2f;
                }
                GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;

                Moduleselect = (byte)((byte)HiddenChannelParameterId.EQ_Ban1_SEQS_Value + (byte)((PEQ_N) * 5));
                
            }
            
            if (CommunicationFactory.communication!.IsOnline)
            {
                // Sent in tenths after rounding to one decimal: 1.47 becomes 1.5 and is sent as
                // 15.
                ushort data = (ushort)Math.Round((double)(float)Math.Round(EQParam.GFQT[PEQ_N].QValue, 1) * 10);
                CommunicationFactory.communication!.SendCommand(moduleEnums, Moduleselect, new ushort[] { data }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;

        }
        /// <summary>
        /// The argument is the 1-based band number. The band's frequency is stored and, when
        /// online, sent as a whole number.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null ||!IsChanged)
            {
                return;
            }
            // This handler does not change IsChanged, so writes that the PEQ_N setter causes are
            // not guarded here.
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            byte Moduleselect = (byte)((byte)HiddenChannelParameterId.EQ_Ban1_Freq + (byte)((PEQ_N) * 5));
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if(HideMode==1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            // The frequency is stored unrounded; only the sent value is truncated to an unsigned
            // 16-bit integer.
            GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;

            if (CommunicationFactory.communication!.IsOnline)
            {
                // Cast to an unsigned 16-bit integer, so a frequency of 1120.7 is sent as 1120.
                ushort[] data = { (ushort)EQParam.GFQT[PEQ_N].Freq };
                CommunicationFactory.communication!.SendCommand(moduleEnums, Moduleselect, data, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// The argument is the 1-based band number. The band's filter type is stored and sent, and
        /// the Q control switches to the value that belongs to the new type.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null ||!IsChanged)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;

            byte Moduleselect = (byte)((byte)HiddenChannelParameterId.EQ_Ban1_Type + (byte)((PEQ_N) * 5));
            AudioChannels moduleEnums = AudioChannels.MusicHidden;
            if (HideMode == 1)
            {
                moduleEnums = AudioChannels.MICAHidden;
            }
            else if (HideMode == 2)
            {
                moduleEnums = AudioChannels.MICBHidden;
            }
            // Going to type 2 or 3 shows the stored S, and going to another type shows the stored
            // Q, matching HideModeChanged. This write happens with the guard still set, so it can
            // run QValueChanged for the same band.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].QValue;
            }
            
            // The type is stored after the Q control has switched, so QValueChanged, if it runs
            // from that switch, still sees the new type in the working copy.
            GlobalParameter.Instance.AllEQParam[moduleEnums].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;

            if (CommunicationFactory.communication!.IsOnline)
            {
                ushort[] data = { (ushort)EQParam.GFQT[PEQ_N].PEQ_T };
                CommunicationFactory.communication!.SendCommand(moduleEnums, Moduleselect, data, ReadWriteEnums.WriteCtl);
            }
        }
    }
}
