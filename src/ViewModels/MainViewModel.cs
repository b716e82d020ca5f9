/*
 * Drives one output-channel page of an audio processor: a ten-band equaliser, low-pass and
 * high-pass filters, bypass, per-source volumes and phases, mute, delay, limiter, sing/dance mode,
 * auto/manual choice and a spectrum display. Prism commands bound to the view call the handlers
 * below. Each handler copies the edited value from the page's working models (EQParam,
 * OutPutParameters and the mute/delay properties) into the per-channel entries of
 * GlobalParameter.Instance and, when the link is online, sends one write command to the device.
 * GetListIndex decides which channel entries an edit touches, using CurrentChannal, OutPutMode and
 * OutPutStereoSync. UpdateControlRegion must run first: it sets CurrentChannal and calls
 * UpdateData, which loads the working models from the global entries and switches IsChanged on, so
 * every guarded handler returns at once until then.
 */
using BespokeFusion;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// View model for the output pages named OUTPUT1 to OUTPUT6; which output it edits is fixed by
    /// the last menu model passed to UpdateControlRegion.
    /// </summary>
    public class MainViewModel : BindableBase
    {
        /// <summary>
        /// Working EQ shown by the view. UpdateData reloads its bands from the selected channel's
        /// entry in AllEQParam, and each EQ handler writes the edited value back there.
        /// </summary>
        private EQModel eQParam;

        /// <summary>
        /// Band item selected through PEQ_N; only SelectedToItem assigns it.
        /// </summary>
        private GFQModel selectedItem;
        /// <summary>
        /// Guard for the handlers. It is false while UpdateData, ResetChanged, GainValueChanged,
        /// QValueChanged, DelayChanged and VolChanged write to bound properties, so any guarded
        /// handler reached during those writes returns early. It starts false, so guarded commands
        /// do nothing until the first UpdateData.
        /// </summary>
        public bool IsChanged { get; set; }
        public GFQModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }
        /// <summary>
        /// Prism event aggregator used to publish chart refreshes and spectrum visibility, and
        /// handed to the menu-change helper in the constructor.
        /// </summary>
        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// Capture service behind the spectrum display; only the two spectrum handlers and
        /// UpdateControlRegion use it.
        /// </summary>
        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Default band frequencies of the ten EQ bands. They are used when the working EQ is
        /// created and when ResetChanged restores each band's Freq, so entry i belongs to band i.
        /// </summary>
        public int[] frequencies = new int[] { 20, 36, 65, 116, 206, 367, 655, 1170, 2080, 3700 };
        /// <summary>
        /// Auto/manual choice mirrored from MusicParameters.AutoOrManual; it starts at 1, which
        /// keeps IsEnabled true.
        /// </summary>
        private int autoOrManual=1;
        public int AutoOrManual
        {
            get { return autoOrManual; }
            set { autoOrManual = value; RaisePropertyChanged("AutoOrManual"); }
        }
        /// <summary>
        /// Working output settings of the shown channel. OutPutMode (0 for karaoke, any other value
        /// for dance) and OutPutStereoSync are the inputs GetListIndex uses to pick channel
        /// entries.
        /// </summary>
        private OutPutModel _OutPutParameters;
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged("EQParam"); }
        }
        public OutPutModel OutPutParameters
        {
            get { return _OutPutParameters; }
            set
            {
                _OutPutParameters = value;
                RaisePropertyChanged("OutPutParameters");
            }
        }
        private bool isVisibility = true; // 初始值为true

        /// <summary>
        /// Set by UpdateData: true when the page's channel is a main or surround pair, so the
        /// separate L/R mute and delay controls apply; false for single outputs, which use Mute and
        /// Delay.
        /// </summary>
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }
        private bool isHideSync = true;
        /// <summary>
        /// For pairs UpdateData copies GlobalParameter.Instance.LRIndependent here; for single
        /// outputs it is forced false.
        /// </summary>
        public bool IsHideSync
        {
            get { return isHideSync; }
            set { isHideSync = value; RaisePropertyChanged("IsHideSync"); }
        }

        /// <summary>
        /// Meter values in the scale that UpdateLevels produces; -85 is its floor for a zero or
        /// weak reading.
        /// </summary>
        private int leftLevel = -85;
        private int rightLevel = -85;
        public int LeftLevel
        {
            get { return leftLevel; }
            set
            {
                leftLevel = value;
                RaisePropertyChanged("LeftLevel");
            }
        }
        public int RightLevel
        {
            get { return rightLevel; }
            set
            {
                rightLevel = value;
                RaisePropertyChanged("RightLevel");
            }
        }

        /// <summary>
        /// Last menu model received by UpdateControlRegion. Its ModedulName picks both
        /// CurrentChannal and the bytes the level meters read.
        /// </summary>
        public MenuModel MenuModel { get; private set; }
        /// <summary>
        /// Output number 1 to 6 parsed from the module name. GetListIndex indexes its table with
        /// CurrentChannal - 1, so any other value makes that lookup throw.
        /// </summary>
        public int CurrentChannal { get; set; }
        /// <summary>
        /// Band being edited: 0-based band numbers come from the EQ handlers, 100 marks the
        /// low-pass controls, 200 marks the high-pass controls, and -1 is the start value meaning
        /// none.
        /// </summary>
        private int pEQ_N = -1;
        public int PEQ_N
        {
            get { return pEQ_N; }
            // The setter selects the band item (only for values 0 to 99), then passes the new
            // value to GQFTColor to recolour the EQ, then notifies the view.
            set { pEQ_N = value; SelectedToItem(); GQFTColor.SetPEQColor(EQParam, value); RaisePropertyChanged("PEQ_N"); }
        }
        /// <summary>
        /// Delay input settings, chosen once in the constructor from NLogConfig.DelayUnit; they
        /// stay 0 for an unrecognised unit.
        /// </summary>
        public int NumberDecimalDigits { get; set; }
        public double SmallChange { get; set; }
        public double Maximum { get; set; }
        // CaptureSpectrum 属性
        private bool isCapture;
        /// <summary>
        /// Capture state saved in Settings.Default.CaptureSpectrum by the spectrum handlers and
        /// restored by UpdateControlRegion. It is forced false whenever the spectrum is off.
        /// </summary>
        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged("IsCapture"); }
        }
        /// <summary>
        /// The L and R values serve the paired outputs 1 and 2; the plain Mute and Delay serve
        /// outputs 3 to 6. UpdateData fills whichever set applies.
        /// </summary>
        private ushort lMute;
        private ushort rMute;
        private ushort mute;
        private ushort lDelay;
        private ushort rDelay;
        private ushort delay;
        // 实现 LMute 的属性
        public ushort LMute
        {
            get { return lMute; }
            set { lMute = value; RaisePropertyChanged("LMute"); }
        }

        // 实现 RMute 的属性
        public ushort RMute
        {
            get { return rMute; }
            set { rMute = value; RaisePropertyChanged("RMute"); }
        }

        // 实现 Mute 的属性
        public ushort Mute
        {
            get { return mute; }
            set { mute = value; RaisePropertyChanged("Mute"); }
        }
        public ushort LDelay
        {
            get { return lDelay; }
            set { lDelay = value; RaisePropertyChanged("LDelay"); }
        }

        public ushort RDelay
        {
            get { return rDelay; }
            set { rDelay = value; RaisePropertyChanged("RDelay"); }
        }

        public ushort Delay
        {
            get { return delay; }
            set { delay = value; RaisePropertyChanged("Delay"); }
        }
        /// <summary>
        /// Follows AutoOrManual: false when it is 0, true otherwise.
        /// </summary>
        private bool isEnabled=true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }
        /// <summary>
        /// Starts from the saved setting and is read again from settings on every
        /// UpdateControlRegion.
        /// </summary>
        private bool spectrumOnOff = Settings.Default.SpectrumOnOff;
        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged("SpectrumOnOff"); }
        }

        /// <summary>
        /// Builds the ten-band working EQ named "MainView", creates every command and subscribes to
        /// level packets and menu changes. No channel is selected until the menu callback runs, so
        /// guarded commands stay inert before then.
        /// </summary>
        public MainViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            OutPutParameters = new OutPutModel();
            // Ten bands built from frequencies. UpdateData later overwrites them with the selected
            // channel's stored values.
            EQParam = GlobalParameter.Instance.CreateEQParam(10, frequencies, 0, 0);
            // This name tags the EQ's chart refreshes and becomes the capture service's module
            // name when the spectrum is on.
            EQParam.Name = "MainView";
            // Any change to a band item publishes a chart refresh tagged with this EQ's name.
            EQParam.GFQT.ItemChanged += (e, s) => { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name); };
            VolChangedCommand = new DelegateCommand<object>(VolChanged);
            PhaseChangedCommand= new DelegateCommand<object>(PhaseChanged);
            MuteChangedCommand = new DelegateCommand<object>(MuteChanged);
            DelayChangedCommand = new DelegateCommand<object>(DelayChanged);
            OutPutStereoSyncChangedCommand = new DelegateCommand(OutPutStereoSyncChanged);
            OutPutModeChangedCommand = new DelegateCommand(OutPutModeChanged);
            AutoOrManualChangedCommand = new DelegateCommand(AutoOrManualChanged);
            StartTimeChangedCommand = new DelegateCommand(StartTimeChanged);
            StartupLevelChangedCommand = new DelegateCommand(StartupLevelChanged);
            RealseTimeChangedCommand = new DelegateCommand(RealseTimeChanged);
            DynamicRatioChangedCommand = new DelegateCommand(DynamicRatioChanged);
            LimitPowerChangedCommand = new DelegateCommand(LimitPowerChanged);

            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // Level packets from the data handler feed the left and right meters through
            // DataHandler_UpdataLevelEvent.
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;

            // Passes UpdateControlRegion to the shared helper under the region name "MainView".
            // That callback is the only code in this class that sets MenuModel and CurrentChannal.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "MainView");
            // The metre settings are the millisecond ones times 0.34 (50 ms gives 17 m). The feet
            // settings are the metre ones times 3.28 (0.34 gives 1.1152, and 17 gives 55.76).
            switch (NLogConfig.DelayUnit)
            {
                case "ms":
                    NumberDecimalDigits = 1;
                    SmallChange = 0.1;
                    Maximum = 50;
                    break;
                case "m":
                    NumberDecimalDigits = 3;
                    SmallChange = 0.34;
                    Maximum = 17;
                    break;
                case "ft":
                    NumberDecimalDigits = 4;
                    SmallChange = 1.1152;
                    Maximum = 55.76;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Maps PEQ_N to its band item. It skips the -1 start value and the 100/200 filter markers,
        /// and does nothing while EQParam is null.
        /// </summary>
        private void SelectedToItem()
        {
            if (EQParam != null && PEQ_N >= 0 && PEQ_N < 100)
            {
                SelectedItem = EQParam.GFQT[pEQ_N];
            }
        }


        /// <summary>
        /// Routes each level packet to the meters of the shown output. OUTPUT1 reads bytes 5 and 4,
        /// OUTPUT2 reads bytes 9 and 8, and OUTPUT3 to OUTPUT6 read one byte each (6, 7, 11, 12).
        /// Before any menu model arrives, or for another module name, the packet is ignored.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object sender, UpdateLevelEventArgs e)
        {
            if (MenuModel != null)
            {
                switch (MenuModel!.ModedulName)
                {
                    case "OUTPUT1":
                        // The first index feeds RightLevel and the second feeds LeftLevel, so byte
                        // 5 drives the right meter here.
                        UpdateLevels(e.Level, new int[] { 5, 4 });
                        break;
                    case "OUTPUT2":
                        UpdateLevels(e.Level, new int[] { 9, 8 });
                        break;
                    case "OUTPUT3":
                        UpdateLevels(e.Level, new int[] { 6 });
                        break;
                    case "OUTPUT4":
                        UpdateLevels(e.Level, new int[] { 7 });
                        break;
                    case "OUTPUT5":
                        UpdateLevels(e.Level, new int[] { 11 });
                        break;
                    case "OUTPUT6":
                        UpdateLevels(e.Level, new int[] { 12 });
                        break;
                }
            }
        }

        /// <summary>
        /// Converts each selected byte into a meter value and assigns it by position: position 0
        /// goes to RightLevel and position 1 to LeftLevel. Outputs with a single index only ever
        /// move RightLevel, and LeftLevel keeps its last value.
        /// </summary>
        private void UpdateLevels(byte[] levels, int[] indices)
        {
            for (int i = 0; i < indices.Length; i++)
            {
                int index = indices[i];
                int meterLevel = -85;
                // A zero byte gives the floor of -85. Otherwise the byte is halved with integer
                // division and added to -85. Results below -60 fall back to -85, and the rest are
                // raised to at least -28. Examples: 40 gives -65 and so -85; 50 gives -60 and so
                // -28; 150 gives -10.
                if (levels[index] != 0)
                {
                    var rawLevel = -85 + levels[index] / 2;
                    meterLevel = rawLevel >= -60 ? Math.Max(rawLevel, -28) : -85;
                }

                if (i == 0)
                {
                    RightLevel = meterLevel;
                }
                else
                {
                    LeftLevel = meterLevel;
                }
            }
        }

        /// <summary>
        /// Switches between the karaoke and dance channel sets. UpdateData first reloads the page
        /// from the set the current OutPutMode selects. The mode is then sent on the MusicLeft
        /// channel and stored in MusicParameters, so UpdateControlRegion restores it on every later
        /// page load.
        /// </summary>
        private void OutPutModeChanged()
        {
            UpdateData();
            // Offline, the device write is skipped but the global state below is still updated.
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(
                    (byte)AudioChannels.MusicLeft,
                    MusicLeftParameterId.SingDanceSelection,
                    new ushort[] { (ushort)OutPutParameters.OutPutMode },
                    ReadWriteEnums.WriteCtl
                );
            }
            GlobalParameter.Instance.MusicParameters.SingingOrDancingMode = OutPutParameters.OutPutMode;
        }
        /// <summary>
        /// Reloads the page, enables or disables the IsEnabled-bound controls, stores the choice in
        /// MusicParameters and, when online, sends it on the MusicLeft channel.
        /// </summary>
        private void AutoOrManualChanged()
        {
            UpdateData();
            IsEnabled = AutoOrManual != 0;
            GlobalParameter.Instance.MusicParameters.AutoOrManual = AutoOrManual;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(
                    (byte)AudioChannels.MusicLeft,
                    MusicLeftParameterId.AutoManualSelection,
                    new ushort[] { (ushort)AutoOrManual },
                    ReadWriteEnums.WriteCtl
                );
            }
        }
        /// <summary>
        /// Pauses or resumes the running spectrum capture. With the spectrum off, it clears
        /// IsCapture and shows an error, in Chinese when NLogConfig.Lang is 0 and in English
        /// otherwise. Any exception is caught and shown as a capture error instead of propagating.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string errorMessage = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string errorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(errorMessage, errorCaption, false);
                    return;
                }

                // If the service has not been started, the request is ignored and the saved
                // capture flag is left as it was.
                if (soundCaptureSerive.IsStart)
                {
                    // IsCapture true pauses the service and false restarts it; the flag is then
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
                string errorMessage = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string errorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(errorMessage, errorCaption, false);
            }
        }
        /// <summary>
        /// Applies SpectrumOnOff. Turning on sets the service's module name to this EQ's name, then
        /// starts it. Turning off clears and saves the capture flag, then stops the service. The
        /// on/off state is then saved and published through ShowSpectrumEvent.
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
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Settings.Default.CaptureSpectrum = IsCapture;
                }
                Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // On any exception both the property and the saved setting are cleared, so the
                // next UpdateControlRegion also reads off. No ShowSpectrumEvent is published on
                // this path.
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string errorMessage = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string errorCaption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(errorMessage, errorCaption, false);
            }
        }

        /// <summary>
        /// The command parameter is the 1-based band number, so "1" edits GFQT[0]. The band's gain
        /// is snapped to a 0.2 step and copied to every channel GetListIndex returns. It is then
        /// sent once, addressed to the first of those channels, as a level of (gain + 24) / 0.2.
        /// Example: a gain of 3.33 snaps to 3.4 and is sent as 137.
        /// </summary>
        private void GainValueChanged(object num)
        {
            // A null parameter or a cleared IsChanged returns at once, before any state or device
            // change.
            if (num == null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Math.Round on a double rounds exact halves to even, so a value midway between two
            // 0.2 steps lands on the even multiple.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round((EQParam.GFQT[PEQ_N].Gain / 0.2)) * 0.2);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // A gain of -24 maps to 0 and each 0.2 adds 1, so gain 0 is sent as 120 and gain
                // 24 as 240.
                ushort level = (ushort)(Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));

                // Band registers are five IDs apart: 0-based band n uses Audio1Eq1Level + 5n. Only
                // item[0] is addressed; a linked second channel changes only locally.
                CommunicationFactory.communication.SendCommand((byte)item[0],
                                                                (byte)((byte)ResourcesID.Audio1Eq1Level + (byte)(PEQ_N * 5)), new ushort[] { level }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Snaps the displayed Q to a 0.1 step. For band types 0 and 1 the value is stored as
        /// QValue on every linked channel and written to ID 24 + 5n. For other types it is capped
        /// at 2, stored as SValue and written to ID 25 + 5n. The device value is the rounded value
        /// times 10; for example, 1.44 snaps to 1.4 and is sent as 14.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round((EQParam.GFQT[PEQ_N].QValue / 0.1)) * 0.1);
            byte typeId;
            var item = GetListIndex();
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                foreach (var audio in item)
                {
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                typeId = (byte)(24 + PEQ_N * 5);
            }
            else
            {
                // Values of 2 or more become 2 before storing, so this handler never stores an
                // SValue above 2.
                if (EQParam.GFQT[PEQ_N].QValue >= 2f)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2f;
                }
                foreach (var audio in item)
                {
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                typeId = (byte)(25 + PEQ_N * 5);
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // The value is rounded to one decimal, multiplied by 10 and rounded again, so 2 is
                // sent as 20.
                ushort q = (ushort)(Math.Round((double)((float)((Math.Round(EQParam.GFQT[PEQ_N].QValue, 1))) * 10)));
                CommunicationFactory.communication.SendCommand((byte)item[0], typeId, new ushort[] { q }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Copies the band frequency to every linked channel and, when online, sends it cast to
        /// ushort at Audio1Eq1Freq + 5n. Unlike the gain and Q handlers it neither snaps the value
        /// nor clears IsChanged.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0],
                                                            (byte)((byte)ResourcesID.Audio1Eq1Freq + (byte)(PEQ_N * 5)),
                                                            new ushort[] { (ushort)EQParam.GFQT[PEQ_N].Freq }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Copies the new band type to every linked channel. It then reloads the displayed Q from
        /// the first channel's stored SValue for types 2 and 3, or its QValue otherwise, because
        /// one Q control shows whichever field the type uses. The type is then sent at
        /// Audio1Eq1Type + 5n.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[item[0]].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[item[0]].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0],
                                                                (byte)((byte)ResourcesID.Audio1Eq1Type + (byte)(PEQ_N * 5)),
                                                                new ushort[] { (ushort)EQParam.GFQT[PEQ_N].PEQ_T }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Sets PEQ_N to the high-pass marker 200, which leaves SelectedItem alone but passes 200
        /// to the band colouring. It then publishes a chart refresh, copies the frequency to all
        /// linked channels and sends it once to the first.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].H_VAL = EQParam.H_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0], (byte)ResourcesID.Audio1HighPassFreq,
                                                            new ushort[] { (ushort)EQParam.H_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Same order of steps as H_VALChanged, for the high-pass type.
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].HType = EQParam.HType;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0], (byte)ResourcesID.Audio1EqHighpassType,
                                                             new ushort[] { (ushort)EQParam.HType }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Low-pass counterpart of H_VALChanged, using marker 100 in PEQ_N.
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].L_VAL = EQParam.L_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0], (byte)ResourcesID.Audio1LowPassFreq,
                                                             new ushort[] { (ushort)EQParam.L_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Low-pass type counterpart of HTypeChanged, also using marker 100.
        /// </summary>
        private void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].LType = EQParam.LType;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0],
                                                                (byte)ResourcesID.Audio1EqLowpassType,
                                                                new ushort[] { (ushort)EQParam.LType }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Publishes a chart refresh, copies the bypass flag to all linked channels and sends it as
        /// 1 when on and 0 when off. PEQ_N is left unchanged.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            var item = GetListIndex();
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].ByBass = EQParam.ByBass;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0],
                                                             (byte)ResourcesID.Audio1ByPass,
                                                             new ushort[] { (ushort)(EQParam.ByBass ? 1 : 0) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Resets every band of the working EQ and of each linked channel to Q 1, S 1, gain 0, type
        /// 1 and its default frequency, then sends one reset command. Unlike the other EQ handlers
        /// it runs whether or not IsChanged is set, and it keeps IsChanged off while it works.
        /// EQParam.AmountOfDot must not exceed the ten entries of frequencies.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            var item = GetListIndex();
            // The current bypass flag is copied to the linked channels; the reset itself does not
            // change bypass.
            foreach (var audio in item)
            {
                GlobalParameter.Instance.AllEQParam[audio].ByBass = EQParam.ByBass;
            }
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1;
                EQParam.GFQT[i].SValue = 1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                // Band i goes back to entry i of frequencies; for example, band 0 returns to 20
                // and band 9 to 3700.
                EQParam.GFQT[i].Freq = frequencies[i];
                foreach (var audio in item)
                {
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[i].QValue = 1;
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[i].SValue = 1;
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[audio].GFQT[i].Freq = frequencies[i];
                }
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Chooses the reset ID per output. Outputs 1 and 2 use the Out2 variant when
                // OutPutStereoSync is 2 and the Out1 variant otherwise; outputs 3 to 6 have one ID
                // each. For any other CurrentChannal the ID stays 0.
                byte resourceId = 0;
                switch (CurrentChannal)
                {
                    case 1:
                        resourceId = OutPutParameters.OutPutStereoSync == 2 ? (byte)ResourcesID.AllEqResetOut2CtrL : (byte)ResourcesID.AllEqResetOut1CtrL;
                        break;
                    case 2:
                        resourceId = OutPutParameters.OutPutStereoSync == 2 ? (byte)ResourcesID.AllEqResetOut2CtrR : (byte)ResourcesID.AllEqResetOut1CtrR;
                        break;
                    case 3:
                        resourceId = (byte)ResourcesID.AllEqResetOut3Ctr;
                        break;
                    case 4:
                        resourceId = (byte)ResourcesID.AllEqResetOut4Ctr;
                        break;
                    case 5:
                        resourceId = (byte)ResourcesID.AllEqResetOut5Ctr;
                        break;
                    case 6:
                        resourceId = (byte)ResourcesID.AllEqResetOut6Ctr;
                        break;
                }
                // A single write of value 1 on the EqualizerReset channel; no per-band writes are
                // sent.
                CommunicationFactory.communication.SendCommand(
                AudioChannels.EqualizerReset, resourceId, new ushort[] { 1 }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// The parameter names the edited property. "LDelay" and "RDelay" map output 1 or 2 with
        /// mode 0 or 1 to the matching karaoke or dance left or right channel, and "Delay" maps
        /// outputs 3 to 6. The value is stored on that single channel and sent as LimiterDelay,
        /// with IsChanged off while it runs.
        /// </summary>
        private void DelayChanged(object obj)
        {
            if (!IsChanged) return;
            IsChanged = false;
            // MusicLeft is used only when no case below picks a channel; an unknown property name
            // also leaves value at 0.
            AudioChannels channel = AudioChannels.MusicLeft;
            ushort value = 0;
            // obj must not be null, since ToString is called on it directly.
            switch (obj.ToString())
            {
                case "LDelay":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.MainOutputLeftKaraoke;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.MainOutputLeftDance;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SurroundLeftKaraoke;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SurroundLeftDance;
                    }
                    value = LDelay;
                    GlobalParameter.Instance.OutPutParameters[channel].Delay = LDelay;
                    break;

                case "RDelay":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.MainOutputRightKaraoke;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.MainOutputRightDance;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SurroundRightKaraoke;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SurroundRightDance;
                    }
                    value = RDelay;
                    GlobalParameter.Instance.OutPutParameters[channel].Delay = RDelay;
                    break;

                // The four checks test different CurrentChannal values, so at most one of them
                // assigns a channel.
                case "Delay":
                    if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.CenterKaraoke;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.CenterDance;
                    }

                    if (CurrentChannal == 4 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SubwooferKaraoke;
                    }
                    else if (CurrentChannal == 4 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SubwooferDance;
                    }

                    if (CurrentChannal == 5 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.Aux1Karaoke;
                    }
                    else if (CurrentChannal == 5 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.Aux1Dance;
                    }

                    if (CurrentChannal == 6 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.Aux2Karaoke;
                    }
                    else if (CurrentChannal == 6 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.Aux2Dance;
                    }
                    value = Delay;
                    GlobalParameter.Instance.OutPutParameters[channel].Delay = Delay;
                    break;

                default:
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(channel, (byte)ResourcesID.LimiterDelay, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Uses the same channel choice as DelayChanged, but stores Mute and sends LimiterMute.
        /// Unlike DelayChanged it does not clear IsChanged while it works.
        /// </summary>
        private void MuteChanged(object obj)
        {
            if (!IsChanged) return;

            string property = obj.ToString();
            ushort value = 0;
            AudioChannels channel = AudioChannels.MusicLeft;
            switch (property)
            {
                case "LMute":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.MainOutputLeftKaraoke;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.MainOutputLeftDance;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SurroundLeftKaraoke;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SurroundLeftDance;
                    }
                    value = LMute;
                    GlobalParameter.Instance.OutPutParameters[channel].Mute = LMute;
                    break;
                case "RMute":
                    if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.MainOutputRightKaraoke;
                    }
                    else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.MainOutputRightDance;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SurroundRightKaraoke;
                    }
                    else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SurroundRightDance;
                    }
                    value = RMute;
                    GlobalParameter.Instance.OutPutParameters[channel].Mute = RMute;
                    break;
                case "Mute":
                    if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.CenterKaraoke;
                    }
                    else if (CurrentChannal == 3 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.CenterDance;
                    }

                    if (CurrentChannal == 4 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.SubwooferKaraoke;
                    }
                    else if (CurrentChannal == 4 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.SubwooferDance;
                    }

                    if (CurrentChannal == 5 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.Aux1Karaoke;
                    }
                    else if (CurrentChannal == 5 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.Aux1Dance;
                    }

                    if (CurrentChannal == 6 && OutPutParameters.OutPutMode == 0)
                    {
                        channel = AudioChannels.Aux2Karaoke;
                    }
                    else if (CurrentChannal == 6 && OutPutParameters.OutPutMode == 1)
                    {
                        channel = AudioChannels.Aux2Dance;
                    }
                    value = Mute;
                    GlobalParameter.Instance.OutPutParameters[channel].Mute = Mute;
                    break;
                default:
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(channel, (byte)ResourcesID.LimiterMute, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Receives the menu model of the chosen output and loads the page for it. Spectrum,
        /// capture, mode and auto/manual state are restored from settings and MusicParameters.
        /// Stereo sync comes from the main or surround flag, for outputs 1 and 2 only. UpdateData
        /// runs last so GetListIndex sees all of these.
        /// </summary>
        private void UpdateControlRegion(MenuModel model)
        {
            MenuModel = model;
            // The text after the first six characters becomes CurrentChannal; for example,
            // "OUTPUT3" gives 3. A remainder that is not a number makes int.Parse throw.
            CurrentChannal = int.Parse(model.ModedulName.Substring(6));

            SpectrumOnOff = Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Settings.Default.CaptureSpectrum;
            // Cleared first, so IsLow ends true only for output 4 while SubCenterChannalSettings
            // is off.
            Settings.Default.IsLow = false;
            OutPutParameters.OutPutMode = GlobalParameter.Instance.MusicParameters.SingingOrDancingMode;
            IsEnabled = GlobalParameter.Instance.MusicParameters.AutoOrManual != 0;
            AutoOrManual = GlobalParameter.Instance.MusicParameters.AutoOrManual;
            // For outputs 3 to 6 OutPutStereoSync keeps its previous value. GetListIndex ignores
            // it for their two-entry rows.
            if (CurrentChannal == 1)
            {
                OutPutParameters.OutPutStereoSync = GlobalParameter.Instance.MusicParameters.MainOutputStereoSync;
            }
            else if (CurrentChannal == 2)
            {
                OutPutParameters.OutPutStereoSync = GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync;
            }
            else if (CurrentChannal == 4 && !GlobalParameter.Instance.SubCenterChannalSettings)
            {
                Settings.Default.IsLow = true;
            }
            UpdateData();
        }

        /// <summary>
        /// UpdateData runs first, so under the new sync value a linked pair has its first channel
        /// copied onto the second before anything is sent. The device flag is inverted: 1 when
        /// OutPutStereoSync is 0, the state in which GetListIndex returns both sides, and 0
        /// otherwise. Only outputs 1 and 2 send or store it.
        /// </summary>
        private void OutPutStereoSyncChanged()
        {
            UpdateData();
            if (CommunicationFactory.communication.IsOnline)
            {
                if (CurrentChannal == 1)
                {
                    CommunicationFactory.communication.SendCommand(
                        (byte)AudioChannels.MusicLeft,
                        MusicLeftParameterId.MainOutputLRSync,
                        new ushort[] { (ushort)(OutPutParameters.OutPutStereoSync == 0 ? 1 : 0) },
                        ReadWriteEnums.WriteCtl
                    );
                }
                else if (CurrentChannal == 2)
                {
                    CommunicationFactory.communication.SendCommand(
                        (byte)AudioChannels.MusicLeft,
                        MusicLeftParameterId.SurroundLRSync,
                        new ushort[] { (ushort)(OutPutParameters.OutPutStereoSync == 0 ? 1 : 0) },
                        ReadWriteEnums.WriteCtl
                    );
                }
            }
            if (CurrentChannal == 1)
            {
                GlobalParameter.Instance.MusicParameters.MainOutputStereoSync = OutPutParameters.OutPutStereoSync;
            }
            else if (CurrentChannal == 2)
            {
                GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync = OutPutParameters.OutPutStereoSync;
            }
        }

        /// <summary>
        /// Reloads the page from the global store while IsChanged is off, and sets it true at the
        /// end. When GetListIndex returns two channels, the second is first overwritten with the
        /// first's bands, filters, bypass and output settings, so both sides of a linked pair start
        /// equal. The working models then take the first channel's values.
        /// </summary>
        private void UpdateData()
        {
            // Everything below reads from item[0]; GetListIndex always adds at least one entry.
            var item = GetListIndex(); var audioValue = item[0];
            IsChanged = false;
            if (item.Count >= 2)
            {
                var audioValue2 = item[1];
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {
                    GlobalParameter.Instance.AllEQParam[audioValue2].GFQT[i].QValue =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].QValue;
                    GlobalParameter.Instance.AllEQParam[audioValue2].GFQT[i].SValue =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].SValue;
                    GlobalParameter.Instance.AllEQParam[audioValue2].GFQT[i].Gain =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].Gain;
                    GlobalParameter.Instance.AllEQParam[audioValue2].GFQT[i].PEQ_T =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].PEQ_T;
                    GlobalParameter.Instance.AllEQParam[audioValue2].GFQT[i].Freq =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].Freq;
                }
                GlobalParameter.Instance.AllEQParam[audioValue2].H_VAL =
                    GlobalParameter.Instance.AllEQParam[audioValue].H_VAL;
                GlobalParameter.Instance.AllEQParam[audioValue2].HType =
                    GlobalParameter.Instance.AllEQParam[audioValue].HType;
                GlobalParameter.Instance.AllEQParam[audioValue2].L_VAL =
                    GlobalParameter.Instance.AllEQParam[audioValue].L_VAL;
                GlobalParameter.Instance.AllEQParam[audioValue2].LType =
                    GlobalParameter.Instance.AllEQParam[audioValue].LType;
                GlobalParameter.Instance.AllEQParam[audioValue2].ByBass =
                    GlobalParameter.Instance.AllEQParam[audioValue].ByBass;
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute
                    (GlobalParameter.Instance.OutPutParameters[audioValue], GlobalParameter.Instance.OutPutParameters[audioValue2]);
            }
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                // Stops at the smaller of the two band counts, so working bands beyond the
                // channel's count keep their old values.
                if (i >= GlobalParameter.Instance.AllEQParam[audioValue].AmountOfDot)
                    break;
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].PEQ_T;
                // Types 2 and 3 show SValue in the Q control, and all other types show QValue,
                // matching QValueChanged and PEQ_TChanged.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue =
                        GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[audioValue].GFQT[i].Freq;
            }
            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[audioValue].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[audioValue].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[audioValue].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[audioValue].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[audioValue].ByBass;
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(
                GlobalParameter.Instance.OutPutParameters[audioValue], OutPutParameters);

            // Channels below CenterKaraoke are the main and surround pairs. Limiter values, LMute
            // and LDelay are read from the left channel of the current mode, even when the page
            // edits only the right side. RMute and RDelay are read from the entry whose enum value
            // is two higher, which this code treats as the right counterpart.
            if ((byte)audioValue < (byte)AudioChannels.CenterKaraoke)
            {
                IsVisibility = true;
                if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 0)
                {
                    audioValue = AudioChannels.MainOutputLeftKaraoke;
                }
                else if (CurrentChannal == 1 && OutPutParameters.OutPutMode == 1)
                {
                    audioValue = AudioChannels.MainOutputLeftDance;
                }
                else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 0)
                {
                    audioValue = AudioChannels.SurroundLeftKaraoke;
                }
                else if (CurrentChannal == 2 && OutPutParameters.OutPutMode == 1)
                {
                    audioValue = AudioChannels.SurroundLeftDance;
                }
                // Reading limiter fields from the left entry matches the limiter handlers, which
                // also write to the left entry.
                OutPutParameters.LimiterStartTime = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartTime;
                OutPutParameters.LimiterRealseTime = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterRealseTime;
                OutPutParameters.LimiterCompressionRatio = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterCompressionRatio;
                OutPutParameters.LimiterStartupLevel = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartupLevel;
                OutPutParameters.LimitPower = GlobalParameter.Instance.OutPutParameters[audioValue].LimitPower;
                LMute = GlobalParameter.Instance.OutPutParameters[audioValue].Mute;
                RMute = GlobalParameter.Instance.OutPutParameters[(AudioChannels)((byte)audioValue + 2)].Mute;
                LDelay = GlobalParameter.Instance.OutPutParameters[audioValue].Delay;
                RDelay = GlobalParameter.Instance.OutPutParameters[(AudioChannels)((byte)audioValue + 2)].Delay;
                IsHideSync = GlobalParameter.Instance.LRIndependent;
            }
            else
            {
                // Single outputs show one mute and one delay, and hide both the L/R controls and
                // the sync controls.
                IsVisibility = false;
                IsHideSync = false;
                Mute = GlobalParameter.Instance.OutPutParameters[audioValue].Mute;
                Delay = GlobalParameter.Instance.OutPutParameters[audioValue].Delay;
                OutPutParameters.LimiterStartTime = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartTime;
                OutPutParameters.LimiterRealseTime = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterRealseTime;
                OutPutParameters.LimiterCompressionRatio = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterCompressionRatio;
                OutPutParameters.LimiterStartupLevel = GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartupLevel;
                OutPutParameters.LimitPower = GlobalParameter.Instance.OutPutParameters[audioValue].LimitPower;
            }
            IsChanged = true;
        }

        /// <summary>
        /// Returns the channels an edit on the current page applies to; item[0] is the one device
        /// commands address. Table row CurrentChannal - 1 lists karaoke-left, dance-left,
        /// karaoke-right and dance-right for outputs 1 and 2, and karaoke and dance for outputs 3
        /// to 6. Example: output 2, mode 1, sync 2 returns only SurroundRightDance.
        /// </summary>
        public List<AudioChannels> GetListIndex()
        {
            List<AudioChannels> channelList = new();
            int[][] channels = new int[][]
            {
                new int[] {(byte)AudioChannels.MainOutputLeftKaraoke,(byte)AudioChannels.MainOutputLeftDance,
                    (byte)AudioChannels.MainOutputRightKaraoke, (byte)AudioChannels.MainOutputRightDance},
                new int[] {(byte)AudioChannels.SurroundLeftKaraoke,(byte)AudioChannels.SurroundLeftDance,
                    (byte)AudioChannels.SurroundRightKaraoke, (byte)AudioChannels.SurroundRightDance},
                new int[] { (byte)AudioChannels.CenterKaraoke,(byte)AudioChannels.CenterDance},
                new int[] { (byte)AudioChannels.SubwooferKaraoke,(byte)AudioChannels.SubwooferDance},
                new int[] { (byte)AudioChannels.Aux1Karaoke,(byte)AudioChannels.Aux1Dance},
                new int[] { (byte)AudioChannels.Aux2Karaoke,(byte)AudioChannels.Aux2Dance}
            };
            // Any mode other than 0 counts as dance: column 1, or column 3 for the right side.
            int mode = OutPutParameters.OutPutMode == 0 ? 0 : 1;
            // Sync 1 selects the left column and any other nonzero value the right; rows with two
            // entries ignore sync.
            if (OutPutParameters.OutPutStereoSync == 0 || channels[CurrentChannal - 1].Length <= 2)
            {
                channelList.Add((AudioChannels)channels[CurrentChannal - 1][mode]);
            }
            else
            {
                int offset = OutPutParameters.OutPutStereoSync == 1 ? 0 : 2;
                channelList.Add((AudioChannels)channels[CurrentChannal - 1][mode + offset]);
            }
            // The right entry is added only when sync is 0, after the left one, so item[0] is the
            // left whenever two channels are returned.
            if (OutPutParameters.OutPutStereoSync == 0 && channels[CurrentChannal - 1].Length > 2)
                channelList.Add((AudioChannels)channels[CurrentChannal - 1][mode + 2]);
            return channelList;
        }

        /// <summary>
        /// The parameter names the source whose phase changed: Music, Mic (the DirectSound fields),
        /// EchoA, EchoB or Reverb. The value is stored on every linked channel and sent once to the
        /// first. An unknown name stores nothing and, when online, sends ID 0 with value 0. Unlike
        /// VolChanged, it does not clear IsChanged while it works.
        /// </summary>
        private void PhaseChanged(object obj)
        {
            if (!IsChanged) return;

            string property = obj.ToString();

            var item = GetListIndex();

            byte typeId = 0;
            ushort value = 0;
            switch (property)
            {
                case "Music":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].MusicPhase = OutPutParameters.MusicPhase;
                    }
                    typeId = (byte)ResourcesID.MusicPhase;
                    value = (ushort)OutPutParameters.MusicPhase;
                    break;
                case "Mic":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].DirectSoundPhase = OutPutParameters.DirectSoundPhase;
                    }
                    typeId = (byte)ResourcesID.DirectSoundPhase;
                    value = (ushort)OutPutParameters.DirectSoundPhase;
                    break;
                case "EchoA":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].EchoAPhase = OutPutParameters.EchoAPhase;
                    }
                    typeId = (byte)ResourcesID.EchoAPhase;
                    value = (ushort)OutPutParameters.EchoAPhase;
                    break;
                case "EchoB":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].EchoBPhase = OutPutParameters.EchoBPhase;
                    }
                    typeId = (byte)ResourcesID.EchoBPhase;
                    value = (ushort)OutPutParameters.EchoBPhase;
                    break;
                case "Reverb":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].ReverbPhase = OutPutParameters.ReverbPhase;
                    }
                    typeId = (byte)ResourcesID.ReverbPhase;
                    value = (ushort)OutPutParameters.ReverbPhase;
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                // Only item[0] is addressed; a linked second channel changes only locally.
                CommunicationFactory.communication.SendCommand((byte)item[0], typeId, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Same mapping from source name to field and ID as PhaseChanged, applied to volumes. It
        /// keeps IsChanged off while it works and restores it at the end.
        /// </summary>
        private void VolChanged(object obj)
        {
            if (!IsChanged) return;
            IsChanged = false;
            string property = obj.ToString();

            var item = GetListIndex();

            byte typeId = 0;
            ushort value = 0;
            switch (property)
            {
                case "Music":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].MusicVolume = OutPutParameters.MusicVolume;
                    }
                    typeId = (byte)ResourcesID.MusicVolume;
                    value = (ushort)OutPutParameters.MusicVolume;
                    break;
                case "Mic":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].DirectSoundVolume = OutPutParameters.DirectSoundVolume;
                    }
                    typeId = (byte)ResourcesID.DirectSoundVolume;
                    value = (ushort)OutPutParameters.DirectSoundVolume;
                    break;
                case "EchoA":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].EchoAVolume = OutPutParameters.EchoAVolume;
                    }
                    typeId = (byte)ResourcesID.EchoAVolume;
                    value = (ushort)OutPutParameters.EchoAVolume;
                    break;
                case "EchoB":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].EchoBVolume = OutPutParameters.EchoBVolume;
                    }
                    typeId = (byte)ResourcesID.EchoBVolume;
                    value = (ushort)OutPutParameters.EchoBVolume;
                    break;
                case "Reverb":
                    foreach (var audioValue in item)
                    {
                        GlobalParameter.Instance.OutPutParameters[audioValue].ReverbVolume = OutPutParameters.ReverbVolume;
                    }
                    typeId = (byte)ResourcesID.ReverbVolume;
                    value = (ushort)OutPutParameters.ReverbVolume;
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)item[0], typeId, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Limiter values live on the left channel of a pair. When output 1 or 2 edits only the
        /// right side (sync 2), the target moves to its left counterpart; with sync 0 or 1, item[0]
        /// is already the left. Only that one channel is stored and addressed. The level is sent
        /// offset by 36; for example, -10 goes out as 26.
        /// </summary>
        private void StartupLevelChanged()
        {
            if (!IsChanged) return;
            var item = GetListIndex(); var audioValue = item[0];
            if (CurrentChannal >= 1 && CurrentChannal <= 2 && OutPutParameters.OutPutStereoSync == 2)
            {
                // Subtracting two relies on the right channel's enum value being the left one's
                // plus two, the same pairing UpdateData reads.
                audioValue = (AudioChannels)((byte)audioValue - 2);
            }
            GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartupLevel = OutPutParameters.LimiterStartupLevel;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)audioValue, (byte)ResourcesID.LimiterStartupLevel,
                                                               new ushort[] { (ushort)(OutPutParameters.LimiterStartupLevel + 36) }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Same left-channel targeting as StartupLevelChanged; the start time is sent without
        /// conversion.
        /// </summary>
        private void StartTimeChanged()
        {
            if (!IsChanged) return;
            var item = GetListIndex(); var audioValue = item[0];
            if (CurrentChannal >= 1 && CurrentChannal <= 2 && OutPutParameters.OutPutStereoSync == 2)
            {
                audioValue = (AudioChannels)((byte)audioValue - 2);
            }
            GlobalParameter.Instance.OutPutParameters[audioValue].LimiterStartTime = OutPutParameters.LimiterStartTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)audioValue, (byte)ResourcesID.LimiterStartupTime,
                                                               new ushort[] { OutPutParameters.LimiterStartTime }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Same left-channel targeting as StartupLevelChanged; the release time is sent without
        /// conversion.
        /// </summary>
        private void RealseTimeChanged()
        {
            if (!IsChanged) return;
            var item = GetListIndex(); var audioValue = item[0];
            if (CurrentChannal >= 1 && CurrentChannal <= 2 && OutPutParameters.OutPutStereoSync == 2)
            {
                audioValue = (AudioChannels)((byte)audioValue - 2);
            }
            GlobalParameter.Instance.OutPutParameters[audioValue].LimiterRealseTime = OutPutParameters.LimiterRealseTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)audioValue, (byte)ResourcesID.LimiterReleaseTime,
                                                                new ushort[] { OutPutParameters.LimiterRealseTime }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Same left-channel targeting. The ratio is sent as the index that FindClosestIndex
        /// returns for it in ValuesTab.RadatTab, not as the ratio itself.
        /// </summary>
        private void DynamicRatioChanged()
        {
            if (!IsChanged) return;
            var item = GetListIndex(); var audioValue = item[0];
            if (CurrentChannal >= 1 && CurrentChannal <= 2 && OutPutParameters.OutPutStereoSync == 2)
            {
                audioValue = (AudioChannels)((byte)audioValue - 2);
            }
            GlobalParameter.Instance.OutPutParameters[audioValue].LimiterCompressionRatio = OutPutParameters.LimiterCompressionRatio;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)audioValue, (byte)ResourcesID.LimiterCompressionRatio,
                                                               new ushort[] { (ushort)GlobalParameter.Instance.FindClosestIndex(OutPutParameters.LimiterCompressionRatio, ValuesTab.RadatTab) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Same left-channel targeting as StartupLevelChanged; the power limit is sent without
        /// conversion.
        /// </summary>
        private void LimitPowerChanged()
        {
            if (!IsChanged) return;
            var item = GetListIndex(); var audioValue = item[0];
            if (CurrentChannal >= 1 && CurrentChannal <= 2 && OutPutParameters.OutPutStereoSync == 2)
            {
                audioValue = (AudioChannels)((byte)audioValue - 2);
            }
            GlobalParameter.Instance.OutPutParameters[audioValue].LimitPower = OutPutParameters.LimitPower;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)audioValue, (byte)ResourcesID.LimitPower,
                                                                new ushort[] { OutPutParameters.LimitPower }, ReadWriteEnums.WriteCtl);
            }
        }
        #region PROPERTY CHANGED NOTIFICATIONS
        /// <summary>
        /// Commands bound by the view, all created in the constructor. The generic ones pass the
        /// view's command parameter, a band number or a property name, to their handler.
        /// </summary>
        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> VolChangedCommand { get; set; }
        public DelegateCommand<object> PhaseChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }
        public DelegateCommand<object> MuteChangedCommand { get; set; }
        public DelegateCommand<object> DelayChangedCommand { get; set; }
        public DelegateCommand OutPutStereoSyncChangedCommand { get; set; }
        public DelegateCommand OutPutModeChangedCommand { get; set; }
        public DelegateCommand AutoOrManualChangedCommand { get; set; }
        public DelegateCommand StartTimeChangedCommand { get; set; }
        public DelegateCommand StartupLevelChangedCommand { get; set; }
        public DelegateCommand RealseTimeChangedCommand { get; set; }
        public DelegateCommand DynamicRatioChangedCommand { get; set; }
        public DelegateCommand LimitPowerChangedCommand { get; set; }
        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }

        // DelegateCommand CaptureSpectrum
        public DelegateCommand CaptureSpectrumCommand { get; set; }



        #endregion
    }
}
