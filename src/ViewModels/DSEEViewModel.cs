/*
 * View model for a three-band dynamic equalization page. It keeps UI-bound copies of the shared
 * settings: an EQModel with three filter points and three DynamicEqualizationModel items. Each
 * command handler copies the edited value for one band into GlobalParameter.Instance. When the
 * link is online, the handler also writes the value to the device under the DSEE channel, using
 * the parameter id Channel1X plus the band index times 10. IsChanged is a guard: handlers return
 * while it is false, and reloads or resets clear it so the property changes they make are not sent
 * back out. A level event feeds six meter properties, and two commands drive the sound capture
 * service for the spectrum view.
 */
using BespokeFusion;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Models;
using BlankApp.Service;
using System;
using System.Collections.ObjectModel;
using BlankApp.Link;

namespace BlankApp.ViewModels
{
    public class DSEEViewModel : BindableBase
    {
        /// <summary>
        /// Default centre frequencies of the three bands, indexed by band. They are used to build
        /// EQParam and are restored point by point by ResetChanged.
        /// </summary>
        public int[] frequencies = [28,236,4320];
        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// When true, the spectrum is paused rather than live; see CaptureSpectrum.
        /// </summary>
        private bool isCapture;
        public bool IsCapture
        {
            get { return isCapture; }
            set
            {
                isCapture = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Re-entrancy guard shared by every command handler. It starts false and is set true only
        /// at the end of the constructor, so no handler acts before setup is finished.
        /// </summary>
        public bool IsChanged { get; set; }
        public IEventAggregator Aggregator { get; }
        private EQModel eQParam;
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged(); }
        }
        /// <summary>
        /// Index of the band last edited; -1 means none has been selected yet. Handlers set it from
        /// the command parameter before they index GFQT.
        /// </summary>
        private int pEQ_N = -1;
        public int PEQ_N
        {
            get { return pEQ_N; }
            set
            {
                pEQ_N = value;
                // Passes EQParam and the new band index to GQFTColor.SetPEQColor, so every edit
                // goes through this call.
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged();
            }
        }
        public int CurrentChannal { get; set; } = -1;

        /// <summary>
        /// Seeded from the saved settings, so the spectrum state survives between runs;
        /// UpdateControlRegion reads it again.
        /// </summary>
        private bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set
            {
                spectrumOnOff = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Meter levels use -60 as the floor shown for a silent channel.
        /// DataHandler_UpdataLevelEvent keeps non-silent readings at -58 or above, so the two cases
        /// stay apart.
        /// </summary>
        private int leftLowLevel = -60;
        public int LeftLowLevel
        {
            get { return leftLowLevel; }
            set { leftLowLevel = value; RaisePropertyChanged(); }
        }
        private int rightLowLevel = -60;
        public int RightLowLevel
        {
            get { return rightLowLevel; }
            set { rightLowLevel = value; RaisePropertyChanged(); }
        }
        private int leftmidLevel = -60;
        public int LeftMidLevel
        {
            get { return leftmidLevel; }
            set { leftmidLevel = value; RaisePropertyChanged(); }
        }
        private int rightMidLevel = -60;
        public int RightMidLevel
        {
            get { return rightMidLevel; }
            set { rightMidLevel = value; RaisePropertyChanged(); }
        }
        private int leftHighLevel = -60;
        public int LeftHighLevel
        {
            get { return leftHighLevel; }
            set { leftHighLevel = value; RaisePropertyChanged(); }
        }
        private int rightHighLevel = -60;
        public int RightHighLevel
        {
            get { return rightHighLevel; }
            set { rightHighLevel = value; RaisePropertyChanged(); }
        }

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }
        public DelegateCommand<object> StartTimeChangedCommand { get; set; }
        public DelegateCommand<object> RealseTimeChangedCommand { get; set; }
        public DelegateCommand<object> DynamicRatioChangedCommand { get; set; }
        public DelegateCommand<object> ChannelEnabledChangedCommand { get; set; }
        public DelegateCommand<object> StartupLevelChangedCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }


        private ObservableCollection<DynamicEqualizationModel> _DynamicEqualizationParameters;
        public ObservableCollection<DynamicEqualizationModel> DynamicEqualizationParameters
        {
            get { return _DynamicEqualizationParameters; }
            set
            {
                _DynamicEqualizationParameters = value;
                RaisePropertyChanged();
            }
        }
        public DSEEViewModel(IEventAggregator Aggregator,ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            // Exactly three items, one per band. Handlers and UpdateControlRegion index them 0 to
            // 2, matching the band offset in the device parameter id.
            DynamicEqualizationParameters = new()
            {
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel()
            };
            //初始化DSEE通道参数
            EQParam = GlobalParameter.Instance.CreateEQParam(3,frequencies,0,0);
            EQParam.IsDrawHL = false;
            EQParam.Name = "DSEEView";
            // Any change to an EQ point publishes this model's name ("DSEEView") on
            // UpdateChatViewEvent, telling listeners to redraw.
            EQParam.GFQT.ItemChanged += (e, s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };
            StartTimeChangedCommand = new DelegateCommand<object>(StartTimeChanged);
            RealseTimeChangedCommand = new DelegateCommand<object>(RealseTimeChanged);
            DynamicRatioChangedCommand = new DelegateCommand<object>(DynamicRatioChanged);
            StartupLevelChangedCommand = new DelegateCommand<object>(StartupLevelChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            ChannelEnabledChangedCommand = new DelegateCommand<object>(ChannelEnabledChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // Subscribes to a static event, so DataHandler keeps a reference to this instance
            // while the subscription stands.
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            // Registers UpdateControlRegion as the callback under the key "DSEEView". That
            // callback is how the page reloads its values from the global state.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "DSEEView");
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            IsChanged = true;
        }

        /// <summary>
        /// Level[0] drives the left meters and Level[1] the right. A zero reading resets that side
        /// to -60; otherwise the reading is converted to dB with a formula that depends on
        /// MusicVolume. All three bands of a side get the same value.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object sender, UpdateLevelEventArgs e)
        {
            if (e.Level[0] == 0)
            {
                LeftLowLevel = -60;
                LeftMidLevel = -60;
                LeftHighLevel = -60;
            }
            if (e.Level[1] == 0)
            {
                RightLowLevel = -60;
                RightMidLevel = -60;
                RightHighLevel = -60;
            }
            // For MusicVolume of 24 or more: example, volume 30, level 200, input gain 0 gives
            // -135 + 100 + 15 + 0 = -20.
            if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume >= 24)
            {
                if (e.Level[0] != 0)
                {

                    var music = (int)(-135 + e.Level[0] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume / 2 + GetMusicGain());
                    // Results at or below -60 are shown as -58, so a quiet but present signal
                    // never looks like silence.
                    if (music <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = music;
                        LeftMidLevel = music;
                        LeftHighLevel = music;
                    }
                }
                if (e.Level[1] != 0)
                {
                    var music = (int)(-135 + e.Level[1] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume / 2 + GetMusicGain());
                    if (music <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = music;
                        RightMidLevel = music;
                        RightHighLevel = music;
                    }
                }
            }
            else if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume < 24 && GlobalParameter.Instance.SysVolumeParameters.MusicVolume > 20)
            {
                if (e.Level[0] != 0)
                {
                    var music = (int)(-147 + e.Level[0] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume + GetMusicGain());
                    if (music <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = music;
                        LeftMidLevel = music;
                        LeftHighLevel = music;
                    }
                }
                if (e.Level[1] != 0)
                {
                    var music = (int)(-147 + e.Level[1] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume + GetMusicGain());
                    if (music <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = music;
                        RightMidLevel = music;
                        RightHighLevel = music;
                    }
                }
            }
            else if (GlobalParameter.Instance.SysVolumeParameters.MusicVolume <= 20)
            {
                if (e.Level[0] != 0)
                {
                    var music = (int)(-168 + e.Level[0] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume * 2 + GetMusicGain());
                    if (music <= -60)
                    {
                        LeftLowLevel = -58;
                        LeftMidLevel = -58;
                        LeftHighLevel = -58;
                    }
                    else
                    {
                        LeftLowLevel = music;
                        LeftMidLevel = music;
                        LeftHighLevel = music;
                    }
                }
                if( e.Level[1] != 0)
                {
                    var music = (int)(-168 + e.Level[1] / 2 + GlobalParameter.Instance.SysVolumeParameters.MusicVolume * 2 + GetMusicGain());
                    if ( music <= -60)
                    {
                        RightLowLevel = -58;
                        RightMidLevel = -58;
                        RightHighLevel = -58;
                    }
                    else
                    {
                        RightLowLevel = music;
                        RightMidLevel = music;
                        RightHighLevel = music;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the volume of the selected music input: choices 1 to 5 map to analog 1, analog
        /// 2, optical, Bluetooth and USB. Any other choice adds 0 to the level formulas.
        /// </summary>
        private double GetMusicGain()
        {
            var mgain = 0.0;
            switch (GlobalParameter.Instance.MusicParameters.MusicInputChoice)
            {
                case 1:mgain =GlobalParameter.Instance.MusicParameters.AnalogInput1Volume; break;
                case 2: mgain = GlobalParameter.Instance.MusicParameters.AnalogInput2Volume; break;
                case 3: mgain = GlobalParameter.Instance.MusicParameters.OpticalFiberVolume; break;
                case 4: mgain = GlobalParameter.Instance.MusicParameters.BluetoothInputVolume; break;
                case 5: mgain = GlobalParameter.Instance.MusicParameters.USBtoothInputVolume; break;
            }
            return mgain;
        }
        /// <summary>
        /// Reloads this page from the global state. IsChanged is cleared first so the property
        /// changes made here are not sent back to the device.
        /// </summary>
        private void UpdateControlRegion(MenuModel obj)
        {
            IsChanged = false;
            SpectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
            // Points the capture service at this module only when the spectrum is on; otherwise
            // its module name is left as it was.
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Properties.Settings.Default.CaptureSpectrum;
            for (int i = 0; i < 3; i++)
            {
                DynamicEqualizationParameters[i].ChannelEnabled = GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled;
                DynamicEqualizationParameters[i].StartupLevel = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartupLevel;
                DynamicEqualizationParameters[i].StartTime = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartTime;
                DynamicEqualizationParameters[i].RealseTime = GlobalParameter.Instance.DynamicEqualizationParameters[i].RealseTime;
                DynamicEqualizationParameters[i].DynamicRatio = GlobalParameter.Instance.DynamicEqualizationParameters[i].DynamicRatio;
                // The filter type is copied before the Q value because the type decides which
                // stored value the Q slider shows.
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].PEQ_T;
                // For types 2 and 3 the local QValue holds the global SValue. This is the same
                // split that PEQ_TChanged uses when the type changes.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].Freq;
            }
            IsChanged = true;
        }
        /// <summary>
        /// Resets all EQ points, both the local and the global copies, to Q 1, S 1, gain 0, type 1
        /// and the default frequency. The dynamic parameters (enable, level, times and ratio) are
        /// not touched.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1f;
                EQParam.GFQT[i].SValue = 1f;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;//峰值滤波
                EQParam.GFQT[i].Freq = frequencies[i];
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].QValue = 1f;
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].SValue = 1f;
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].Gain = 0;
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].PEQ_T = 1;//峰值滤波
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[i].Freq = frequencies[i];
            }
            // One EqualizerReset write with state 1 covers the whole channel, instead of one write
            // per point.
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                ushort[] state = [1];
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, channel, state, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Runs after the bound SpectrumOnOff has changed. Turning it on starts capture for this
        /// module; turning it off also clears the paused state and saves it. In both cases the new
        /// state is saved and published on ShowSpectrumEvent.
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
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
                Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                SpectrumOnOff = false;
                Properties.Settings.Default.SpectrumOnOff = false;
                string messageBoxText = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(messageBoxText, caption, false);
            }
        }
        /// <summary>
        /// Runs after the bound IsCapture has toggled. If the spectrum is off, the toggle is undone
        /// and an error is shown.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string messageBoxText = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(messageBoxText, caption, false);
                    return;
                }
                // Only a started service is paused or restarted. If it has not started, nothing
                // happens and the setting is not saved.
                if (soundCaptureSerive.IsStart)
                {
                    // true pauses the service and false restarts it. The saved setting records
                    // whichever state results.
                    if (IsCapture)
                    {
                        soundCaptureSerive.Pause();
                    }
                    else
                    {
                        soundCaptureSerive.ReStart();
                    }
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {
                string messageBoxText = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(messageBoxText, caption, false);
            }
        }
        /// <summary>
        /// The command parameter is the band index, parsed from its string form. The gain is
        /// snapped to 0.2 dB steps in place, for example 3.37 / 0.2 = 16.85, which rounds to 17,
        /// giving 3.4.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null || !IsChanged)
                return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString());
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round((EQParam.GFQT[PEQ_N].Gain / 0.2)) * 0.2);
            GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device gets the gain as steps of 0.2 above -24 dB: 3.4 becomes (3.4 + 24) /
                // 0.2 = 137, and -24 becomes 0.
                var ft = (ushort)Math.Round(((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));
                var channel = (byte)AudioChannels.DSEE;
                // Each band's ids are 10 apart, so band 2 uses Channel1Gain + 20. The other
                // handlers follow the same pattern.
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1Gain + (byte)(PEQ_N * 10));
                ushort[] state = [ft];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Snaps the slider value to 0.1 steps. Whether it is stored and sent as Q or as S depends
        /// on the point's filter type.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
                return;
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString());
            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round(EQParam.GFQT[PEQ_N].QValue / 0.1) * 0.1);
            byte id;
            // Types 0 and 1 treat the value as Q: it goes to the global QValue and is sent with
            // the PEQQ id.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                id = (byte)((byte)DynamicEqualizerParameterId.Channel1PEQQ + (byte)(PEQ_N * 10));
            }
            else
            {
                // Other types treat it as S, capped at 2. It is stored in the global SValue and
                // sent with the SEQS id.
                if (EQParam.GFQT[PEQ_N].QValue >= 2f)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2f;
                }
                GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                id = (byte)((byte)DynamicEqualizerParameterId.Channel1SEQS + (byte)(PEQ_N * 10));
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Sent in tenths, so 1.5 becomes 15 and the S cap of 2 becomes 20.
                var qValue = (ushort)Math.Round((float)Math.Round(EQParam.GFQT[PEQ_N].QValue, 1) * 10.0);
                ushort[] state = [qValue];
                var channel = (byte)AudioChannels.DSEE;
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// This handler does not clear IsChanged while it runs, unlike the gain, Q and type
        /// handlers. The frequency is cast to ushort for the device.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
                return;
            PEQ_N = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1Freq + (byte)(PEQ_N * 10));
                ushort[] state = [(ushort)EQParam.GFQT[PEQ_N].Freq];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Stores the new type, then reloads the Q slider with the stored S (types 2 and 3) or Q
        /// (other types). This way the slider shows the value that belongs to the new type.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged)
                return;
            // While the slider value is swapped IsChanged is false, so any handler reached by that
            // change returns at once.
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.DSEE].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1WorkType + (byte)(PEQ_N * 10));
                ushort[] state = [(ushort)EQParam.GFQT[PEQ_N].PEQ_T];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// The dynamic-parameter handlers below skip the null check and the IsChanged toggle. They
        /// parse the band index, copy one field from the local item to the global one, and send it.
        /// </summary>
        private void ChannelEnabledChanged(object obj)
        {
            if (!IsChanged)
                return;
            var n = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[n].ChannelEnabled = DynamicEqualizationParameters[n].ChannelEnabled;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1StartupType + (byte)(n * 10));
                ushort[] state = [(ushort)DynamicEqualizationParameters[n].ChannelEnabled];

                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }
        private void DynamicRatioChanged(object obj)
        {
            if (!IsChanged)
                return;
            var n = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[n].DynamicRatio = DynamicEqualizationParameters[n].DynamicRatio;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1DynamicRatio + (byte)(n * 10));
                // The ratio is sent as the index returned by FindClosestIndex against
                // ValuesTab.RadatTab, not as the ratio value itself.
                var valueIndex = GlobalParameter.Instance.FindClosestIndex(DynamicEqualizationParameters[n].DynamicRatio, ValuesTab.RadatTab);
                ushort value = (ushort)valueIndex;
                ushort[] state = [value];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }
        private void RealseTimeChanged(object obj)
        {
            if (!IsChanged)
                return;
            var n = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[n].RealseTime = DynamicEqualizationParameters[n].RealseTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1ReleaseTime + (byte)(n * 10));
                // Release time is sent unchanged, as a ushort. StartTimeChanged below sends the
                // start time the same way.
                ushort value = DynamicEqualizationParameters[n].RealseTime;
                ushort[] state = [value];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }
        private void StartTimeChanged(object obj)
        {
            if (!IsChanged)
                return;
            var n = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[n].StartTime = DynamicEqualizationParameters[n].StartTime;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1StartupTime + (byte)(n * 10));
                ushort value = DynamicEqualizationParameters[n].StartTime;
                ushort[] state = [value];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }
        private void StartupLevelChanged(object obj)
        {
            if (!IsChanged)
                return;
            var n = Convert.ToInt32(obj.ToString());
            GlobalParameter.Instance.DynamicEqualizationParameters[n].StartupLevel = DynamicEqualizationParameters[n].StartupLevel;
            if (CommunicationFactory.communication.IsOnline)
            {
                var channel = (byte)AudioChannels.DSEE;
                var id = (byte)((byte)DynamicEqualizerParameterId.Channel1StartupLevel + (byte)(n * 10));
                // The level is offset by 60 for the device, so -60 becomes 0 and -20 becomes 40.
                ushort[] state = [(ushort)(DynamicEqualizationParameters[n].StartupLevel + 60)];
                CommunicationFactory.communication.SendCommand(channel, id, state, ReadWriteEnums.WriteCtl);
            }
        }
    }
}
