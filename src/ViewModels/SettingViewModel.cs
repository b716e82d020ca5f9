/*
 * Backs a settings page for an audio processor: most bindable properties mirror a value in the
 * shared GlobalParameter.Instance, and most command handlers write the edited value back there
 * and, when CommunicationFactory.communication.IsOnline, send it to the device as a WriteCtl
 * command. UpdateControlRegion copies the shared state into the properties with IsChanged cleared,
 * so guarded handlers invoked meanwhile return early. The class also keeps DataGridItemSource in
 * step with the *.h1dat preset files in the Mode folder under the application base directory,
 * through an initial listing, a FileSystemWatcher, clipboard copy and paste, delete and save.
 * Loading presets to the device runs through LoadPcLists: UpLoadDataFromPC sends the first file,
 * and the constructor's LoadFinishEvent handler sends each next one until UpAlldataFromPC returns
 * -1. NLogConfig.Lang picks the texts: 0 gives the Chinese strings, any other value the English
 * ones.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BespokeFusion;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// Properties raise change notification by literal name through BindableBase, so renaming a
    /// property means changing its string as well. The auto-properties without a backing field
    /// raise nothing, so the view only sees their new values when it reads them again.
    /// </summary>
    public class SettingViewModel : BindableBase
    {
        /// <summary>
        /// Also notifies IRRemoteControl, so anything bound to that flag re-reads it on each
        /// language switch. The constructor and ChangedLanguage set it to "EN" when Lang is 0 and
        /// to "中文" otherwise, replacing the field's first value.
        /// </summary>
        public string LanguageStr { get { return languageStr; } set { languageStr = value; RaisePropertyChanged("LanguageStr"); RaisePropertyChanged("IRRemoteControl"); } }
        /// <summary>
        /// Set true by ConfirmPanelLockPassWord once the entered old password equals
        /// GlobalParameter.Instance.PassWord, and back to false by ChangePanelLockPassWord after an
        /// online change succeeds.
        /// </summary>
        public bool IsEnabledPassword { get => isEnabledPassword; set { isEnabledPassword = value; RaisePropertyChanged("IsEnabledPassword"); } }
        /// <summary>
        /// Visible only while SelectionChanged last saw two or more selected files; it starts
        /// Hidden.
        /// </summary>
        public Visibility IsHideMode { get => isHideMode; set { isHideMode = value; RaisePropertyChanged("IsHideMode"); } }
        /// <summary>
        /// Plain auto-property with no change notification: it is read only when
        /// ConfirmPanelLockPassWordCommand or ChangePanelLockPassWordCommand runs, and is compared
        /// with GlobalParameter.Instance.PassWord as an ordinary string.
        /// </summary>
        public string PanelLockOldPassWord { get; set; }
        /// <summary>
        /// Must be non-empty and at least 4 characters for ChangePanelLockPassWord to accept it;
        /// each character is then sent as its own UTF-16 code unit.
        /// </summary>
        public string PanelLockNewPassWord { get; set; }
        /// <summary>
        /// Derived from the boost gain step as (step + 1) * 0.2: step 0 gives 0.2 and step 4 gives
        /// 1.0. UpdateControlRegion sets it from the stored step, StepChanged from its command
        /// parameter.
        /// </summary>
        public double GainSmallChange { get { return gainSmallChange; } set { gainSmallChange = value; RaisePropertyChanged("GainSmallChange"); } }

        /// <summary>
        /// Filled from NLogConfig.ControlerIP by UpdateControlRegion only when that is non-empty,
        /// and written back by ChangedNetWordConfig under the same rule.
        /// </summary>
        public string ControlerIP { get { return controlerIP; } set { controlerIP = value; RaisePropertyChanged("ControlerIP"); } }

        /// <summary>
        /// Copied from NLogConfig.ControlerPort by UpdateControlRegion and saved back
        /// unconditionally by ChangedNetWordConfig, so a port of 0 is stored as well.
        /// </summary>
        public int ControlerPort { get { return controlerPort; } set { controlerPort = value; RaisePropertyChanged("ControlerPort"); } }
        /// <summary>
        /// ON/OFF label for SysVolumeParameters.ModeVolumeIndependent: 0 shows OFF and any other
        /// value ON, in the current language. Rebuilt by UpdateControlRegion, ChangedLanguage and
        /// ModeVolumeIndependentChanged.
        /// </summary>
        public string ModeVolumeIndependentStr { get { return modeVolumeIndependentStr; } set { modeVolumeIndependentStr = value; RaisePropertyChanged("ModeVolumeIndependentStr"); } }

        /// <summary>
        /// ON/OFF label for LRIndependent, rebuilt by UpdateControlRegion, ChangedLanguage and
        /// SwitchChanged.
        /// </summary>
        public string LRIndependentStr { get { return lRIndependentStr; } set { lRIndependentStr = value; RaisePropertyChanged("LRIndependentStr"); } }
        /// <summary>
        /// Mix-mode label while SubCenterChannalSettings is false and custom-mode label while it is
        /// true; rebuilt wherever that flag is loaded or toggled and when the language changes.
        /// </summary>
        public string SubCenterChannalSettingsStr { get { return subCenterChannalSettingsStr; } set { subCenterChannalSettingsStr = value; RaisePropertyChanged("SubCenterChannalSettingsStr"); } }
        /// <summary>
        /// Only its initial 0.1 is set within this class; no handler here changes it.
        /// </summary>
        public double GainSmallStep { get { return gainSmallStep; } set { gainSmallStep = value; RaisePropertyChanged("GainSmallStep"); } }

        /// <summary>
        /// Name that SaveDataToPC saves under. SelectionChanged sets it to the selected names
        /// joined by commas, for example "A,B", and SelectedCellsChanged to any string parameter,
        /// so it is not always a single file name.
        /// </summary>
        public string FileSaveName { get { return fileSaveName; } set { fileSaveName = value; RaisePropertyChanged("FileSaveName"); } }

        /// <summary>
        /// Panel lock setting, loaded from GlobalParameter by UpdateControlRegion and stored and
        /// sent as a single ushort by IsEnablePanelLock.
        /// </summary>
        public int PanelLock { get { return panelLock; } set { panelLock = value; RaisePropertyChanged("PanelLock"); } }

        /// <summary>
        /// Display list of the 16 mode slots. CreateDate fills it with placeholders;
        /// UpdateControlRegion and SendMode replace entries in place with labels of the form
        /// "3-Name", where the number is the slot index plus one.
        /// </summary>
        public ObservableCollection<string> ModeItemSource { get { return modeItemSource; } set { modeItemSource = value; RaisePropertyChanged("ModeItemSource"); } }

        /// <summary>
        /// Editable name for the slot at ModeIndex, without the number prefix. SaveMode sends it;
        /// ModeComboxChanged and UpdateControlRegion fill it from
        /// GlobalParameter.Instance.ModeItemSource.
        /// </summary>
        public string ModeName { get { return modeName; } set { modeName = value; RaisePropertyChanged("ModeName"); } }
        /// <summary>
        /// False means mix mode and true custom mode; sent to the device as 0 or 1 by
        /// SubCenterChannalChanged and by SendRoutePacket.
        /// </summary>
        public bool SubCenterChannalSettings { get { return subCenterChannalSettings; } set { subCenterChannalSettings = value; RaisePropertyChanged("SubCenterChannalSettings"); } }
        /// <summary>
        /// Sub route volume; RouteVolumeChanged stores and sends it for any command parameter other
        /// than "Center", cast straight to ushort.
        /// </summary>
        public int SubRouteVolumeSettings { get { return subRouteVolumeSettings; } set { subRouteVolumeSettings = value; RaisePropertyChanged("SubRouteVolumeSettings"); } }
        /// <summary>
        /// Center route volume, stored and sent by RouteVolumeChanged when the parameter is
        /// "Center".
        /// </summary>
        public int CenterRouteVolumeSettings { get { return centerRouteVolumeSettings; } set { centerRouteVolumeSettings = value; RaisePropertyChanged("CenterRouteVolumeSettings"); } }
        /// <summary>
        /// Reentrancy guard shared by most handlers. It is false from construction until the
        /// constructor's last step, and while UpdateControlRegion, SaveMode, SaveOutMode or a
        /// handler that clears it is running; guarded handlers return at once while it is false.
        /// Handlers that clear it set it back to true on their normal path, and UpLoadDataFromPC's
        /// failure path also sets it true.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Queue of files for one PC-to-device load. UpLoadDataFromPC fills it from the selected
        /// grid rows as a separate list, and each UpAlldataFromPC call removes and sends its first
        /// entry, so it is empty once the whole batch has been sent.
        /// </summary>
        public System.Collections.Generic.List<FileModel> LoadPcLists { get; set; } = new System.Collections.Generic.List<FileModel>();


        /// <summary>
        /// Prism event aggregator passed to the constructor; used for the copy and save
        /// subscriptions, the loading and progress events, and the control-region registration.
        /// </summary>
        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// EQ shown for the music boost bands. UpdateControlRegion fills it from
        /// AllEQParam[LowMidHighBoost], and the Music* handlers write single bands back there.
        /// </summary>
        public EQModel MusicEQParam { get => musicEQParam; set { musicEQParam = value; RaisePropertyChanged("MusicEQParam"); } }
        /// <summary>
        /// EQ shown for the microphone boost bands, mirrored from AllEQParam[MicLowMidHighBoost]
        /// and written back band by band by the Mic* handlers.
        /// </summary>
        public EQModel MicEQParam { get => micEQParam; set { micEQParam = value; RaisePropertyChanged("MicEQParam"); } }
        /// <summary>
        /// Local copy of the volume settings; handlers clamp against its maximums before storing
        /// values into GlobalParameter.Instance.SysVolumeParameters.
        /// </summary>
        public SysVolumeModel SysVolumeParameters { get => sysVolumeParameters; set { sysVolumeParameters = value; RaisePropertyChanged("SysVolumeParameters"); } }
        /// <summary>
        /// Local copy of the boost limits and the gain step; the limits feed SetMusicGainLimit and
        /// SetMicGainLimit.
        /// </summary>
        public BassMidHighBoostModel BassMidHighBoostParameters { get => bassMidHighBoostParameters; set { bassMidHighBoostParameters = value; RaisePropertyChanged("BassMidHighBoostParameters"); } }
        /// <summary>
        /// Whether left and right are set separately. SwitchChanged handles toggling it; turning it
        /// off copies left settings onto right in GlobalParameter.
        /// </summary>
        public bool LRIndependent { get => lRIndependent; set { lRIndependent = value; RaisePropertyChanged("LRIndependent"); } }
        /// <summary>
        /// Loaded from DisplayExtensionParameters.IRRemoteEnable; no handler in this class writes
        /// it back or sends it.
        /// </summary>
        public bool IRRemoteControl { get => _IRRemoteControl; set { _IRRemoteControl = value; RaisePropertyChanged("IRRemoteControl"); } }

        /// <summary>
        /// Mode slot the device was last switched to or saved into; LoadMode, SaveMode and
        /// SaveOutMode set it, and SaveOutMode reads it when its flag is false.
        /// </summary>
        public int CurrentMode { get => currentMode; set { currentMode = value; RaisePropertyChanged("CurrentMode"); } }
        /// <summary>
        /// Slot selected in the mode combo box; -1 means no selection, which ModeComboxChanged
        /// ignores.
        /// </summary>
        public int ModeIndex { get => modeIndex; set { modeIndex = value; RaisePropertyChanged("ModeIndex"); } }

        /// <summary>
        /// One row per .h1dat file in the Mode folder, matched by file name without extension.
        /// FileNum is the 1-based row position and is renumbered after deletions; FileMode is set
        /// by SelectionChanged to the row's position in the current selection.
        /// </summary>
        public ObservableCollection<FileModel> DataGridItemSource { get => dataGridItemSource; set { dataGridItemSource = value; RaisePropertyChanged("DataGridItemSource"); } }

        public DelegateCommand ChangedLanguageCommand { get; set; }
        /// <summary>
        /// Parameter must be an ObservableCollection&lt;object&gt; of FileModel rows, such as a
        /// grid's selected items; SelectionChanged casts it without checking the element type.
        /// </summary>
        public DelegateCommand<object> SelectionChangedCommand { get; set; }
        /// <summary>
        /// Parameter is cast to string: "Center" selects the center route volume and any other
        /// string the sub route volume.
        /// </summary>
        public DelegateCommand<object> RouteVolumeChangedCommand { get; set; }

        /// <summary>
        /// Parameter is converted to an int and used directly as the slot index.
        /// </summary>
        public DelegateCommand<object> LoadModeCommand { get; set; }

        public DelegateCommand ChangedNetWordConfigCommand { get; set; }
        public DelegateCommand SaveModeCommand { get; set; }
        public DelegateCommand UpLoadPCCommand { get; set; }
        public DelegateCommand SavePCCommand { get; set; }
        public DelegateCommand DeleteCommand { get; set; }

        public DelegateCommand CopyCommand { get; set; }
        public DelegateCommand PasteCommand { get; set; }

        public DelegateCommand ConfirmPanelLockPassWordCommand { get; set; }
        public DelegateCommand ChangePanelLockPassWordCommand { get; set; }
        public DelegateCommand ModeComboxChangedCommand { get; set; }
        public DelegateCommand EnablePanelLockCommand { get; set; }
        /// <summary>
        /// Only string parameters have an effect; anything else is ignored.
        /// </summary>
        public DelegateCommand<object> SelectedCellsChangedCommand { get; set; }
        /// <summary>
        /// Only the parameter "LRIndependent" has an effect.
        /// </summary>
        public DelegateCommand<object> SwitchChangedCommand { get; set; }
        public DelegateCommand ModeVolumeIndependentChangedCommand { get; set; }
        /// <summary>
        /// Parameters "Music", "Mic" and "Effect" pick the source; this holds for the startup,
        /// maximum and live volume commands alike.
        /// </summary>
        public DelegateCommand<object> StartupVolumeChangedCommand { get; set; }
        public DelegateCommand<object> MaxVolumeChangedCommand { get; set; }

        /// <summary>
        /// The four boost-limit commands take "Low", "Mid" or "High", which map to bands 0, 1 and
        /// 2.
        /// </summary>
        public DelegateCommand<object> MusicBoostMaxGainChangedCommand { get; set; }
        public DelegateCommand<object> MusicBoostMaxAttenuationChangedCommand { get; set; }

        public DelegateCommand<object> VolumeChangedCommand { get; set; }

        public DelegateCommand<object> MicBoostMaxGainChangedCommand { get; set; }
        public DelegateCommand<object> MicBoostMaxAttenuationChangedCommand { get; set; }

        /// <summary>
        /// The eight EQ band commands take the band number as 1, 2 or 3, which the handlers convert
        /// to a zero-based index.
        /// </summary>
        public DelegateCommand<object> MusicGainValueChangedCommand { get; set; }
        public DelegateCommand<object> MusicPEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> MusicFreqValueChangedCommand { get; set; }
        public DelegateCommand<object> MusicQValueChangedCommand { get; set; }

        public DelegateCommand<object> MicGainValueChangedCommand { get; set; }
        public DelegateCommand<object> MicPEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> MicFreqValueChangedCommand { get; set; }
        public DelegateCommand<object> MicQValueChangedCommand { get; set; }

        /// <summary>
        /// Parameter must parse as an int: the gain step index.
        /// </summary>
        public DelegateCommand<object> StepChangedCommand { get; set; }

        public DelegateCommand SubCenterChannalChangedCommand { get; set; }

        /// <summary>
        /// These two send the music left channel's high-pass settings for the main output and take
        /// no parameter.
        /// </summary>
        public DelegateCommand MusictoMainOutputHigh_PassTypeChangedCommand { get; set; }
        public DelegateCommand MusictoMainOutputHigh_PassCutoffFrequencyChangedCommand { get; set; }

        /// <summary>
        /// High-pass type for music to the main output, mirrored from MusicParameters by
        /// UpdateControlRegion.
        /// </summary>
        public ushort MusictoMainOutputHigh_PassType { get => musictoMainOutputHigh_PassType; set { musictoMainOutputHigh_PassType = value; RaisePropertyChanged("MusictoMainOutputHigh_PassType"); } }
        public int MusictoMainOutputHigh_PassCutoffFrequency { get => musictoMainOutputHigh_PassCutoffFrequency; set { musictoMainOutputHigh_PassCutoffFrequency = value; RaisePropertyChanged("MusictoMainOutputHigh_PassCutoffFrequency"); } }

        /// <summary>
        /// Replaced in the constructor, so this first value is only seen before construction ends.
        /// </summary>
        private string languageStr = "English";
        private Visibility isHideMode = Visibility.Hidden;
        private string modeName;
        private string controlerIP;
        private int controlerPort;
        private string modeVolumeIndependentStr;
        private string lRIndependentStr;

        private double gainSmallChange = 0.1;
        /// <summary>
        /// Starts as the Chinese mix-mode text, matching Lang 0, until UpdateControlRegion or
        /// ChangedLanguage rebuilds it.
        /// </summary>
        private string subCenterChannalSettingsStr = "混音模式";
        /// <summary>
        /// Public backing field of FileSaveName; writing it directly raises no change notification.
        /// </summary>
        public string fileSaveName;
        private int panelLock;
        private double gainSmallStep = 0.1;
        private ObservableCollection<string> modeItemSource;
        private bool subCenterChannalSettings;
        private int subRouteVolumeSettings;
        private int centerRouteVolumeSettings;
        private EQModel musicEQParam;

        private EQModel micEQParam;
        private SysVolumeModel sysVolumeParameters;
        private BassMidHighBoostModel bassMidHighBoostParameters;
        private bool lRIndependent;
        private bool _IRRemoteControl;
        private int currentMode;
        private int modeIndex;
        private ObservableCollection<FileModel> dataGridItemSource;
        private bool isEnabledPassword;
        private ushort musictoMainOutputHigh_PassType;
        /// <summary>
        /// Initial cutoff of 20 until UpdateControlRegion copies the stored value.
        /// </summary>
        private int musictoMainOutputHigh_PassCutoffFrequency = 20;
        /// <summary>
        /// Slot index last passed to SendMode(string, int); SaveMode and SaveOutMode copy it back
        /// into ModeIndex.
        /// </summary>
        private int beforeIndex;
        /// <summary>
        /// Kept in a field so the watcher stays reachable and keeps raising events for the life of
        /// this object.
        /// </summary>
        private FileSystemWatcher watcher;

        /// <summary>
        /// Builds the file list and watcher first, then subscribes to events and creates the
        /// commands, and sets IsChanged to true last, so no guarded handler acts during
        /// construction.
        /// </summary>
        public SettingViewModel(IEventAggregator Aggregator)
        {
            this.Aggregator = Aggregator;
            DataGridItemSource = new ObservableCollection<FileModel>();
            CreateDate();
            // A fresh collection replaces the one created above before the Mode folder is read, so
            // the list starts empty.
            DataGridItemSource = new ObservableCollection<FileModel>();
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
            // Existing presets are listed in the order Directory.GetFiles returns them, numbered
            // 1, 2, 3 and so on with FileMode 0; a missing folder is created instead, leaving the
            // list empty.
            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path, "*.h1dat");
                foreach (var file in files)
                {
                    string fileName = Path.GetFileNameWithoutExtension(file);
                    int number = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel() { FileNum = number, FileName = fileName, FileMode = 0 });
                }
            }
            else
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                directoryInfo.Create();
            }
            // The watcher starts after the initial listing; OnCreated skips names that are already
            // in the list.
            NotificationFiles(path);
            LanguageStr = NLogConfig.Lang == 0 ? "EN" : "中文";
            // SendCopyDataEvent carries lists of channels to resend; SaveModeEvent carries whether
            // the save came from this page.
            Aggregator.GetEvent<SendCopyDataEvent>().Subscribe(SendCopyData);
            Aggregator.GetEvent<SaveModeEvent>().Subscribe(SaveOutMode);

            ChangedLanguageCommand = new DelegateCommand(ChangedLanguage);
            CopyCommand = new DelegateCommand(Copy);
            PasteCommand = new DelegateCommand(Paste);

            ModeComboxChangedCommand = new DelegateCommand(ModeComboxChanged);
            SelectedCellsChangedCommand = new DelegateCommand<object>(SelectedCellsChanged);

            // Both EQ models are built the same way here; their band values are only filled in by
            // UpdateControlRegion.
            MusicEQParam = GlobalParameter.Instance.CreateEQParam(3, GlobalParameter.Instance.frequencies, 2, 2);
            MicEQParam = GlobalParameter.Instance.CreateEQParam(3, GlobalParameter.Instance.frequencies, 2, 2);
            SysVolumeParameters = new SysVolumeModel();

            BassMidHighBoostParameters = new BassMidHighBoostModel();
            SwitchChangedCommand = new DelegateCommand<object>(SwitchChanged);

            #region 命令
            SubCenterChannalChangedCommand = new DelegateCommand(SubCenterChannalChanged);
            StartupVolumeChangedCommand = new DelegateCommand<object>(StartupVolumeChanged);
            ModeVolumeIndependentChangedCommand = new DelegateCommand(ModeVolumeIndependentChanged);
            MaxVolumeChangedCommand = new DelegateCommand<object>(MaxVolumeChanged);

            MusicBoostMaxGainChangedCommand = new DelegateCommand<object>(MusicBoostMaxGainChanged);
            MusicBoostMaxAttenuationChangedCommand = new DelegateCommand<object>(MusicBoostMaxAttenuationChanged);


            VolumeChangedCommand = new DelegateCommand<object>(VolumeChanged);
            ChangedNetWordConfigCommand = new DelegateCommand(ChangedNetWordConfig);
            MicBoostMaxGainChangedCommand = new DelegateCommand<object>(MicBoostMaxGainChanged);
            MicBoostMaxAttenuationChangedCommand = new DelegateCommand<object>(MicBoostMaxAttenuationChanged);


            MusicGainValueChangedCommand = new DelegateCommand<object>(MusicGainValueChanged);
            MusicPEQ_TChangedCommand = new DelegateCommand<object>(MusicPEQ_TChanged);
            MusicFreqValueChangedCommand = new DelegateCommand<object>(MusicFreqValueChanged);
            MusicQValueChangedCommand = new DelegateCommand<object>(MusicQValueChanged);


            MicGainValueChangedCommand = new DelegateCommand<object>(MicGainValueChanged);
            MicPEQ_TChangedCommand = new DelegateCommand<object>(MicPEQ_TChanged);
            MicFreqValueChangedCommand = new DelegateCommand<object>(MicFreqValueChanged);
            MicQValueChangedCommand = new DelegateCommand<object>(MicQValueChanged);
            StepChangedCommand = new DelegateCommand<object>(StepChanged);
            LoadModeCommand = new DelegateCommand<object>(LoadMode);
            SaveModeCommand = new DelegateCommand(SaveMode);
            UpLoadPCCommand = new DelegateCommand(UpLoadDataFromPC);
            SavePCCommand = new DelegateCommand(SaveDataToPC);
            DeleteCommand = new DelegateCommand(Delete);
            EnablePanelLockCommand = new DelegateCommand(IsEnablePanelLock);
            ConfirmPanelLockPassWordCommand = new DelegateCommand(ConfirmPanelLockPassWord);
            ChangePanelLockPassWordCommand = new DelegateCommand(ChangePanelLockPassWord);
            MusictoMainOutputHigh_PassTypeChangedCommand = new DelegateCommand(MusictoMainOutputHigh_PassTypeChanged);
            MusictoMainOutputHigh_PassCutoffFrequencyChangedCommand = new DelegateCommand(MusictoMainOutputHigh_PassCutoffFrequencyChanged);
            #endregion
            SelectionChangedCommand = new DelegateCommand<object>(SelectionChanged);
            RouteVolumeChangedCommand = new DelegateCommand<object>(RouteVolumeChanged);
            // Hands UpdateControlRegion to the aggregator extension under the key "SettingView".
            Aggregator.UpdateControlRegion(UpdateControlRegion, "SettingView");


            // After device initialisation completes, the page is refilled from GlobalParameter
            // with a null menu model, which UpdateControlRegion does not use.
            DataHandler.FinishInitEvent += (s, e) =>
            {
                UpdateControlRegion(null);
            };
            // Drives a batch load: while IsLoadPC is set, each load-finish signal sends the next
            // queued file. When UpAlldataFromPC returns -1 the queue is empty, so the batch ends:
            // IsLoadPC is cleared, the progress view is hidden with a completion message, and the
            // page refreshes. With three files, the command sends the first, the next two signals
            // send the others, and the fourth signal ends the batch. Otherwise, after LoadMode has
            // set IsLoadMode, the page just refreshes.
            DataHandler.LoadFinishEvent += async (s, e) =>
            {
                App.logger.Error($"Setting IsLoadPC  == {GlobalParameter.Instance.IsLoadPC}");
                if (GlobalParameter.Instance.IsLoadPC)
                {
                    // Progress restarts at 0 before each file of the batch.
                    GlobalParameter.Instance.PcDownLoadProgres = 0;
                    var result = await UpAlldataFromPC();
                    App.logger.Error($"result  == {result}");
                    if (result == -1)
                    {
                        var tip = NLogConfig.Lang == 0 ? "下载PC数据完成" : "Downloading Data completed.";
                        GlobalParameter.Instance.IsLoadPC = false;
                        Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = false, Message = tip });
                        this.UpdateControlRegion(null);
                    }

                }
                else if (GlobalParameter.Instance.IsLoadMode)
                {
                    this.UpdateControlRegion(null);
                }
            };
            IsChanged = true;
        }

        /// <summary>
        /// Re-sends channel data after a copy between channels, and does nothing while offline.
        /// Each channel is rebuilt by its own encoder: music left and right, MIC1/MIC2, the outputs
        /// (8 to 19 and 32 to 35) and RecordingScoring (20). The whole block is sent, in as many
        /// 50-value USB chunks as it needs. Any other channel is skipped, as is a channel with no
        /// cached bytes.
        /// </summary>
        private void SendCopyData(System.Collections.Generic.List<AudioChannels> list)
        {
            if (!CommunicationFactory.communication.IsOnline)
            {
                return;
            }
            foreach (var item in list)
            {
                if (!GlobalParameter.Instance.ChannelData.ContainsKey(item))
                {
                    continue;
                }
                if (item == AudioChannels.MusicLeft)
                {
                    ReverseData.ReverseDataLeftMusicInit();
                }
                else if (item == AudioChannels.MusicRight)
                {
                    ReverseData.ReverseDDataRightMusicInit();
                }
                else if (item == AudioChannels.MIC1 || item == AudioChannels.MIC2)
                {
                    ReverseData.ReverseDataMicInit(item);
                }
                else if (item == AudioChannels.RecordingScoring)
                {
                    ReverseData.DataRecordingScoringReverseInit();
                }
                else if (((byte)item >= 8 && (byte)item < 20) || ((byte)item >= 32 && (byte)item <= 35))
                {
                    ReverseData.ReverseDataOutPutInit(item);
                }
                else
                {
                    continue;
                }
                // Read after the rebuild: the right music encoder replaces the list.
                var bytes = GlobalParameter.Instance.ChannelData[item];
                // The chunk count rounds up: 120 bytes give (120 + 49) / 50 = 3 chunks and 100
                // bytes give 2. SendMessage ignores the count on links other than USB.
                SendMessage(bytes, (bytes.Count + 49) / 50, item);
            }
        }


        /// <summary>
        /// 路由音量
        /// </summary>
        /// <param name="obj"></param>
        private void RouteVolumeChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // Cleared for the duration, so a re-entrant call returns at once, and restored at the
            // end.
            IsChanged = false;
            // A null parameter casts to null and falls to the sub route branch; a non-string
            // parameter throws InvalidCastException.
            if ((string)obj == "Center")
            {
                // Stored in GlobalParameter even offline; SendRoutePacket sends whatever value is
                // held there when a preset is pushed.
                GlobalParameter.Instance.CenterRouteVolumeSettings = CenterRouteVolumeSettings;
                if (CommunicationFactory.communication.IsOnline)
                {
                    byte id = (byte)SystemEnums.CenterRouteVolumeSettings;
                    ushort[] sendData = { (ushort)CenterRouteVolumeSettings };
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, id, sendData, ReadWriteEnums.WriteCtl);
                }
            }
            else
            {
                GlobalParameter.Instance.SubRouteVolumeSettings = SubRouteVolumeSettings;
                if (CommunicationFactory.communication.IsOnline)
                {
                    byte id = (byte)SystemEnums.SubRouteVolumeSettings;
                    ushort[] sendData = { (ushort)SubRouteVolumeSettings };
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, id, sendData, ReadWriteEnums.WriteCtl);
                }
            }
            IsChanged = true;

        }
        /// <summary>
        /// 副声道和中置路由模式
        /// </summary>
        private void SubCenterChannalChanged()
        {
            // No IsChanged check here: the label, the stored flag and the device write follow
            // every invocation.
            if (!SubCenterChannalSettings)
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "混音模式" : "MixMode";
            }
            else
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "自定义模式" : "usrMode";
            }
            GlobalParameter.Instance.SubCenterChannalSettings = SubCenterChannalSettings;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)SystemEnums.SubCenterChannalSettings;
                // Custom mode is sent as 1 and mix mode as 0, the same encoding SendRoutePacket
                // uses.
                ushort[] sendData = { (ushort)(SubCenterChannalSettings ? 1 : 0) };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, id, sendData, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Copies preset files from a clipboard file drop into the Mode folder; the watcher then
        /// adds any new name to the grid.
        /// </summary>
        private void Paste()
        {
            System.Windows.IDataObject dataObject = System.Windows.Clipboard.GetDataObject();
            if (dataObject != null && dataObject.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                string[] filePaths = (string[])dataObject.GetData(System.Windows.DataFormats.FileDrop);
                if (filePaths != null && filePaths.Length >= 0)
                {
                    //// 处理每个剪切的文件和文件夹路径
                    string Directories = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
                    foreach (string filePath in filePaths)
                    {
                        // The test matches "h1dat" anywhere in the path, and the copy is always
                        // named after the source's file name plus the .h1dat extension, so a
                        // source named Live.bak.h1dat keeps the name Live.bak.h1dat.
                        if (filePath.Contains("h1dat"))
                        {
                            string fileName = Path.GetFileNameWithoutExtension(filePath);
                            string targetPath = Path.Combine(Directories, fileName + ".h1dat");
                            // A file pasted back onto itself is skipped, since its source and
                            // target paths are equal.
                            if (filePath != targetPath)
                            {
                                // For a name already in the grid the user confirms once: OK stops
                                // the scan and overwrites, Cancel leaves this file and all
                                // remaining clipboard files uncopied.
                                foreach (var item in DataGridItemSource)
                                {
                                    if (item != null)
                                    {
                                        if (item.FileName == fileName)
                                        {

                                            var warning = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                                            var Title1 = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                                            if (MaterialMessageBox.ShowWithCancel(warning, Title1) == System.Windows.MessageBoxResult.OK)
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
                                // Overwriting is allowed; the read-only attribute is then cleared
                                // so a later delete or save of that file is not refused because of
                                // it.
                                File.Copy(filePath, targetPath, true);
                                File.SetAttributes(targetPath, File.GetAttributes(targetPath) & ~FileAttributes.ReadOnly);
                            }
                        }
                    }
                }
            }

        }

        private void Copy()
        {
            // Only full paths are put on the clipboard, built from the row names; whether each
            // file still exists is not checked here.
            var selectedItems = DataGridItemSource.Where(t => t.IsSelected).ToList().Select(item => item.FileName).ToList();
            string Directories = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode");
            List<string> filePaths = new List<string>();
            foreach (var selectedItem in selectedItems)
            {
                string targetPath = Path.Combine(Directories, selectedItem + ".h1dat");
                filePaths.Add(targetPath);
            }

            // 将文件路径列表添加到剪切板
            System.Windows.Clipboard.SetDataObject(new System.Windows.DataObject(System.Windows.DataFormats.FileDrop, filePaths.ToArray()));
        }

        /// <summary>
        /// Runs on each grid selection change, with the selected rows as the parameter.
        /// </summary>
        private void SelectionChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // Every row's marker is hidden first and shown again only on the selected rows when
            // two or more are selected, so a single selection shows none.
            foreach (var item in DataGridItemSource)
            {
                item._Visibility = Visibility.Hidden;
            }
            // The as-cast yields null for any other parameter type, and Cast then throws
            // ArgumentNullException.
            var model = (obj as ObservableCollection<object>).Cast<FileModel>().ToList();
            if (model.Count >= 2)
            {
                foreach (var item in model)
                {
                    item._Visibility = Visibility.Visible;
                }
            }
            //遍历已选择的模型并设置分配顺序
            var count = model.Count;

            // Above 16 rows an error is shown and FileMode and FileSaveName keep their previous
            // values, though the markers above are already updated.
            if (count > 16)
            {
                var error = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(error, Title);
                return;
            }
            // FileMode becomes the row's position in the selection, 0 to 15; a multi-file load
            // sends each file to that device slot. Selecting A, B and C gives slots 0, 1 and 2,
            // FileSaveName "A,B,C" and a visible mode panel.
            for (int i = 0; i < count; i++)
            {
                model[i].FileMode = i;
            }
            var filemodelinfo = model.Select(item => item.FileName).ToList();
            FileSaveName = string.Join(",", filemodelinfo);

            if (filemodelinfo.Count >= 2)
            {
                IsHideMode = Visibility.Visible;
            }
            else
            {
                IsHideMode = Visibility.Hidden;
            }
        }

        #region 文件监听
        /// <summary>
        /// Watches the Mode folder, subfolders included, for .h1dat files being created, deleted or
        /// renamed. Rows are matched by file name alone, so a file in a subfolder maps to the same
        /// row as a top-level file of that name.
        /// </summary>
        private void NotificationFiles(string currentDirectory)
        {
            watcher = new FileSystemWatcher(currentDirectory);
            // 设置监视器的一些属性
            watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime | NotifyFilters.Security;

            // 注册事件处理程序
            watcher.Created += OnCreated;
            watcher.Deleted += OnDeleted;
            watcher.Renamed += OnRenamed;

            // 设置监视范围和文件过滤器
            watcher.Filter = "*.h1dat";
            watcher.IncludeSubdirectories = true;
            // Events start only after all three handlers are attached.
            watcher.EnableRaisingEvents = true;

        }

        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // Watcher events arrive on a worker thread, so the grid change is queued to the UI
            // dispatcher, where the bound collection has to be modified.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                string oldNameWithoutExtension = Path.GetFileNameWithoutExtension(e.OldName);
                string newNameWithoutExtension = Path.GetFileNameWithoutExtension(e.Name);
                // Only an existing row is renamed; a rename from a name with no row adds nothing.
                var model = DataGridItemSource.FirstOrDefault(x => x.FileName == oldNameWithoutExtension);
                if (model != null)
                {
                    model.FileName = newNameWithoutExtension;
                }
            }));
        }
        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This local shadows the FileSaveName property, which stays unchanged.
                string FileSaveName = Path.GetFileNameWithoutExtension(e.Name);
                // A name already listed is not added twice; a new one is numbered Count + 1.
                bool isExists = DataGridItemSource.Any(t => t.FileName == FileSaveName);
                if (!isExists)
                {
                    int number = DataGridItemSource.Count + 1;
                    DataGridItemSource.Add(new FileModel() { FileNum = number, FileName = FileSaveName, FileMode = 0 });
                }
            }));
        }

        private void OnDeleted(object sender, FileSystemEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Removes the row if present, then renumbers every row 1, 2, 3 and so on; after
                // Delete has already removed the row itself, only the renumbering has an effect.
                string FileName = Path.GetFileNameWithoutExtension(e.Name);
                bool isExists = DataGridItemSource.Any(t => t.FileName == FileName);
                if (isExists)
                {
                    var model = DataGridItemSource.FirstOrDefault(t => t.FileName == FileName);
                    DataGridItemSource.Remove(model);
                }
                int number = 0;
                foreach (var item in DataGridItemSource)
                {
                    number++;
                    item.FileNum = number;
                }
            }));
        }

        #endregion

        private void ChangedLanguage()
        {
            // Lang flips between 0 and 1 and is saved through NLogConfig before the labels are
            // rebuilt in the new language.
            NLogConfig.Lang = (NLogConfig.Lang == 0) ? 1 : 0;
            NLogConfig.SaveSystemParameter();

            if (SysVolumeParameters.ModeVolumeIndependent == 0)
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }
            if (!LRIndependent)
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";

            }
            if (!SubCenterChannalSettings)
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "混音模式" : "MixMode";
            }
            else
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "自定义模式" : "usrMode";
            }

            // The language change is applied to the app and put in Settings.Default.Lang;
            // LanguageStr then names the other language.
            App.UpdateLanguage();
            Settings.Default.Lang = NLogConfig.Lang;
            LanguageStr = NLogConfig.Lang == 0 ? "EN" : "中文";


        }

        private void SelectedCellsChanged(object obj)
        {
            var selectedItems = obj as string;
            if (selectedItems is not null)
            {
                FileSaveName = selectedItems;
            }
        }

        private void ModeComboxChanged()
        {
            // Skipped during refreshes and when the combo box has no selection (-1); otherwise the
            // edit box shows that slot's stored name without its number prefix.
            if (!IsChanged || -1 == ModeIndex)
            {
                return;
            }
            ModeName = GlobalParameter.Instance.ModeItemSource[ModeIndex];
        }

        private void ChangedNetWordConfig()
        {
            // An empty IP keeps the stored one; the port is written either way and both are saved
            // together.
            if (!string.IsNullOrEmpty(ControlerIP))
            {
                NLogConfig.ControlerIP = ControlerIP;
            }
            NLogConfig.ControlerPort = ControlerPort;
            NLogConfig.SaveSystemParameter();
        }

        /// <summary>
        /// Refills every bound property from GlobalParameter.Instance and NLogConfig with IsChanged
        /// cleared; the menu model parameter is not used. It relies on both mode lists holding at
        /// least 16 entries and on CurrentUserMode being a valid index into them.
        /// </summary>
        private void UpdateControlRegion(MenuModel model)
        {
            IsChanged = false;
            for (int i = 0; i < 16; i++)
            {
                // Slot 0 named Pop becomes "1-Pop"; entries are replaced in place, so the
                // collection keeps its 16 items.
                ModeItemSource[i] = (i + 1).ToString() + "-" + GlobalParameter.Instance.ModeItemSource[i];
            }
            if (!string.IsNullOrEmpty(NLogConfig.ControlerIP))
            {
                ControlerIP = NLogConfig.ControlerIP;
            }
            ControlerPort = NLogConfig.ControlerPort;

            // The combo selection, the current mode and the edit name all follow the device's
            // current user mode.
            ModeIndex = GlobalParameter.Instance.CurrentUserMode;
            CurrentMode =GlobalParameter.Instance.CurrentUserMode;
            ModeName = GlobalParameter.Instance.ModeItemSource[ModeIndex];
            PanelLock = GlobalParameter.Instance.PanelLock;


            MusictoMainOutputHigh_PassType = GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType;
            MusictoMainOutputHigh_PassCutoffFrequency = GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency;
            SysVolumeParameters.MusicVolume = GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
            SysVolumeParameters.MicrophoneVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume;
            SysVolumeParameters.SoundEffectVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume;
            // A stored step of 2 gives (2 + 1) * 0.2 = 0.6 as the small change.
            GainSmallChange = (GlobalParameter.Instance.BassMidHighBoostParameters.GainStep + 1) * 0.2;
            BassMidHighBoostParameters.GainStep = GlobalParameter.Instance.BassMidHighBoostParameters.GainStep;
            IRRemoteControl = GlobalParameter.Instance.DisplayExtensionParameters.IRRemoteEnable;

            SubCenterChannalSettings = GlobalParameter.Instance.SubCenterChannalSettings;
            SubRouteVolumeSettings = GlobalParameter.Instance.SubRouteVolumeSettings;
            CenterRouteVolumeSettings = GlobalParameter.Instance.CenterRouteVolumeSettings;
            #region EQ AND Boost
            // Filter types 2 and 3 show the slope (SValue) in the Q field and all other types show
            // Q, the same rule MusicPEQ_TChanged applies.
            AudioChannels MusicAudioChannelsType = AudioChannels.LowMidHighBoost;
            for (int i = 0; i < MusicEQParam.AmountOfDot; i++)
            {
                MusicEQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].GFQT[i].PEQ_T;
                if (MusicEQParam.GFQT[i].PEQ_T == 3 || MusicEQParam.GFQT[i].PEQ_T == 2)
                {
                    MusicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].GFQT[i].SValue;
                }
                else
                {
                    MusicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].GFQT[i].QValue;
                }
                MusicEQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].GFQT[i].Gain;
                MusicEQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].GFQT[i].Freq;
                // Bar heights for the EQ view: a positive gain fills the upper part as gain / 12 *
                // 35.33, so +6 gives 17.67; zero or negative fills the lower part as |gain| / 24 *
                // 70.67, so -12 gives 35.33. Both scales come to 2.944 per unit of gain.
                if (MusicEQParam.GFQT[i].Gain > 0f)
                {
                    MusicEQParam.GFQT[i].HideHeight = 0;
                    MusicEQParam.GFQT[i].TopHideHeight = MusicEQParam.GFQT[i].Gain / 12 * 35.33333333333333;
                }
                else if (MusicEQParam.GFQT[i].Gain <= 0f)
                {
                    MusicEQParam.GFQT[i].HideHeight = Math.Abs(MusicEQParam.GFQT[i].Gain) / 24 * 70.66666666666667;
                    MusicEQParam.GFQT[i].TopHideHeight = 0;
                }
            }

            // The high and low filter values and types are copied along with the bands.
            MusicEQParam.H_VAL = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].H_VAL;
            MusicEQParam.HType = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].HType;
            MusicEQParam.L_VAL = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].L_VAL;
            MusicEQParam.LType = GlobalParameter.Instance.AllEQParam[MusicAudioChannelsType].LType;

            // The microphone EQ is mirrored by the same rules from its own AllEQParam entry.
            AudioChannels MicAudioChannelsType = AudioChannels.MicLowMidHighBoost;
            for (int i = 0; i < MicEQParam.AmountOfDot; i++)
            {
                MicEQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].GFQT[i].PEQ_T;
                if (MicEQParam.GFQT[i].PEQ_T == 3 || MicEQParam.GFQT[i].PEQ_T == 2)
                {
                    MicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].GFQT[i].SValue;
                }
                else
                {
                    MicEQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].GFQT[i].QValue;
                }
                MicEQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].GFQT[i].Gain;
                MicEQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].GFQT[i].Freq;
                if (MicEQParam.GFQT[i].Gain > 0f)
                {
                    MicEQParam.GFQT[i].HideHeight = 0;
                    MicEQParam.GFQT[i].TopHideHeight = MicEQParam.GFQT[i].Gain / 12 * 35.33333333333333;
                }
                else if (MicEQParam.GFQT[i].Gain <= 0f)
                {
                    MicEQParam.GFQT[i].HideHeight = Math.Abs(MicEQParam.GFQT[i].Gain) / 24 * 70.66666666666667;
                    MicEQParam.GFQT[i].TopHideHeight = 0;
                }
            }
            MicEQParam.H_VAL = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].H_VAL;
            MicEQParam.HType = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].HType;
            MicEQParam.L_VAL = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].L_VAL;
            MicEQParam.LType = GlobalParameter.Instance.AllEQParam[MicAudioChannelsType].LType;



            // Boost limits are copied so later gain edits are clamped against the stored limits.
            BassMidHighBoostParameters.MicLowBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation;
            BassMidHighBoostParameters.MicMidBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
            BassMidHighBoostParameters.MicHighBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation;
            BassMidHighBoostParameters.MicLowBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain;
            BassMidHighBoostParameters.MicMidBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain;
            BassMidHighBoostParameters.MicHighBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain;
            BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;
            BassMidHighBoostParameters.MusicLowBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain;
            BassMidHighBoostParameters.MusicMidBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain;
            BassMidHighBoostParameters.MusicHighBoostMaxGain = GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain;
            #endregion

            #region  独立音量

            // Maximum and startup volumes for each source, then the independence flags and their
            // labels.
            SysVolumeParameters.MusicMaxVolume = GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume;
            SysVolumeParameters.MicrophoneMaxVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume;
            SysVolumeParameters.SoundEffectMaxVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume;
            SysVolumeParameters.MusicStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume;
            SysVolumeParameters.MicrophoneStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume;
            SysVolumeParameters.SoundEffectStartupVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume;
            SysVolumeParameters.ModeVolumeIndependent = GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent;
            LRIndependent = GlobalParameter.Instance.LRIndependent;
            if (SysVolumeParameters.ModeVolumeIndependent == 0)
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }
            if (!LRIndependent)
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                LRIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";


            }
            if (!SubCenterChannalSettings)
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "混音模式" : "MixMode";
            }
            else
            {
                SubCenterChannalSettingsStr = NLogConfig.Lang == 0 ? "自定义模式" : "usrMode";
            }
            // Handlers become active again only after every property has been set.
            IsChanged = true;
            #endregion
        }

        /// <summary>
        /// Stores the new cutoff in MusicParameters and sends it on the music left channel; the
        /// type handler below works the same way with its own id.
        /// </summary>
        private void MusictoMainOutputHigh_PassCutoffFrequencyChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            byte type = (byte)MusicLeftParameterId.MusicToMainOutputHighPassFrequency;
            byte Channel = (byte)AudioChannels.MusicLeft;
            GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency = MusictoMainOutputHigh_PassCutoffFrequency;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] sendData = { (ushort)MusictoMainOutputHigh_PassCutoffFrequency };
                CommunicationFactory.communication.SendCommand(Channel, type, sendData, ReadWriteEnums.WriteCtl);
            }
        }

        private void MusictoMainOutputHigh_PassTypeChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            byte type = (byte)MusicLeftParameterId.MusicToMainOutputHighPassType;
            byte Channel = (byte)AudioChannels.MusicLeft;
            GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType = MusictoMainOutputHigh_PassType;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] sendData = { (ushort)MusictoMainOutputHigh_PassType };
                CommunicationFactory.communication.SendCommand(Channel, type, sendData, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Clamps the live volume for "Music", "Mic" or "Effect" to its maximum, stores it and
        /// sends it on the volume settings channel. A music volume of 80 with a maximum of 60 is
        /// set back to 60, and 60 is sent.
        /// </summary>
        private void VolumeChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // Cleared while it runs, so any guarded handler invoked meanwhile, including this one,
            // returns at once.
            IsChanged = false;
            var currentType= obj.ToString();
            byte commandIdType= 0;
            ushort volume= 0;
            switch (currentType)
            {
                case "Music":
                    if (SysVolumeParameters.MusicVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MusicVolume;
                    volume = SysVolumeParameters.MusicVolume;
                    break;

                case "Mic":
                    if (SysVolumeParameters.MicrophoneVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MicrophoneVolume;
                    volume = SysVolumeParameters.MicrophoneVolume;
                    break;
                case "Effect":
                    if (SysVolumeParameters.SoundEffectVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.EffectsVolume;
                    volume = SysVolumeParameters.SoundEffectVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.VolumeSettings;
                ushort[] sendData = { volume };
                CommunicationFactory.communication.SendCommand(id, commandIdType, sendData, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }


        /// <summary>
        /// Fills ModeItemSource with Mode1 to Mode16; UpdateControlRegion and SendMode replace
        /// these entries by index and need all 16 to exist.
        /// </summary>
        private void CreateDate()
        {
            ModeItemSource = new ObservableCollection<string>();
            for (int i = 0; i <= 15; i++)
            {
                ModeItemSource.Add($"Mode{i + 1}");
            }
        }

        /// <summary>
        /// Deletes the selected rows' files after one confirmation, removing and renumbering rows
        /// as it goes.
        /// </summary>
        private void Delete()
        {
            // With nothing selected only an error is shown.
            if (!DataGridItemSource.Any(t => t.IsSelected))
            {
                var error = NLogConfig.Lang == 0 ? "请先选中需要删除的数据！！！" : "Please select the data to be deleted first!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(error, Title);
                return;
            }
            // The selection is copied to a list first, since rows are removed from
            // DataGridItemSource inside the loop.
            var selectedItems = DataGridItemSource.Where(t => t.IsSelected).ToList();
            var fileNames = selectedItems.Select(item => item.FileName).ToList();
            var info = NLogConfig.Lang == 0 ? "是否删除" + string.Join(",", fileNames) + "数据?" : "Are you sure you want to delete the data for " + string.Join(",", fileNames) + "?";
            var Title1 = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(info, Title1) == System.Windows.MessageBoxResult.OK)
            {
                foreach (var item in selectedItems)
                {
                    try
                    {
                        string filepath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Mode"), (item.FileName + ".h1dat"));
                        // 判断文件是否存在
                        if (File.Exists(filepath))
                        {
                            // 如果存在，则删除文件
                            File.Delete(filepath);
                            // A row whose file is already gone stays in the grid. After each
                            // removal the rows are renumbered 1 to n; the watcher's OnDeleted then
                            // finds no row for the name and only renumbers again.
                            DataGridItemSource.Remove(item);
                            for (int i = 0; i < DataGridItemSource.Count; i++)
                            {
                                DataGridItemSource[i].FileNum = i + 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On the first failure the remaining files are left alone, the error is
                        // shown and logged, and no success message follows; files deleted earlier
                        // stay deleted.
                        var error = NLogConfig.Lang == 0 ? "删除数据失败！！！" : "Fail To Delete Data !";
                        var Title = NLogConfig.Lang == 0 ? "失败" : "Error";
                        MaterialMessageBox.Show(error, Title);
                        App.logger.Error(ex, "删除数据失败");
                        return;
                    }

                }
                // Reached whenever no exception occurred, including when some selected files did
                // not exist.
                var message = NLogConfig.Lang == 0 ? "删除数据成功！！！" : "Data deletion successful!";
                var ss = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(message, ss);
            }

        }
        /// <summary>
        /// 保存到PC
        /// </summary>
        private void SaveDataToPC()
        {
            // An empty name does nothing and shows no message. The name is matched against grid
            // rows as a whole, so a comma-joined name from a multi-selection, such as "A,B",
            // matches no row.
            if (!string.IsNullOrEmpty(FileSaveName))
            {
                if (DataGridItemSource.Any(t => t.FileName == FileSaveName))
                {
                    var warning = NLogConfig.Lang == 0 ? "当前存在相同名称，是否覆盖当前数据？" : "Current data with the same name exists. Do you want to overwrite the current data?";
                    var Title = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";
                    if (MaterialMessageBox.ShowWithCancel(warning, Title) != System.Windows.MessageBoxResult.OK)
                    {
                        return;
                    }
                }
                // Any exception from SaveDataToJson is reported as an invalid name, logged, and
                // ends the save without the success message.
                try
                {
                    GlobalParameter.Instance.SaveDataToJson(FileSaveName);
                }
                catch (Exception ex)
                {
                    var error = NLogConfig.Lang == 0 ? "命名错误，请输入一个正确的名称！" : "Please enter a correct name.";
                    var Title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(error, Title); App.logger.Error("命名错误", ex);
                    return;
                }
                var info = NLogConfig.Lang == 0 ? "成功保存数据到PC！" : "Data saved successfully to your PC!";
                var ss = NLogConfig.Lang == 0 ? "成功" : "success";
                MaterialMessageBox.Show(info, ss);
            }

        }
        /// <summary>
        /// 从PC上传数据
        /// </summary>
        private async void UpLoadDataFromPC()
        {
            // Use while offline is refused before anything else is checked.
            if (!CommunicationFactory.communication.IsOnline)
            {
                var error = NLogConfig.Lang == 0 ? "请先连接到设备！" : "Please connect to the device first!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(error, Title);
                return;
            }
            // A snapshot of the selected rows; removing entries from it later does not touch the
            // grid.
            LoadPcLists = DataGridItemSource.Where(t => t.IsSelected).ToList();
            // The limit of 16 matches the 16 mode slots; it is checked before the empty case.
            if (LoadPcLists.Count > 16)
            {
                var error = NLogConfig.Lang == 0 ? "选择数量超出范围，最大只支持16个！！！" : "The number of selected items is out of range. A maximum of 16 items are supported!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(error, Title);
                return;
            }
            var fileNames = LoadPcLists.Select(item => item.FileName).ToList();
            if (LoadPcLists.Count == 0)
            {
                var error = NLogConfig.Lang == 0 ? "请先选中需要加载的数据！" : "Please select the data you want to load first!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(error, Title);
                return;
            }
            var info = NLogConfig.Lang == 0 ? "是否加载" + string.Join(",", fileNames) + "数据?" : "Are you sure you want to Load  " + string.Join(",", fileNames) + "?";
            var Title1 = NLogConfig.Lang == 0 ? "提示！" : "Info";
            if (MaterialMessageBox.ShowWithCancel(info, Title1) == System.Windows.MessageBoxResult.OK)
            {

                try
                {
                    // Progress, total count and current number are reset, IsLoadPC marks the batch
                    // so the load-finish handler keeps sending, and the progress view is shown
                    // before the first file goes out.
                    GlobalParameter.Instance.PcDownLoadProgres = 0;
                    GlobalParameter.Instance.LoadPCNum = LoadPcLists.Count();
                    GlobalParameter.Instance.IsLoadPC = true;
                    GlobalParameter.Instance.CurrentLoadPcNumber = 0;
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = true });
                    await UpAlldataFromPC();
                }
                catch (Exception ex)
                {
                    // On failure, the progress view is hidden and shows the error text. The batch
                    // ends, so the next load-finish signal sends none of its remaining files.
                    GlobalParameter.Instance.IsLoadPC = false;
                    IsChanged = true;
                    var error = NLogConfig.Lang == 0 ? "加载PC数据失败" : "Failed to load PC data.";
                    Aggregator.GetEvent<UpdataDeviceEvent>().Publish(new PCLoadMode() { IsShow = false, Message = error });
                    App.logger.Error(ex, "加载PC数据失败");
                    return;
                }
            }

        }

        /// <summary>
        /// 加载
        /// </summary>
        public async Task<int> UpAlldataFromPC()
        {
            if (LoadPcLists.Count == 0)
            {
                return -1;
            }
            GlobalParameter.Instance.CurrentLoadPcNumber++;
            // The path is chosen by how many grid rows are selected now, not by the queue length.
            // With at most one, the file goes into the device's current mode; with more, the
            // device first switches to the file's FileMode slot.
            if (DataGridItemSource.Count(t => t.IsSelected) <= 1)
            {
                var model = LoadPcLists.First();
                LoadPcLists.Remove(model);
                string loadPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Mode"), (model.FileName + ".h1dat"));
                GlobalParameter.Instance.LoadDataFromJson(loadPath);
                CreateDownLoadPacket();

            }
            else
            {
                var model = LoadPcLists.First();
                LoadPcLists.Remove(model);
                ushort[] data = { (ushort)model.FileMode };
                // CurrentUserMode follows the slot, so later refreshes select it.
                GlobalParameter.Instance.CurrentUserMode = model.FileMode;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, data, ReadWriteEnums.WriteCtl);
                // Waits half a second after the switch command before pushing the data.
                await Task.Delay(500);
                string loadPath = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Mode"), (model.FileName + ".h1dat"));
                GlobalParameter.Instance.LoadDataFromJson(loadPath);
                CreateDownLoadPacket();
                int LoadModeNameEnable = 0;
                List<string> LoadModeNameList = new List<string>();
                // The slot name comes from UserConfig.ini when LoadModeNameEnable is 1, otherwise
                // it is the name already stored for the slot; data[0] indexes both 16-entry lists
                // directly.
                GetLoadUserConfig(ref LoadModeNameEnable, LoadModeNameList);
                //序号从1开始没做减法
                if (1 == LoadModeNameEnable)
                {
                    SendMode(LoadModeNameList[data[0]], data[0]);
                }
                else
                {
                    SendMode(GlobalParameter.Instance.ModeItemSource[data[0]], data[0]);
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the Load section of UserConfig.ini in the base directory: LoadModeNameEnable
        /// defaults to 0, and ModeName1 to ModeName16 default to UserMode01 to UserMode16 through
        /// the D2 format. It always appends exactly 16 names to the caller's list.
        /// </summary>
        private void GetLoadUserConfig(ref int LoadModeNameEnable, List<string> LoadModeNameList)
        {
            NLogConfig.ReadUserConfig();//先读一下,如果用户通过vnc登录电脑修改默认文件的话
            IniFile iniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "UserConfig.ini");
            LoadModeNameEnable = iniFile.GetInt("Load", "LoadModeNameEnable", 0);
            for (int i = 0; i < 16; i++)
            {
                LoadModeNameList.Add(iniFile.GetString("Load", $"ModeName{i + 1}", "UserMode" + (i + 1).ToString("D2")));
            }
        }

        /// <summary>
        /// Pushes the whole preset currently in GlobalParameter to the device. Routing goes first.
        /// Then each channel's cached bytes follow, with the chunk count that channel needs over
        /// USB. A read request ends the sequence.
        /// </summary>
        private void CreateDownLoadPacket()
        {
            SendRoutePacket();
            // 发送所有通道数据
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft], 4, AudioChannels.MusicLeft);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight], 3, AudioChannels.MusicRight);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer], 2, AudioChannels.DynamicEqualizer);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MIC1], 5, AudioChannels.MIC1);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MIC2], 5, AudioChannels.MIC2);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA], 2, AudioChannels.ECHOA);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB], 2, AudioChannels.ECHOB);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.REVERB], 2, AudioChannels.REVERB);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke], 3, AudioChannels.MainOutputLeftKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance], 3, AudioChannels.MainOutputLeftDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke], 3, AudioChannels.MainOutputRightKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance], 3, AudioChannels.MainOutputRightDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke], 3, AudioChannels.SurroundLeftKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance], 3, AudioChannels.SurroundLeftDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke], 3, AudioChannels.SurroundRightKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance], 3, AudioChannels.SurroundRightDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke], 3, AudioChannels.CenterKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance], 3, AudioChannels.CenterDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke], 3, AudioChannels.SubwooferKaraoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance], 3, AudioChannels.SubwooferDance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring], 2, AudioChannels.RecordingScoring);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost], 2, AudioChannels.LowMidHighBoost);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], 2, AudioChannels.MusicHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], 2, AudioChannels.MICAHidden);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], 2, AudioChannels.MICBHidden);

            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Karaoke], 3, AudioChannels.Aux1Karaoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Dance], 3, AudioChannels.Aux1Dance);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Karaoke], 3, AudioChannels.Aux2Karaoke);
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Dance], 3, AudioChannels.Aux2Dance);
            //分开发送
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.DisplayExtensions], 1, AudioChannels.DisplayExtensions);

            // Volume and display extension data go last, after which both caches are emptied.
            SendMessage(GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings], 1, AudioChannels.VolumeSettings);
            GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings].Clear();
            GlobalParameter.Instance.ChannelData[AudioChannels.DisplayExtensions].Clear();
            // 发送命令数据
            ushort[] data = { (ushort)AudioChannels.VolumeSettings, 0 };
            // Ends with a read request on DeviceSettings carrying the volume settings channel and
            // 0.
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, data, ReadWriteEnums.ReadCtl);
        }

        /// <summary>
        /// Sends the routing mode (1 custom, 0 mix), then the center route volume, then the sub
        /// route volume, all from GlobalParameter; it does not check IsOnline itself.
        /// </summary>
        private void SendRoutePacket()
        {
            byte type = (byte)SystemEnums.SubCenterChannalSettings;
            ushort[] data = { (ushort)(GlobalParameter.Instance.SubCenterChannalSettings ? 1 : 0) };
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, type, data, ReadWriteEnums.WriteCtl);
            type = (byte)SystemEnums.CenterRouteVolumeSettings;
            data = new ushort[] { (ushort)GlobalParameter.Instance.CenterRouteVolumeSettings };
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, type, data, ReadWriteEnums.WriteCtl);
            type = (byte)SystemEnums.SubRouteVolumeSettings;
            data = new ushort[] { (ushort)GlobalParameter.Instance.SubRouteVolumeSettings };
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, type, data, ReadWriteEnums.WriteCtl);

        }

        /// <summary>
        /// Writes one channel's cached bytes to the device. On any link other than USB, the whole
        /// list goes in one DownPCDataToDevice packet with offset 0. Over USB, whose 64-byte
        /// reports hold 50 values, it is split into chunks of 50 values, and num caps the number
        /// of chunks, so bytes past num * 50 are not sent.
        /// </summary>
        private void SendMessage(List<byte> bytes, int num, AudioChannels moduleEnums)
        {

            if (CommunicationFactory.communication.Type != Enums.CommunicationType.Usb)
            {
                // The layout is channel, offset, then one byte value per slot: 120 bytes make a
                // single 122-slot packet with offset 0.
                var dartaRegion = new ushort[bytes.Count + 2];
                dartaRegion[0] = (byte)moduleEnums;
                dartaRegion[1] = 0;
                for (int j = 0; j < bytes.Count; j++)
                {
                    dartaRegion[2 + j] = bytes[j];
                }
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, dartaRegion, ReadWriteEnums.WriteCtl);
                return;
            }
            // Example over USB with 120 bytes and num 3: values 0 to 49 go with offset 0, values
            // 50 to 99 with offset 25, and the last 20 with offset 50 in a 22-slot packet. The
            // offset is always half the start index.
            int dataSize = 50;

            // With fewer bytes than num * 50, the later iterations find nothing left and send no
            // packet.
            for (int i = 0; i < num; i++)
            {
                int count = bytes.Count;
                int startIndex = i * dataSize;
                int remainingCount = count - startIndex;

                if (remainingCount >= 50)
                {
                    // A full chunk is always 52 slots: channel, offset and 50 values.
                    var dartaRegion = new ushort[52];
                    dartaRegion[0] = (byte)moduleEnums;
                    dartaRegion[1] = (ushort)(startIndex / 2);
                    for (int j = 0; j < 50; j++)
                    {
                        dartaRegion[2 + j] = bytes[startIndex + j];
                    }
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, dartaRegion, ReadWriteEnums.WriteCtl);
                }
                else if (remainingCount > 0)
                {
                    var dartaRegion = new ushort[remainingCount + 2];
                    dartaRegion[0] = (byte)moduleEnums;
                    dartaRegion[1] = (ushort)(startIndex / 2);
                    for (int j = 0; j < remainingCount; j++)
                    {
                        dartaRegion[2 + j] = bytes[startIndex + j];
                    }
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DownPCDataToDevice, dartaRegion, ReadWriteEnums.WriteCtl);
                }
            }
        }

        /// <summary>
        /// 保存模式
        /// </summary>
        private void SaveMode()
        {
            // SendMode refuses an empty or blank name: nothing is saved and the selection stays.
            if (string.IsNullOrWhiteSpace(ModeName)) return;
            // Cleared so ModeComboxChanged and the other guarded handlers ignore the list and
            // selection changes that follow.
            IsChanged = false;
            SendMode(ModeName, ModeIndex);
            // SendMode replaced this slot's list entry and stored its index in beforeIndex; that
            // index is written back into ModeIndex and becomes the current mode, both locally and
            // in GlobalParameter.
            ModeIndex = beforeIndex;
            CurrentMode = ModeIndex;
            GlobalParameter.Instance.CurrentUserMode = CurrentMode;
            IsChanged = true;
            var info = NLogConfig.Lang == 0 ? "模式保存成功" : "The mode has been saved successfully";
            var ss = NLogConfig.Lang == 0 ? "成功！" : "success";
            MaterialMessageBox.Show(info, ss);
        }

        /// <summary>
        /// Handles SaveModeEvent. From the settings page it saves ModeName into ModeIndex like
        /// SaveMode but leaves CurrentUserMode alone; otherwise it resends the stored name of
        /// CurrentMode. The success message follows unless the settings-page name is blank.
        /// </summary>
        private void SaveOutMode(bool isSettingPage)
        {
            if (isSettingPage)
            {
                if (string.IsNullOrWhiteSpace(ModeName)) return;
                IsChanged = false;
                SendMode(ModeName, ModeIndex);
                ModeIndex = beforeIndex;
                CurrentMode = ModeIndex;
                IsChanged = true;
            }
            else
            {
                IsChanged = false;
                var name = GlobalParameter.Instance.ModeItemSource[CurrentMode];
                SendMode(name, CurrentMode);
                IsChanged = true;
            }
            var info = NLogConfig.Lang == 0 ? "模式保存成功" : "The mode has been saved successfully";
            var ss = NLogConfig.Lang == 0 ? "成功！" : "success";
            MaterialMessageBox.Show(info, ss);
        }

        /// <summary>
        /// 发送模式名称
        /// </summary>
        private void SendMode(string ModeName, int ModeIndex)
        {
            if (!string.IsNullOrWhiteSpace(ModeName))
            {
                beforeIndex = ModeIndex;
                ModeItemSource[beforeIndex] = (ModeIndex + 1).ToString() + "-" + ModeName;
                var name = ModeName.Length > 20 ? ModeName.Substring(0, 20) : ModeName;
                GlobalParameter.Instance.ModeItemSource[ModeIndex] = name;
                if (CommunicationFactory.communication.IsOnline)
                {
                    // Packet of 22 slots: slot index, 0, then 20 name bytes padded with 32. "Pop"
                    // gives three byte values and 17 slots of 32. Truncation is by bytes, so seven
                    // CJK characters, 21 bytes in UTF-8, are cut to their first 20 bytes.
                    ushort[] data = new ushort[22];
                    data[0] = (byte)ModeIndex;
                    data[1] = 0;
                    // NUL characters become spaces before encoding.
                    byte[] nameBytes = Encoding.UTF8.GetBytes(ModeName.Replace('\0', ' '));
                    int length = nameBytes.Length >= 20 ? 20 : nameBytes.Length;
                    for (int i = 0; i < length; i++)
                    {
                        data[i + 2] = nameBytes[i];
                    }
                    for (int i = length; i < 20; i++)
                    {
                        data[i + 2] = 32;
                    }
                    byte type = (byte)SystemEnums.SaveDeviceMode;
                    byte channel = (byte)AudioChannels.DeviceSettings;
                    CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);
                }
            }
        }

        /// <summary>
        /// 加载模式
        /// </summary>
        /// <param name="obj"></param>
        private void LoadMode(object obj)
        {
            // The parameter becomes the slot index. Offline only the local and shared index
            // change; online LoadingEvent is published with 0, IsLoadMode marks the load so the
            // constructor's load-finish handler refreshes the page, and the device is told to
            // switch.
            var index = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.CurrentUserMode = index;
            CurrentMode = index;
            if (CommunicationFactory.communication.IsOnline)
            {
                Aggregator.GetEvent<LoadingEvent>().Publish(0);
                GlobalParameter.Instance.IsLoadMode = true;
                SendMode();
            }
        }
        #region 发送模式
        /// <summary>
        /// 发送模式
        /// </summary>
        private void SendMode()
        {
            foreach (var item in GlobalParameter.Instance.ChannelData)
            {
                item.Value.Clear();
            }
            ushort[] data = { (ushort)CurrentMode };
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, data, ReadWriteEnums.WriteCtl);
            ushort[] data2 = { 0, 0 };
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, data2, ReadWriteEnums.ReadCtl);

        }
        #endregion
        /// <summary>
        /// 更换密码
        /// </summary>
        private void ChangePanelLockPassWord()
        {
            // Checks run in order: new password present, old password present and equal to the
            // stored one, new password at least 4 characters. Any failure shows its error and
            // stops.
            if (string.IsNullOrEmpty(PanelLockNewPassWord))
            {
                var warning = NLogConfig.Lang == 0 ? "密码不能为空" : "The password cannot be empty.";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(warning, Title);
                return;
            }
            if (!string.IsNullOrEmpty(PanelLockOldPassWord))
            {
                if (PanelLockOldPassWord != GlobalParameter.Instance.PassWord)
                {
                    var warning = NLogConfig.Lang == 0 ? "当前旧密码不匹配" : "The current old password does not match.";
                    var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                    MaterialMessageBox.ShowError(warning, Title);
                    return;
                }
            }
            else
            {
                var warning = NLogConfig.Lang == 0 ? "请输入旧密码" : "Please enter the old password.";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(warning, Title);
                return;
            }
            if (PanelLockNewPassWord.Length < 4)
            {
                var warning = NLogConfig.Lang == 0 ? "请输入正确的密码长度！" : "Please enter a valid password length!";
                var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                MaterialMessageBox.ShowError(warning, Title);
                return;
            }
            // Stored even offline. Only online is it sent, one slot per UTF-16 code unit ("1234"
            // gives four slots), followed by the success message and IsEnabledPassword set back to
            // false.
            GlobalParameter.Instance.PassWord = PanelLockNewPassWord;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte channel = (byte)AudioChannels.DeviceSettings;
                byte type = (byte)SystemEnums.PanelLockPassword;
                ushort[] data = PanelLockNewPassWord.Select(c => (ushort)c).ToArray();
                CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);

                var passWordSuccess = NLogConfig.Lang == 0 ? "修改密码成功" : "Password modification successful.";
                var success = NLogConfig.Lang == 0 ? "成功" : "success";
                IsEnabledPassword = false;
                MaterialMessageBox.Show(passWordSuccess, success);
            }
        }

        private void ConfirmPanelLockPassWord()
        {
            // An empty old password does nothing and shows no message; a mismatch shows an error.
            if (!string.IsNullOrEmpty(PanelLockOldPassWord))
            {
                if (PanelLockOldPassWord != GlobalParameter.Instance.PassWord)
                {
                    var warning = NLogConfig.Lang == 0 ? "当前密码不匹配！" : "The current password does not match.";
                    var Title = NLogConfig.Lang == 0 ? "错误！！！" : "Error";
                    MaterialMessageBox.ShowError(warning, Title);
                    return;
                }
                else
                {
                    IsEnabledPassword = true;
                }
            }
        }

        private void IsEnablePanelLock()
        {
            if (!IsChanged)
            {
                return;
            }

            // Stored locally even while offline.
            GlobalParameter.Instance.PanelLock = PanelLock;
            //面板密码锁设置
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)PanelLock };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, data, ReadWriteEnums.WriteCtl);
            }
        }

        private void StepChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }

            // The parameter only drives GainSmallChange (step 2 gives 0.6); the value stored and
            // sent is the bound BassMidHighBoostParameters.GainStep.
            var step = int.Parse(obj.ToString());
            GainSmallChange = (step + 1) * 0.2;
            GlobalParameter.Instance.BassMidHighBoostParameters.GainStep = BassMidHighBoostParameters.GainStep;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)BassMidHighBoostParameters.GainStep };
                CommunicationFactory.communication.SendCommand(AudioChannels.LowMidHighBoost, (byte)LowMidHighBoostParameterId.GainStep, data, ReadWriteEnums.WriteCtl);
            }

        }

        /// <summary>
        /// 音乐低中高boost增益的限制
        /// </summary>
        /// <param name="PEQ_N">0 低  | 1 中 | 2 高</param>
        private void SetMusicGainLimit(int PEQ_N)
        {
            // Clamps the band into the range from max attenuation to max gain, upper bound first:
            // with limits -6 and 6, a gain of 8 becomes 6 and -9 becomes -6. Indexes other than 0
            // to 2 change nothing. Only MusicEQParam changes; callers store or send the result.
            switch (PEQ_N)
            {
                case 0:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicLowBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicLowBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicLowBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;
                    }
                    break;
                case 1:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicMidBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicMidBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicMidBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;
                    }
                    break;
                case 2:
                    if (MusicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MusicHighBoostMaxGain)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicHighBoostMaxGain;
                    }
                    if (MusicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MusicHighBoostMaxAttenuation)
                    {
                        MusicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;
                    }
                    break;
            }
        }


        private void MusicGainValueChanged(object num)
        {
            if (num == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            // Band numbers 1 to 3 become indexes 0 to 2.
            int chindex = Convert.ToInt32(num.ToString()) - 1;
            // Snaps to 0.2 steps before clamping: 3.25 becomes 3.2.
            MusicEQParam.GFQT[chindex].Gain = (float)(Math.Round(MusicEQParam.GFQT[chindex].Gain / 0.2) * 0.2);
            // Each band has five parameter ids, so band index 2 uses Band1_Gain + 10.
            var type = (byte)((byte)LowMidHighBoostParameterId.MusicEQ_Band1_Gain + (byte)(chindex * 5));
            SetMusicGainLimit(chindex);
            if (MusicEQParam.GFQT[chindex].Gain > 0f)
            {
                MusicEQParam.GFQT[chindex].HideHeight = 0;
                MusicEQParam.GFQT[chindex].TopHideHeight = MusicEQParam.GFQT[chindex].Gain / 12 * 35.33333333333333;
            }
            else if (MusicEQParam.GFQT[chindex].Gain <= 0f)
            {
                MusicEQParam.GFQT[chindex].HideHeight = Math.Abs( MusicEQParam.GFQT[chindex].Gain) / 24 * 70.66666666666667;
                MusicEQParam.GFQT[chindex].TopHideHeight = 0;
            }

            var Groupchannel = AudioChannels.LowMidHighBoost;
            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].Gain = MusicEQParam.GFQT[chindex].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // Encoded as (gain + 24) / 0.2: -24 sends 0, 0 sends 120 and +6 sends 150.
                ushort Gain = (ushort)Math.Round((MusicEQParam.GFQT[chindex].Gain + 24) / 0.2);
                ushort[] data = { Gain };
                CommunicationFactory.communication.SendCommand(Groupchannel, type, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        private void MusicQValueChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            var Groupchannel = AudioChannels.LowMidHighBoost;
            // Snapped to 0.1 steps.
            MusicEQParam.GFQT[chindex].QValue = (float)(Math.Round(MusicEQParam.GFQT[chindex].QValue / 0.1) * 0.1);
            byte type;
            // Types 0 and 1 store Q and use the PEQ Q id; other types treat the value as a slope
            // capped at 2 and store it in SValue.
            if (MusicEQParam.GFQT[chindex].PEQ_T == 0 || MusicEQParam.GFQT[chindex].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].QValue = MusicEQParam.GFQT[chindex].QValue;
                type = (byte)((byte)LowMidHighBoostParameterId.MusicEQ_Band1_PEQQ + (byte)(chindex * 5));

            }
            else
            {
                if (MusicEQParam.GFQT[chindex].QValue >= 2)
                {
                    MusicEQParam.GFQT[chindex].QValue = 2f;
                }
                GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].SValue = MusicEQParam.GFQT[chindex].QValue;
                type = (byte)((byte)LowMidHighBoostParameterId.MusicEQ_Band1_SEQ_S + (byte)(chindex * 5));
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                // Sent as tenths: 1.4 sends 14.
                ushort q = (ushort)Math.Round(Math.Round(MusicEQParam.GFQT[chindex].QValue, 1) * 10);
                ushort[] data = { q };
                CommunicationFactory.communication.SendCommand(Groupchannel, type, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        private void MusicFreqValueChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            // Unlike gain and Q, the frequency is neither snapped nor clamped, and IsChanged is
            // not cleared here.
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            var type = (byte)((byte)LowMidHighBoostParameterId.MusicEQ_Band1_Freq + (byte)(chindex * 5));
            var Groupchannel = AudioChannels.LowMidHighBoost;
            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].Freq = MusicEQParam.GFQT[chindex].Freq;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)MusicEQParam.GFQT[chindex].Freq };
                CommunicationFactory.communication.SendCommand(Groupchannel, type, data, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Changing the filter type swaps the number shown in the Q field between the stored Q and
        /// the slope. Neither value is sent; only the type code is stored and goes to the device,
        /// as the band's id +1.
        /// </summary>
        private void MusicPEQ_TChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            var type = (byte)((byte)LowMidHighBoostParameterId.MusicEQ_Band1_Type + (byte)(chindex * 5));
            var Groupchannel = AudioChannels.LowMidHighBoost;
            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].PEQ_T = MusicEQParam.GFQT[chindex].PEQ_T;

            if (MusicEQParam.GFQT[chindex].PEQ_T == 3 || MusicEQParam.GFQT[chindex].PEQ_T == 2)
            {
                MusicEQParam.GFQT[chindex].QValue = GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].SValue;
            }
            else
            {
                MusicEQParam.GFQT[chindex].QValue = GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)MusicEQParam.GFQT[chindex].PEQ_T };
                CommunicationFactory.communication.SendCommand(Groupchannel, type, data, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 麦克风低中高boost增益的限制
        /// </summary>
        /// <param name="PEQ_N">0 低  | 1 中 | 2 高</param>
        private void SetMicGainLimit(int PEQ_N)
        {
            switch (PEQ_N)
            {
                case 0:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicLowBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicLowBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicLowBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicLowBoostMaxAttenuation;
                    }
                    break;
                case 1:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicMidBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicMidBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicMidBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
                    }
                    break;
                case 2:
                    if (MicEQParam.GFQT[PEQ_N].Gain >= BassMidHighBoostParameters.MicHighBoostMaxGain)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicHighBoostMaxGain;
                    }
                    if (MicEQParam.GFQT[PEQ_N].Gain <= BassMidHighBoostParameters.MicHighBoostMaxAttenuation)
                    {
                        MicEQParam.GFQT[PEQ_N].Gain = (float)BassMidHighBoostParameters.MicHighBoostMaxAttenuation;
                    }
                    break;
            }
        }


        private void MicGainValueChanged(object num)
        {
            if (num == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            // Values are stored under MicLowMidHighBoost but sent on the LowMidHighBoost channel
            // with the MICEQ ids, so both band sets share one device channel.
            var Groupchannel = AudioChannels.MicLowMidHighBoost;
            byte channel = (byte)AudioChannels.LowMidHighBoost;
            int chindex = Convert.ToInt32(num.ToString()) - 1;
            // Same 0.2 snapping, clamping and (gain + 24) / 0.2 encoding as the music bands,
            // against the mic limits.
            MicEQParam.GFQT[chindex].Gain = (float)(Math.Round(MicEQParam.GFQT[chindex].Gain / 0.2) * 0.2);
            SetMicGainLimit(chindex);
            if (MicEQParam.GFQT[chindex].Gain > 0f)
            {
                MicEQParam.GFQT[chindex].HideHeight = 0;
                MicEQParam.GFQT[chindex].TopHideHeight = MicEQParam.GFQT[chindex].Gain / 12 * 35.33333333333333;
            }
            else if (MicEQParam.GFQT[chindex].Gain <= 0f)
            {
                MicEQParam.GFQT[chindex].HideHeight = Math.Abs(MicEQParam.GFQT[chindex].Gain) / 24* 70.66666666666667;
                MicEQParam.GFQT[chindex].TopHideHeight = 0;
            }
            var type = (byte)((byte)LowMidHighBoostParameterId.MICEQ_Band1_Gain + (byte)(chindex * 5));
            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].Gain = MicEQParam.GFQT[chindex].Gain;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort Gain = (ushort)Math.Round((MicEQParam.GFQT[chindex].Gain + 24) / 0.2);
                ushort[] data = { Gain };
                CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        private void MicQValueChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            var Groupchannel = AudioChannels.MicLowMidHighBoost;
            byte channel = (byte)AudioChannels.LowMidHighBoost;
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            // Same 0.1 snapping and slope cap of 2 as MusicQValueChanged.
            MicEQParam.GFQT[chindex].QValue = (float)(Math.Round(MicEQParam.GFQT[chindex].QValue / 0.1) * 0.1);
            byte type;
            if (MicEQParam.GFQT[chindex].PEQ_T == 0 || MicEQParam.GFQT[chindex].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].QValue = MicEQParam.GFQT[chindex].QValue;
                type = (byte)((byte)LowMidHighBoostParameterId.MICEQ_Band1_PEQQ + (byte)(chindex * 5));
            }
            else
            {
                if (MicEQParam.GFQT[chindex].QValue >= 2)
                {
                    MicEQParam.GFQT[chindex].QValue = 2f;
                }
                GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].SValue = MicEQParam.GFQT[chindex].QValue;
                type = (byte)((byte)LowMidHighBoostParameterId.MICEQ_Band1_SEQ_S + (byte)(chindex * 5));
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort q = (ushort)Math.Round(Math.Round(MicEQParam.GFQT[chindex].QValue, 1) * 10);
                ushort[] data = { q };
                CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        private void MicFreqValueChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            // Stored under the mic entry and sent on the shared boost channel, unsnapped.
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            var type = (byte)((byte)LowMidHighBoostParameterId.MICEQ_Band1_Freq + (byte)(chindex * 5));
            var Groupchannel = AudioChannels.MicLowMidHighBoost;
            byte channel = (byte)AudioChannels.LowMidHighBoost;

            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].Freq = MicEQParam.GFQT[chindex].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)MicEQParam.GFQT[chindex].Freq };
                CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// As MusicPEQ_TChanged, only the type code (id 16 plus 5 per band) is stored and sent.
        /// </summary>
        private void MicPEQ_TChanged(object obj)
        {

            if (obj == null || !IsChanged)
            {
                return;
            }
            int chindex = Convert.ToInt32(obj.ToString()) - 1;
            var type = (byte)((byte)LowMidHighBoostParameterId.MICEQ_Band1_Type + (byte)(chindex * 5));
            var Groupchannel = AudioChannels.MicLowMidHighBoost;
            byte channel = (byte)AudioChannels.LowMidHighBoost;
            GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].PEQ_T = MicEQParam.GFQT[chindex].PEQ_T;
            if (MicEQParam.GFQT[chindex].PEQ_T == 3 || MicEQParam.GFQT[chindex].PEQ_T == 2)
            {
                MicEQParam.GFQT[chindex].QValue = GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].SValue;
            }
            else
            {
                MicEQParam.GFQT[chindex].QValue = GlobalParameter.Instance.AllEQParam[Groupchannel].GFQT[chindex].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] data = { (ushort)MicEQParam.GFQT[chindex].PEQ_T };
                CommunicationFactory.communication.SendCommand(channel, type, data, ReadWriteEnums.WriteCtl);
            }
        }
        private void MicBoostMaxAttenuationChanged(object obj)
        {

            if (!IsChanged)
            {
                return;
            }

            // Each limit is snapped to 0.2, stored and encoded as 120 + value / 0.2, so -6 sends
            // 90 and -24 sends 0. The matching mic band's gain is then clamped in MicEQParam only,
            // without being stored or sent.
            var name = obj.ToString();
            byte type = 0;
            ushort gain = 0;
            switch (name)
            {
                case "Low":
                    BassMidHighBoostParameters.MicLowBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicLowBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation = BassMidHighBoostParameters.MicLowBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MicLowBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicLowBoostMaxAttenuation / 0.2));

                    SetMicGainLimit(0);
                    break;
                case "Mid":
                    BassMidHighBoostParameters.MicMidBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicMidBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation = BassMidHighBoostParameters.MicMidBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MicMidBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicMidBoostMaxAttenuation / 0.2));

                    SetMicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MicHighBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MicHighBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation = BassMidHighBoostParameters.MicHighBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MicHighBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicHighBoostMaxAttenuation / 0.2));
                    SetMicGainLimit(2);
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.LowMidHighBoost;
                ushort[] sendData = { gain };
                CommunicationFactory.communication.SendCommand(id, type, sendData, ReadWriteEnums.WriteCtl);
            }

        }

        private void MicBoostMaxGainChanged(object obj)
        {

            if (!IsChanged)
            {
                return;
            }

            // Same steps for the upper limits: a max gain of 6 sends 150.
            var name = obj.ToString();
            byte type = 0;
            ushort gain = 0;
            switch (name)
            {
                case "Low":
                    BassMidHighBoostParameters.MicLowBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicLowBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain = BassMidHighBoostParameters.MicLowBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MicLowBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicLowBoostMaxGain / 0.2));

                    SetMicGainLimit(0);
                    break;
                case "Mid":
                    BassMidHighBoostParameters.MicMidBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicMidBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain = BassMidHighBoostParameters.MicMidBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MicMidBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicMidBoostMaxGain / 0.2));

                    SetMicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MicHighBoostMaxGain = Math.Round(BassMidHighBoostParameters.MicHighBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain = BassMidHighBoostParameters.MicHighBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MicHighBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MicHighBoostMaxGain / 0.2));
                    SetMicGainLimit(2);
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.LowMidHighBoost;
                ushort[] sendData = { gain };
                CommunicationFactory.communication.SendCommand(id, type, sendData, ReadWriteEnums.WriteCtl);
            }

        }
        private void MusicBoostMaxAttenuationChanged(object obj)
        {

            if (!IsChanged)
            {
                return;
            }

            // Music counterpart of MicBoostMaxAttenuationChanged; the clamp applies to
            // MusicEQParam bands.
            var name = obj.ToString();
            byte type = 0;
            ushort gain = 0;
            switch (name)
            {
                case "Low":
                    BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = BassMidHighBoostParameters.MusicLowBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MusicLowBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxAttenuation / 0.2));

                    SetMusicGainLimit(0);
                    break;
                case "Mid":
                    BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = BassMidHighBoostParameters.MusicMidBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MusicMidBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxAttenuation / 0.2));

                    SetMusicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxAttenuation / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = BassMidHighBoostParameters.MusicHighBoostMaxAttenuation;
                    type = (byte)LowMidHighBoostParameterId.MusicHighBoostMaxAttenuation;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxAttenuation / 0.2));
                    SetMusicGainLimit(2);
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.LowMidHighBoost;
                ushort[] sendData = { gain };
                CommunicationFactory.communication.SendCommand(id, type, sendData, ReadWriteEnums.WriteCtl);
            }

        }

        private void MusicBoostMaxGainChanged(object obj)
        {

            if (!IsChanged)
            {
                return;
            }

            // Music counterpart of MicBoostMaxGainChanged.
            var name = obj.ToString();
            byte type = 0;
            ushort gain = 0;
            switch (name)
            {
                case "Low":
                    BassMidHighBoostParameters.MusicLowBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain = BassMidHighBoostParameters.MusicLowBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MusicLowBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicLowBoostMaxGain / 0.2));

                    SetMusicGainLimit(0);
                    break;
                case "Mid":
                    BassMidHighBoostParameters.MusicMidBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain = BassMidHighBoostParameters.MusicMidBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MusicMidBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicMidBoostMaxGain / 0.2));

                    SetMusicGainLimit(1);
                    break;
                case "High":
                    BassMidHighBoostParameters.MusicHighBoostMaxGain = Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxGain / 0.2) * 0.2;
                    GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain = BassMidHighBoostParameters.MusicHighBoostMaxGain;
                    type = (byte)LowMidHighBoostParameterId.MusicHighBoostMaxGain;
                    gain = (ushort)(120 + Math.Round(BassMidHighBoostParameters.MusicHighBoostMaxGain / 0.2));
                    SetMusicGainLimit(2);
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.LowMidHighBoost;
                ushort[] sendData = { gain };
                CommunicationFactory.communication.SendCommand(id, type, sendData, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Lowers the startup and live volumes to a new maximum where they exceed it, stores only
        /// the maximum in GlobalParameter and sends it. A maximum of 50 with startup 70 and live 60
        /// leaves both at 50 locally.
        /// </summary>
        private void MaxVolumeChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            IsChanged = true;
            var name = obj.ToString();
            byte commandIdType= 0;
            ushort Volume= 0;
            switch (name)
            {
                case "Music":

                    if (SysVolumeParameters.MusicStartupVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicMaxVolume;
                    }
                    if (SysVolumeParameters.MusicVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicVolume = SysVolumeParameters.MusicMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume = SysVolumeParameters.MusicMaxVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MaxMusicVolume;
                    Volume = SysVolumeParameters.MusicMaxVolume;
                    break;
                case "Mic":
                    if (SysVolumeParameters.MicrophoneStartupVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    if (SysVolumeParameters.MicrophoneVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }
                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MaxMicrophoneVolume;
                    Volume = SysVolumeParameters.MicrophoneMaxVolume;

                    break;
                case "Effect":
                    if (SysVolumeParameters.SoundEffectStartupVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }
                    if (SysVolumeParameters.SoundEffectVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MaxEffectsVolume;
                    Volume = SysVolumeParameters.SoundEffectMaxVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.VolumeSettings;
                ushort[] sendData = { Volume };
                CommunicationFactory.communication.SendCommand(id, commandIdType, sendData, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Startup volume sub-ids are 7 for music, 6 for mic and 8 for effect. A value at or above
        /// the maximum is clamped to it, then stored and sent.
        /// </summary>
        private void StartupVolumeChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            IsChanged = false;
            var name = obj.ToString();
            byte commandIdType= 0;
            ushort Volume= 0;
            switch (name)
            {
                case "Music":
                    // Startup 90 with a maximum of 75 is set, stored and sent as 75.
                    if (SysVolumeParameters.MusicStartupVolume >= SysVolumeParameters.MusicMaxVolume)
                    {
                        SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume = SysVolumeParameters.MusicStartupVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MusicStartupVolume;
                    Volume = SysVolumeParameters.MusicStartupVolume;
                    break;

                case "Mic":
                    if (SysVolumeParameters.MicrophoneStartupVolume >= SysVolumeParameters.MicrophoneMaxVolume)
                    {
                        SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume = SysVolumeParameters.MicrophoneStartupVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.MicrophoneStartupVolume;
                    Volume = SysVolumeParameters.MicrophoneStartupVolume;
                    break;
                case "Effect":

                    if (SysVolumeParameters.SoundEffectStartupVolume >= SysVolumeParameters.SoundEffectMaxVolume)
                    {
                        SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectMaxVolume;
                    }

                    GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume = SysVolumeParameters.SoundEffectStartupVolume;
                    commandIdType= (byte)VolumeSettingsParameterId.EffectsStartupVolume;
                    Volume = SysVolumeParameters.SoundEffectStartupVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)AudioChannels.VolumeSettings;
                ushort[] sendData = { Volume };
                CommunicationFactory.communication.SendCommand(id, commandIdType, sendData, ReadWriteEnums.WriteCtl);
            }

            IsChanged = true;
        }

        private void ModeVolumeIndependentChanged()
        {
            // No IsChanged check. When independence is 0, the local startup volumes are set to the
            // shared live volumes; the shared startup values are not changed here.
            if (SysVolumeParameters.ModeVolumeIndependent == 0)
            {
                SysVolumeParameters.MicrophoneStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume;
                SysVolumeParameters.MusicStartupVolume = GlobalParameter.Instance.SysVolumeParameters.MusicVolume;
                SysVolumeParameters.SoundEffectStartupVolume = GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume;
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
            }
            else
            {
                ModeVolumeIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
            }
            // The flag is sent before it is stored in GlobalParameter.
            if (CommunicationFactory.communication.IsOnline)
            {
                byte id = (byte)VolumeSettingsParameterId.IndependentModeVolume;
                ushort[] sendData = { SysVolumeParameters.ModeVolumeIndependent };
                CommunicationFactory.communication.SendCommand(AudioChannels.VolumeSettings, id, sendData, ReadWriteEnums.WriteCtl);
            }
            GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent = SysVolumeParameters.ModeVolumeIndependent;

        }

        private void UpdataMusicData()
        {
            // Copies bands 0 to 14 of the left music EQ onto the right in GlobalParameter; nothing
            // is sent.
            for (int i = 0; i < 15; i++)
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicRight].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].QValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicRight].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicRight].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicRight].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MusicRight].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].Freq;

            }

        }

        private void UpdataMainOutputData()
        {
            // Copies 10 EQ bands, the high and low filters, ByBass and the OutPutModel properties
            // from left to right, for both the karaoke and the dance main outputs.
            for (int i = 0; i < 10; i++)
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].GFQT[i].QValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].GFQT[i].Freq;

                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].GFQT[i].QValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].GFQT[i].Freq;
            }
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].H_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].HType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].L_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].LType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightKaraoke].ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftKaraoke].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute<OutPutModel>(GlobalParameter.Instance.OutPutParameters[AudioChannels.MainOutputLeftKaraoke], GlobalParameter.Instance.OutPutParameters[AudioChannels.MainOutputRightKaraoke]);

            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].H_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].HType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].L_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].LType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputRightDance].ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MainOutputLeftDance].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute<OutPutModel>(GlobalParameter.Instance.OutPutParameters[AudioChannels.MainOutputLeftDance], GlobalParameter.Instance.OutPutParameters[AudioChannels.MainOutputRightDance]);

        }

        private void UpdataSurroundOutputData()
        {
            // Same copy for the karaoke and dance surround outputs.
            for (int i = 0; i < 10; i++)
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].GFQT[i].QValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].GFQT[i].Freq;

                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].GFQT[i].QValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].GFQT[i].SValue;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].GFQT[i].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].GFQT[i].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].GFQT[i].Freq;
            }

            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].H_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].HType = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].HType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].L_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].LType = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].LType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightKaraoke].ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftKaraoke].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute<OutPutModel>(GlobalParameter.Instance.OutPutParameters[AudioChannels.SurroundLeftKaraoke], GlobalParameter.Instance.OutPutParameters[AudioChannels.SurroundRightKaraoke]);

            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].H_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].HType = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].HType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].L_VAL;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].LType = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].LType;
            GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundRightDance].ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.SurroundLeftDance].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute<OutPutModel>(GlobalParameter.Instance.OutPutParameters[AudioChannels.SurroundLeftDance], GlobalParameter.Instance.OutPutParameters[AudioChannels.SurroundRightDance]);

        }
        private void SwitchChanged(object obj)
        {
            // Cast to string, so a non-string parameter throws InvalidCastException.
            if ((string)obj == "LRIndependent")
            {
                // Turning independence off zeroes the three stereo sync fields and copies left
                // settings onto right in GlobalParameter; those copies are not sent from here.
                if (!LRIndependent)
                {
                    // 左声道同步到右声道
                    GlobalParameter.Instance.MusicParameters.MusicStereoSync = 0;
                    GlobalParameter.Instance.MusicParameters.MainOutputStereoSync = 0;
                    GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync = 0;


                    LRIndependentStr = NLogConfig.Lang == 0 ? "关" : "OFF";
                    UpdataMusicData();
                    UpdataMainOutputData();
                    UpdataSurroundOutputData();
                }
                else
                {
                    LRIndependentStr = NLogConfig.Lang == 0 ? "开" : "ON";
                }

                GlobalParameter.Instance.LRIndependent = LRIndependent;

                if (CommunicationFactory.communication.IsOnline)
                {
                    byte id = (byte)SystemEnums.IsShowSync;
                    // The device flag is the inverse: 1 when not independent, 0 when independent.
                    ushort[] sendData = { (ushort)(LRIndependent ? 0 : 1) };
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, id, sendData, ReadWriteEnums.WriteCtl);
                }
            }
        }
    }
}
