/*
 * Runs the main window of an audio processor's settings tool. It keeps a navigation menu of
 * fourteen entries, shows one of eight view slots for the selected entry, and shows four level
 * meters fed by DataHandler. Selection, loading, paste and clipboard import end by publishing
 * UpdateParametersEvent with the current MenuModel, and paste or import also publish
 * SendCopyDataEvent with the channels written. EQ data lives in GlobalParameter.Instance, keyed by
 * AudioChannels: copy records only a source channel there, and paste or import write into the
 * current page's channels. Configure has to run before any handler that indexes MenuModels,
 * because the constructor leaves the list empty.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using BlankApp.Service;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Windows;
using System.Net.Sockets;
using BlankApp.Common;
using System;
using System.Runtime;
using BlankApp.Enums;
using BlankApp.Models;
using BlankApp.Events;
using BlankApp.Properties;
using Application = System.Windows.Application;
using System.Text.Json;
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.Linq;
using Prism.Services.Dialogs;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// Configure implements IConfigureService by filling the menu. The handlers wired in the
    /// constructor reach menu entries by fixed position and assume that has already happened.
    /// </summary>
    public class MainWindowViewModel: BindableBase, IConfigureService
    {
        #region 变量
        /// <summary>
        /// 右声道音量大小
        /// </summary>
        int musicRightLevel = -80;
        /// <summary>
        /// 右声道音量大小
        /// </summary>
        public int MusicRightLevel
        {
            get { return musicRightLevel; }
            set
            {
                musicRightLevel = value;
                RaisePropertyChanged("MusicRightLevel");
            }
        }

        /// <summary>
        /// 右声道音量大小
        /// </summary>
        int micRightLevel = -80;
        /// <summary>
        /// 右声道音量大小
        /// </summary>
        public int MicRightLevel
        {
            get { return micRightLevel; }
            set
            {
                micRightLevel = value;
                RaisePropertyChanged("MicRightLevel");
            }
        }

        /// <summary>
        /// Every level field starts at -80. DataHandler_UpdataLevelEvent later writes either -85 or
        /// a value from -28 to 42.
        /// </summary>
        int musicLevel = -80;
        /// <summary>
        /// 左声道音量大小
        /// </summary>
        public int MusicLevel
        {
            get { return musicLevel; }
            set
            {
                musicLevel = value;
                RaisePropertyChanged("MusicLevel");
            }
        }
        int micLevel = -80;
        /// <summary>
        /// 左声道音量大小
        /// </summary>
        public int MicLevel
        {
            get { return micLevel; }
            set
            {
                micLevel = value;
                RaisePropertyChanged("MicLevel");
            }
        }

        private string _title = "KaraoKe Digital Signal Processor";
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
        /// <summary>
        /// Indexed by MenuModel.Num. Select hides all eight slots and then shows exactly one.
        /// </summary>
        public ObservableCollection<Visibility> menuModelsVisibility;
        public ObservableCollection<Visibility> MenuModelsVisibility
        {
            get { return menuModelsVisibility; }
            set
            {
                menuModelsVisibility = value;
                RaisePropertyChanged("MenuModelsVisibility");
            }
        }
        /// <summary>
        /// Only RightClick sets this, and only when a copy source is recorded. PasteEQ clears it
        /// after every paste.
        /// </summary>
        bool pasteEQEnabled = false;
        public bool PasteEQEnabled
        {
            get { return pasteEQEnabled; }
            set
            {
                pasteEQEnabled = value;
                RaisePropertyChanged("PasteEQEnabled");
            }
        }

        /// <summary>
        /// RightClick sets ContextMenuWidth and ContextMenuHeight to 150 for pages with EQ copy and
        /// paste, and to 0 for every other page.
        /// </summary>
        int contextMenuWidth = 0;
        public int ContextMenuWidth
        {
            get { return contextMenuWidth; }
            set
            {
                contextMenuWidth = value;
                RaisePropertyChanged("ContextMenuWidth");
            }
        }
        int contextMenuHeight = 0;
        public int ContextMenuHeight
        {
            get { return contextMenuHeight; }
            set
            {
                contextMenuHeight = value;
                RaisePropertyChanged("ContextMenuHeight");
            }
        }
        /// <summary>
        /// Every command is built in the constructor. RightClickCommand and SelectedCommand take
        /// the clicked MenuModel as their parameter.
        /// </summary>
        public DelegateCommand<MenuModel> RightClickCommand { get; set; }

        public DelegateCommand SaveModeCommand { get; set; }
        public DelegateCommand<MenuModel> SelectedCommand { get; set; }

        public DelegateCommand MouseLeftButtonDownCommand { get; set; }
        public DelegateCommand EnterKeyPressedCommand { get; set; }
        public DelegateCommand CopyEQCommand { get; set; }
        public DelegateCommand PasteEQCommand { get; set; }
        public DelegateCommand ImportOtherEQCommand { get; set; }

        public ObservableCollection<MenuModel> menuModels;
        public ObservableCollection<MenuModel> MenuModels
        {
            get { return menuModels; }
            set { menuModels = value; RaisePropertyChanged("MenuModels"); }
        }

        /// <summary>
        /// The current entry. The save, copy, paste and import commands and the LoadFinishEvent
        /// handler all read it through ModedulName.
        /// </summary>
        MenuModel menuModel;
        public MenuModel MenuModel
        {
            get { return menuModel; }
            set { menuModel = value; RaisePropertyChanged("MenuModel"); }
        }

        IEventAggregator Aggregator;
        /// <summary>
        /// Holds the time of the previous left click, so two clicks within 300 ms count as a double
        /// click.
        /// </summary>
        DateTime lastClickTime = DateTime.Now;
        Visibility managerPasswprdVisibility = Visibility.Hidden;

        public Visibility ManagerPasswprdVisibility
        {
            get { return managerPasswprdVisibility; }
            set
            {
                managerPasswprdVisibility = value;
                RaisePropertyChanged("ManagerPasswprdVisibility");
            }
        }

        /// <summary>
        /// Checked when Enter is pressed. A matching value is also stored as
        /// GlobalParameter.Instance.HideModeString.
        /// </summary>
        string managerPasswprd;
        public string ManagerPasswprd
        {
            get { return managerPasswprd; }
            set
            {
                managerPasswprd = value;
                RaisePropertyChanged("ManagerPasswprd");
            }
        }
        /// <summary>
        /// 获取主视图
        /// </summary>
        public MainViewModel MainViewModelDataContext { get; }
        #endregion
        /// <summary>
        /// Wires the commands and the DataHandler and aggregator handlers but adds no menu entries.
        /// Handlers that index MenuModels therefore depend on Configure having run first.
        /// </summary>
        public MainWindowViewModel(IEventAggregator eventAggregator, ISoundCaptureSerive soundCaptureSerive, IDialogService dialogAware)
        {

            // One slot per view Num, 0 to 7; slot 5 is the recording/scoring page.
            MenuModelsVisibility = new ObservableCollection<Visibility>()
            {
                 Visibility.Hidden,
                 Visibility.Hidden,  Visibility.Hidden,
                 Visibility.Hidden,
                 Visibility.Hidden,
                 Visibility.Hidden,
                 Visibility.Hidden,
                 Visibility.Hidden

            };

            MenuModels = new ObservableCollection<MenuModel>();
            Aggregator = eventAggregator;
            SelectedCommand = new DelegateCommand<MenuModel>(t => { Select(t); });
            // Publishes SaveModeEvent with true on the Setting page and false on every other page.
            SaveModeCommand = new DelegateCommand(() =>
            {
                if (MenuModel.ModedulName != "Setting")
                {
                    Aggregator.GetEvent<SaveModeEvent>().Publish(false);
                }
                else
                {
                    Aggregator.GetEvent<SaveModeEvent>().Publish(true);
                }
            });
            MouseLeftButtonDownCommand = new DelegateCommand(() =>
            {
                // A second click within 300 ms of the previous one opens ShowHidDialog: clicks at
                // 0 and 250 ms open it, clicks at 0 and 400 ms do not. lastClickTime is updated on
                // every click, so the gap is always measured from the most recent click.
                if ((DateTime.Now - lastClickTime).TotalMilliseconds < 300)
                {
                    dialogAware.ShowDialog("ShowHidDialog", null, callback =>
                    {
                        // Entry 12, the Hidden page, is shown only when the dialog returns
                        // IsShowHidDialog set to true. A missing key or false leaves it as it was.
                        if (callback.Parameters.ContainsKey("IsShowHidDialog"))
                        {
                            if (callback.Parameters.GetValue<bool>("IsShowHidDialog"))
                            {
                                MenuModels[12].Visibility = Visibility.Visible;
                            }
                        }
                    });

                }
                lastClickTime = DateTime.Now;
            });

            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            EnterKeyPressedCommand = new DelegateCommand(() =>
            {
                // Either fixed string shows entry 11, the Setting page. Any other input, including
                // null, only sets ManagerPasswprdVisibility back to Hidden.
                if ((ManagerPasswprd == "MANAGER_PASSWORD_1") || ("MANAGER_PASSWORD_2" == ManagerPasswprd))
                {

                    MenuModels[11].Visibility = Visibility.Visible;
                    GlobalParameter.Instance.HideModeString = ManagerPasswprd;
                }
                ManagerPasswprdVisibility = Visibility.Hidden;
            });


            // NavigationEvent carries a ModedulName, which NavigationToNextModeul looks up.
            eventAggregator.GetEvent<NavigationEvent>().Subscribe(NavigationToNextModeul);
            DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            CopyEQCommand = new DelegateCommand(CopyData);
            PasteEQCommand = new DelegateCommand(PasteEQ);
            ImportOtherEQCommand = new DelegateCommand(ImportOtherEQ);

            RightClickCommand = new DelegateCommand<MenuModel>(t =>
           {
               RightClick(t);

           });
            // After DataHandler finishes a load, UpdateParametersEvent is published again for the
            // current entry, unless that entry is Setting.
            DataHandler.LoadFinishEvent += (s, e) =>
            {
                if (MenuModel.ModedulName != "Setting")
                {
                    Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                }
            };
            //全局配置事件
            BlankApp.Properties.Settings.Default.PropertyChanged += (sender, e) =>
            {
                // Titles are reassigned by fixed index, so this order must match CreateMenuBar.
                // TryFindResource returns null for a missing key, and the cast keeps that null.
                if (e.PropertyName == "Lang")
                {
                    MenuModels[0].Title = Application.Current.TryFindResource("Music") as string;
                    MenuModels[1].Title = Application.Current.TryFindResource("DyNamic_EQ") as string;
                    MenuModels[2].Title = Application.Current.TryFindResource("MIC_1") as string;
                    MenuModels[3].Title = Application.Current.TryFindResource("MIC_2") as string;
                    MenuModels[4].Title = Application.Current.TryFindResource("Effect") as string;
                    MenuModels[5].Title = Application.Current.TryFindResource("Main") as string;
                    MenuModels[6].Title = Application.Current.TryFindResource("Surround") as string;
                    MenuModels[7].Title = Application.Current.TryFindResource("Center") as string;
                    MenuModels[8].Title = Application.Current.TryFindResource("SUB") as string;
                    MenuModels[9].Title = Application.Current.TryFindResource("Score") as string;
                    MenuModels[10].Title = Application.Current.TryFindResource("Lighting") as string;
                    MenuModels[11].Title = Application.Current.TryFindResource("Setting") as string;
                    MenuModels[12].Title = Application.Current.TryFindResource("HINT") as string;
                    MenuModels[13].Title = Application.Current.TryFindResource("RecordingScoring") as string;
                }
            };

            // Resolved once here. CopyData, CopyFromAudioFile and PasteEQ call its GetListIndex
            // for the OUTPUT channels to act on.
            MainViewModelDataContext = App.DefaultContainer.Resolve<MainViewModel>();

        }

        /// <summary>
        /// Bytes 0 to 3 of e.Level feed MusicLevel, MusicRightLevel, MicLevel and MicRightLevel,
        /// and a zero byte leaves that meter unchanged. Each byte b becomes l = -85 + b/2 using
        /// integer division. An l below -60 shows -85; otherwise the value is raised to at least
        /// -28. So b = 40 gives -65 and then -85, b = 100 gives -35 and then -28, and b = 200 gives
        /// 15.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object sender, UpdateLevelEventArgs e)
        {

            byte[] data = e.Level;
            int Level = -80;
            if (data[0] != 0)
            {
                int l = -85 + data[0] / 2;
                Level = l >= -60 ? Math.Max(l, -28) : -85;
                MusicLevel = Level;
            }
            if (data[1] != 0)
            {
                int l = -85 + data[1] / 2;
                Level = l >= -60 ? Math.Max(l, -28) : -85;
                MusicRightLevel = Level;
            }


            if (data[2] != 0)
            {
                int l = -85 + data[2] / 2;
                Level = l >= -60 ? Math.Max(l, -28) : -85;
                MicLevel = Level;
            }

            if (data[3] != 0)
            {
                int l = -85 + data[3] / 2;
                Level = l >= -60 ? Math.Max(l, -28) : -85;

                MicRightLevel = Level;
            }
        }

        /// <summary>
        /// Only the source channel is recorded. PasteEQ reads its current values at paste time, so
        /// edits made between copy and paste are carried over. OUTPUT takes the first channel from
        /// GetListIndex and keeps the previous source if that list is empty. Music uses the right
        /// channel when MusicStereoSync is 2 and the left one otherwise. Mic uses MIC2 when
        /// MicStereoSync is 2 and MIC1 otherwise. A section that matches none of these leaves the
        /// source unchanged.
        /// </summary>
        private void CopyData()
        {
            if (MenuModel.ModedulName.Contains("OUTPUT"))
            {
                var list = MainViewModelDataContext.GetListIndex();
                if (list.Count >= 1)
                {
                    GlobalParameter.Instance.OutputCopyToEQ = list[0];
                }
            }
            else if (MenuModel.ModedulName.Contains("RecordingScoring"))
            {
                GlobalParameter.Instance.OutputCopyToEQ = AudioChannels.RecordingScoring;
            }
            else if (MenuModel.ModedulName.Contains("Music"))
            {
                GlobalParameter.Instance.OutputCopyToEQ = GlobalParameter.Instance.MusicParameters.MusicStereoSync == 2 ? AudioChannels.MusicRight : AudioChannels.MusicLeft;
            }
            else if (MenuModel.ModedulName.Contains("Mic"))
            {
                // The sync mode always comes from MicrophoneParameters[0], whether the Mic1 or the
                // Mic2 page is current.
                GlobalParameter.Instance.OutputCopyToEQ = GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
            }

        }
        private void ImportOtherEQ()
        {
            // Clipboard.GetText returns an empty string when there is no text. An empty or
            // non-JSON text makes JsonDocument.Parse throw JsonException, which is logged below.
            string clipboardText = Clipboard.GetText();
            try
            {
                using JsonDocument doc = JsonDocument.Parse(clipboardText);
                bool IsHasPolar = false;
                // Polar is checked once on an object root and used for its entry. Without it, and
                // for an array root, phases are left as they are.
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("polar", out _))
                {
                    IsHasPolar = true;
                }
                // For an array root, each AudioFile is applied in turn to the same target
                // channels. The last entry wins for every field it sets, and both events are
                // published once per entry.
                if (doc.RootElement.ValueKind == JsonValueKind.Array)
                {
                    var model = JsonSerializer.Deserialize<List<AudioFile>>(clipboardText);
                    foreach (var f in model)
                    {
                        CopyFromAudioFile(f, IsHasPolar);
                    }
                }
                else if (doc.RootElement.ValueKind == JsonValueKind.Object)
                {
                    var model = JsonSerializer.Deserialize<AudioFile>(clipboardText);
                    CopyFromAudioFile(model, IsHasPolar);
                }
                else
                {
                    // Roots such as a bare string or number are logged and otherwise ignored.
                    App.logger.Error("JSON格式不正确: " + clipboardText);
                }
            }
            catch (JsonException ex)
            {
                // Only JsonException is handled here; exceptions from Clipboard or from
                // CopyEQDataFromVOS reach the command's caller.
                App.logger.Error("JSON解析错误: " + ex.Message);
            }
        }
        /// <summary>
        /// Target channels follow the sync mode. Music writes both left and right when
        /// MusicStereoSync is 0, the right one when it is 2, and the left one otherwise. Mic writes
        /// both when MicStereoSync is 0, MIC2 when it is 2, and MIC1 otherwise. The views are
        /// refreshed before the channel list is published for sending.
        /// </summary>
        private void CopyFromAudioFile(AudioFile audioFile, bool IsHasPolar)
        {
            // OUTPUT writes the file into every channel GetListIndex returns. With an empty list
            // nothing is written, but both events are still published. Pages other than these four
            // do nothing at all.
            if (MenuModel.ModedulName.Contains("OUTPUT"))
            {
                var list = MainViewModelDataContext.GetListIndex();
                foreach (var index in list)
                {
                    CopyEQDataFromVOS(index, audioFile, IsHasPolar);
                }

                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                Aggregator.GetEvent<SendCopyDataEvent>().Publish(list);
            }
            else if (MenuModel.ModedulName.Contains("RecordingScoring"))
            {
                var list = new List<AudioChannels>() { AudioChannels.RecordingScoring };
                CopyEQDataFromVOS(AudioChannels.RecordingScoring, audioFile, IsHasPolar);
                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                Aggregator.GetEvent<SendCopyDataEvent>().Publish(list);
            }
            else if (MenuModel.ModedulName.Contains("Music"))
            {
                var list = new List<AudioChannels>();
                if (GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0)
                {
                    list.Add(AudioChannels.MusicLeft);
                    list.Add(AudioChannels.MusicRight);
                }
                else
                {
                    list.Add(GlobalParameter.Instance.MusicParameters.MusicStereoSync == 2 ? AudioChannels.MusicRight : AudioChannels.MusicLeft);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    CopyEQDataFromVOS(list[i], audioFile, IsHasPolar);
                }
                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                Aggregator.GetEvent<SendCopyDataEvent>().Publish(list);
            }
            else if (MenuModel.ModedulName.Contains("Mic"))
            {
                var list = new List<AudioChannels>();
                if (GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 0)
                {
                    list.Add(AudioChannels.MIC1);
                    list.Add(AudioChannels.MIC2);
                }
                else
                {
                    list.Add(GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1);
                }
                for (int i = 0; i < list.Count; i++)
                {
                    CopyEQDataFromVOS(list[i], audioFile, IsHasPolar);
                }
                Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                Aggregator.GetEvent<SendCopyDataEvent>().Publish(list);
            }
        }

        /// <summary>
        /// Writes one AudioFile into one channel's EQ. Channels above MIC2 also take delay,
        /// subwoofer volume and phase from it, and then the iir entries are applied in file order.
        /// </summary>
        private void CopyEQDataFromVOS(AudioChannels index, AudioFile audioFile, bool IsHasPolar)
        {
            // 复制滤波器参数
            var model = GlobalParameter.Instance.AllEQParam[index];
            // The byte value of AudioChannels decides this: any channel after MIC2 is treated as
            // an output and looked up in OutPutParameters.
            if ((byte)index > (byte)AudioChannels.MIC2)
            {
                var outputParam = GlobalParameter.Instance.OutPutParameters[index];
                if (audioFile.delay >= 0)
                {
                    // Delay is rounded to one decimal and stored in tenths, so 2.34 becomes 2.3
                    // and then 23. A negative delay leaves the old value.
                    outputParam.Delay = (ushort)(Math.Round(audioFile.delay, 1) * 10);
                }
                // A gain of -100 or lower is skipped, and non-subwoofer channels ignore gain. For
                // a subwoofer the dB value becomes a linear percentage that is then halved: 0 dB
                // gives 100 and then 50, and -6 dB gives about 50.1, rounded to 50, then 25. The
                // ushort cast drops a half, so 51 becomes 25.
                if (audioFile.gain > -100)
                {
                    if (index == AudioChannels.SubwooferKaraoke || index == AudioChannels.SubwooferDance)
                        outputParam.MusicVolume = (ushort)(Math.Round(100 * Math.Pow(10, (audioFile.gain / 20))) / 2);
                }
                // Polar applies only when the JSON root was an object with a polar key. False
                // stores phase 1 on all five paths, and true stores 0.
                if (IsHasPolar)
                {
                    if (!audioFile.polar)
                    {
                        outputParam.EchoAPhase = 1;
                        outputParam.EchoBPhase = 1;
                        outputParam.MusicPhase = 1;
                        outputParam.DirectSoundPhase = 1;
                        outputParam.ReverbPhase = 1;
                    }
                    else
                    {
                        outputParam.EchoAPhase = 0;
                        outputParam.EchoBPhase = 0;
                        outputParam.MusicPhase = 0;
                        outputParam.DirectSoundPhase = 0;
                        outputParam.ReverbPhase = 0;
                    }
                }
            }
            int band_num = 0;
            // Entries whose order is not -1 are high-pass or low-pass filters. Entries with order
            // -1 fill the bands in file order.
            foreach (var item in audioFile.iir)
            {
                if (item.order != -1)
                {//HPF&LPF
                    // type is a three-letter prefix followed by a family name, so hpfButter splits
                    // into hpf and Butter. Substring throws ArgumentOutOfRangeException for a type
                    // shorter than three characters.
                    string filter_type = item.type.Substring(3, item.type.Length - 3);
                    int Eq_type = getOrderType(filter_type, item.order);
                    // hpf fills LType and L_VAL, and lpf fills HType and H_VAL; frequencies are
                    // truncated to int. Any other prefix is ignored.
                    switch (item.type.Substring(0, 3))
                    {
                        case "hpf":
                            model.LType = Eq_type;
                            if (item.freq > -100)
                                model.L_VAL = (int)item.freq;
                            break;
                        case "lpf":
                            model.HType = Eq_type;
                            if (item.freq > -100)
                                model.H_VAL = (int)item.freq;
                            break;
                    }
                }
                else
                {//PEQ
                    // Reaching AmountOfDot ends the whole loop, so any filter entries after that
                    // point are skipped too.
                    if (band_num >= model.AmountOfDot)
                        break;
                    // Keys are matched case-sensitively. An unknown type leaves eqType at 0, the
                    // same code that by maps to.
                    EQTypeMapping.TryGetValue(item.type, out var eqType);
                    model.GFQT[band_num].PEQ_T = eqType;
                    if (item.gain > -100)
                    {
                        // Gain snaps to the nearest 0.2: 3.13 / 0.2 = 15.65, which rounds to 16
                        // and gives 3.2.
                        model.GFQT[band_num].Gain = (float)(Math.Round(item.gain / 0.2) * 0.2);
                    }
                    if (item.q > -100)
                        model.GFQT[band_num].QValue = (float)item.q;
                    if (item.freq > -100)
                        model.GFQT[band_num].Freq = (int)item.freq;
                    band_num++;
                }
            }
        }
        /// <summary>
        /// Maps a filter family and an order to a type code. Butter with order 4 gives 8, and Lr
        /// with order 2 gives 4.
        /// </summary>
        private static readonly Dictionary<string, int[]> FilterTypeMapping = new Dictionary<string, int[]>
        {
            { "Butter"  ,new[] { 0, 1, 3, 6, 8, 11, 11, 11 } },//Butter
            { "Bessel"  ,new[] { 0, 1, 2, 5, 7, 10, 10, 10 } },//Bessel
            { "Lr"      ,new[] { 0, 1, 4, 9,9,12,12,12 } }//Lr
        };
        /// <summary>
        /// Returns 0 for an unknown family or an order outside 1 to 7, so Bessel with order 3 gives
        /// 5 but order 8 gives 0.
        /// </summary>
        int getOrderType(string name, int index)
        {
            if (FilterTypeMapping.TryGetValue(name, out var values))
            {
                if (index >= 1 && index <= 7)
                    return values[index];
            }
            return 0;
        }
        //对点EQ类型转换
        private static readonly Dictionary<string, int> EQTypeMapping = new Dictionary<string, int>
        {
            { "peak" ,1},
            { "hishelf"  , 3},
            { "lowShelf"  , 2},
            { "by"     , 0 }
        };

        /// <summary>
        /// Copies the recorded source channel into the current page's channels, then clears the
        /// source, so one copy serves one paste. Music, Mic and RecordingScoring skip the paste
        /// when the source is their own current channel. OUTPUT does not check this, so a source
        /// among the selected outputs is copied onto itself unchanged.
        /// </summary>
        private void PasteEQ()
        {
            if (GlobalParameter.Instance.OutputCopyToEQ != AudioChannels.NoDefine)
            {
                List<AudioChannels> list = new List<AudioChannels>();
                int amountOfRequiredCopiedEQ = 0;//所需复制的EQ数量
                var SourceToCopy = GlobalParameter.Instance.OutputCopyToEQ;
                //output
                if (MenuModel.ModedulName.Contains("OUTPUT"))
                {
                    list = MainViewModelDataContext.GetListIndex();
                    amountOfRequiredCopiedEQ = 10;
                }
                else if (MenuModel.ModedulName.Contains("RecordingScoring"))
                {
                    if (GlobalParameter.Instance.OutputCopyToEQ != AudioChannels.RecordingScoring)
                    {
                        list.Add(AudioChannels.RecordingScoring);
                        amountOfRequiredCopiedEQ = 3;
                    }
                }
                else if (MenuModel.ModedulName.Contains("Music"))
                {
                    // With sync 0 the check compares against MusicLeft. Copying from MusicLeft and
                    // pasting on the Music page therefore does nothing, while a source from
                    // another page fills both sides.
                    if ((GlobalParameter.Instance.MusicParameters.MusicStereoSync == 2 ? AudioChannels.MusicRight : AudioChannels.MusicLeft) != GlobalParameter.Instance.OutputCopyToEQ)
                    {
                        if (GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0)
                        {
                            list.Add(AudioChannels.MusicLeft);
                            list.Add(AudioChannels.MusicRight);
                        }
                        else
                        {
                            list.Add(GlobalParameter.Instance.MusicParameters.MusicStereoSync == 2 ? AudioChannels.MusicRight : AudioChannels.MusicLeft);
                        }
                        amountOfRequiredCopiedEQ = 15;
                    }
                }
                else if (MenuModel.ModedulName.Contains("Mic"))
                {
                    // Works like the Music branch, with the sync mode read from
                    // MicrophoneParameters[0].
                    if ((GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1) != GlobalParameter.Instance.OutputCopyToEQ)
                    {
                        if (GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 0)
                        {
                            list.Add(AudioChannels.MIC1);
                            list.Add(AudioChannels.MIC2);
                        }
                        else
                        {
                            list.Add(GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1);
                        }
                        amountOfRequiredCopiedEQ = 20;
                    }
                }
                // An empty list, from a skipped self-paste or from no selected outputs, sends
                // nothing, yet the source is still cleared below.
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        CopyEQData(amountOfRequiredCopiedEQ, list[i], SourceToCopy);
                    }
                    Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
                    Aggregator.GetEvent<SendCopyDataEvent>().Publish(list);
                }
                GlobalParameter.Instance.OutputCopyToEQ = AudioChannels.NoDefine;
            }
            // Cleared even when no source was recorded.
            PasteEQEnabled = false;
        }
        /// <summary>
        /// targetIndex is the channel written to and SourceToCopy the one read from. Only the first
        /// min(AmountOfDot) bands and the bypass flag are copied. Bands past that, and LType,
        /// L_VAL, HType and H_VAL, keep their old values.
        /// </summary>
        private void CopyEQData(int EqNum, AudioChannels targetIndex, AudioChannels SourceToCopy)
        {
            // 复制滤波器参数

            int numberToDrawPoints = Math.Min(GlobalParameter.Instance.AllEQParam[targetIndex].AmountOfDot, GlobalParameter.Instance.AllEQParam[SourceToCopy].AmountOfDot);
            // A 10-band target and a 15-band source copy bands 0 to 9; SValue is copied along with
            // the other band fields.
            for (int i = 0; i < numberToDrawPoints; i++)
            {
                GlobalParameter.Instance.AllEQParam[targetIndex].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[SourceToCopy].GFQT[i].Freq;
                GlobalParameter.Instance.AllEQParam[targetIndex].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[SourceToCopy].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[targetIndex].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[SourceToCopy].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[targetIndex].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[SourceToCopy].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[targetIndex].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[SourceToCopy].GFQT[i].QValue;
            }
            GlobalParameter.Instance.AllEQParam[targetIndex].ByBass = GlobalParameter.Instance.AllEQParam[SourceToCopy].ByBass;
        }
        /// <summary>
        /// Selects the entry first, so MenuModel and the visible slot change just as with a left
        /// click. It then sizes the context menu and decides whether paste is enabled.
        /// </summary>
        private void RightClick(MenuModel model)
        {
            Select(model);
            // Music, Mic1, Mic2, every OUTPUT entry and RecordingScoring get a 150 by 150 menu.
            // DSEE, Effect, Setting and Hidden get 0 by 0.
            if (model.ModedulName.Contains("OUTPUT") || model.ModedulName.Contains("RecordingScoring"))
            {
                ContextMenuWidth = 150;
                ContextMenuHeight = 150;
            }
            else if (model.ModedulName.Contains("Music") || model.ModedulName.Contains("Mic"))
            {
                ContextMenuWidth = 150;
                ContextMenuHeight = 150;
            }
            else
            {
                ContextMenuWidth = 0;
                ContextMenuHeight = 0;
            }
            PasteEQEnabled = false;
            // MenuModel equals model here because Select has just assigned it.
            if (MenuModel.ModedulName.Contains("OUTPUT") || model.ModedulName.Contains("RecordingScoring") || model.ModedulName.Contains("Music") || model.ModedulName.Contains("Mic"))
            {
                if (AudioChannels.NoDefine != GlobalParameter.Instance.OutputCopyToEQ)
                {
                    PasteEQEnabled = true;
                }
            }
        }

        /// <summary>
        /// Score and Lighting (indices 9 and 10) are shown only when AuxInterface is set, and
        /// recording/scoring (13) only when the device reports that page. This runs on every init,
        /// so a later init can hide them again.
        /// </summary>
        private void DataHandler_FinishInitEvent(object sender, EventArgs e)
        {
            if (GlobalParameter.Instance.DisplayExtensionParameters.AuxInterface)
            {
                MenuModels[9].Visibility = Visibility.Visible;
                MenuModels[10].Visibility = Visibility.Visible;
            }
            else
            {
                MenuModels[9].Visibility = Visibility.Hidden;
                MenuModels[10].Visibility = Visibility.Hidden;
            }
            MenuModels[13].Visibility = GlobalParameter.Instance.IsShowRecordingScoringView == 1 ? Visibility.Visible : Visibility.Hidden;

            // The current entry is republished after the visibility changes.
            Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);
        }

        /// <summary>
        /// Several entries share a Num: both mics use 2 and the six outputs use 4. They share one
        /// view slot and differ only in the MenuModel that is published. A Num outside 0 to 7 makes
        /// the MenuModelsVisibility indexer throw.
        /// </summary>
        private void Select(MenuModel model)
        {

            MenuModel = model;
            for (int i = 0; i <= 7; i++)
            {
                MenuModelsVisibility[i] = Visibility.Hidden;
            }
            MenuModelsVisibility[model.Num] = Visibility.Visible;
            Aggregator.GetEvent<UpdateParametersEvent>().Publish(MenuModel);

        }

        /// <summary>
        /// Matches ModedulName exactly and leaves MenuModel null when nothing matches. It neither
        /// changes the visibility slots nor publishes UpdateParametersEvent.
        /// </summary>
        private void NavigationToNextModeul(string name)
        {
            MenuModel = MenuModels.FirstOrDefault(t => t.ModedulName == name);
        }

        /// <summary>
        /// Slot 0 is the Num of the Music entry, which CreateMenuBar makes the current MenuModel.
        /// </summary>
        public void Configure()
        {
            //菜单
            CreateMenuBar();
            MenuModelsVisibility[0] = Visibility.Visible;

        }
        /// <summary>
        /// 创建导航菜单
        /// </summary>
        private void CreateMenuBar()
        {

            // Each entry's position is the index used elsewhere. 9, 10 and 13 are toggled on init,
            // 11 by the password, 12 by the double-click dialog, and the Lang handler retitles 0
            // to 13.
            MenuModels.Add(new MenuModel() { Num = 0, Title = Application.Current.TryFindResource("Music") as string, NameSpace = "MusicView", ModedulName = "Music" });
            MenuModels.Add(new MenuModel() { Num = 1, Title = Application.Current.TryFindResource("DyNamic_EQ") as string, NameSpace = "DSEEView", ModedulName = "DSEE" });
            MenuModels.Add(new MenuModel() { Num = 2, Title = Application.Current.TryFindResource("MIC_1") as string, NameSpace = "MicView", ModedulName = "Mic1" });
            MenuModels.Add(new MenuModel() { Num = 2, Title = Application.Current.TryFindResource("MIC_2") as string, NameSpace = "MicView", ModedulName = "Mic2" });
            MenuModels.Add(new MenuModel() { Num = 3, Title = Application.Current.TryFindResource("Effect") as string, NameSpace = "EffectView", ModedulName = "Effect" });
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("Main") as string, NameSpace = "MainView", ModedulName = "OUTPUT1" });
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("Surround") as string, NameSpace = "MainView", ModedulName = "OUTPUT2" });
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("Center") as string, NameSpace = "MainView", ModedulName = "OUTPUT3" });
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("SUB") as string, NameSpace = "MainView", ModedulName = "OUTPUT4" });
            // Entries 9, 10, 12 and 13 start hidden until the handlers listed above show them.
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("Score") as string, NameSpace = "MainView", ModedulName = "OUTPUT5", Visibility = Visibility.Hidden });
            MenuModels.Add(new MenuModel() { Num = 4, Title = Application.Current.TryFindResource("Lighting") as string, NameSpace = "MainView", ModedulName = "OUTPUT6", Visibility = Visibility.Hidden });
            MenuModels.Add(new MenuModel() { Num = 6, Title = Application.Current.TryFindResource("Setting") as string, NameSpace = "SettingView", ModedulName = "Setting" });
            MenuModels.Add(new MenuModel() { Num = 7, Title = Application.Current.TryFindResource("HINT") as string, NameSpace = "HideView", ModedulName = "Hidden", Visibility = Visibility.Hidden });
            MenuModels.Add(new MenuModel() { Num = 5, Title = Application.Current.TryFindResource("RecordingScoring") as string, NameSpace = "RecordingScoringView", ModedulName = "RecordingScoring", Visibility = Visibility.Hidden });

            // Entry 0 is assigned directly rather than through Select, so no UpdateParametersEvent
            // is published here.
            MenuModel = MenuModels[0];

        }
    }
}
