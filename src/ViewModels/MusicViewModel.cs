/*
 * Backs the music equalizer and input screen. It copies music settings from the shared
 * GlobalParameter store into bindable properties, and turns each user edit into a write back to
 * that store plus, when the link is online, a WriteCtl command to the device. Fifteen EQ bands
 * live in EQParam.GFQT, and MusicStereoSync decides whether band edits apply to both channels (0)
 * or to one channel (1 or 2), which also picks the channel byte and the left or right parameter-id
 * table. UpdateControlRegion reloads everything from the store, and while it and other bulk
 * updates run the IsChanged flag is cleared so that most change handlers return early. Spectrum
 * capture is started, paused and stopped through the injected sound-capture service, and its
 * on/off state is kept in application settings.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Service;
using BespokeFusion;
using MaterialDesignThemes.Wpf;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Windows;

namespace BlankApp.ViewModels
{
    public class MusicViewModel : BindableBase
    {
        /// <summary>
        /// Gate that most change handlers check before writing to the store or the device. It is
        /// set false while this class rewrites many properties itself (language change,
        /// UpdateControlRegion, stereo-sync change, per-band gain and Q edits, reset and input
        /// choice), so that any handler run during that time does nothing. It is set true again at
        /// the end of each of those paths and at the end of construction.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Used to publish the chart-refresh and spectrum events and to register
        /// UpdateControlRegion under this module's name.
        /// </summary>
        public IEventAggregator Aggregator { get; }

        private EQModel eQParam;
        private GFQModel selectedItem;

        /// <summary>
        /// Spectrum capture service. OpenOrCloseSpectrum starts and stops it, and CaptureSpectrum
        /// pauses and restarts it.
        /// </summary>
        private ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Band the view is focused on. It is set only through SelectedToItem, whenever PEQ_N
        /// receives a value from 0 to 99.
        /// </summary>
        public GFQModel SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
        }
        /// <summary>
        /// Bound working copy of the bands and filters for this view. Its bands are refilled from
        /// the left or right channel of the store by UpdateData, and its values are pushed back to
        /// the store by the change handlers.
        /// </summary>
        public EQModel EQParam
        {
            get => eQParam;
            set
            {
                eQParam = value;
                RaisePropertyChanged("EQParam");
            }
        }

        /// <summary>
        /// Default frequency for each of the 15 bands, in the same order as EQParam.GFQT. It is
        /// used to build EQParam and by ResetChanged to restore each band's Freq.
        /// </summary>
        public int[] frequencies = new int[15] { 20, 31, 50, 80, 125, 198, 315, 490, 721, 1240, 1920, 3050, 4940, 7550, 12000 };

        /// <summary>
        /// Zero-based index of the band being edited, and -1 until a band handler runs. The high
        /// and low filter handlers set it to 100 or 200, which are outside the window
        /// SelectedToItem accepts, so SelectedItem keeps its last band.
        /// </summary>
        private int pEQ_N = -1;

        /// <summary>
        /// List of input names shown for selection, in the order of MusicInputChoice values.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> musicInputSource;

        /// <summary>
        /// 选择源
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> MusicInputSource
        {
            get => musicInputSource;
            set { musicInputSource = value; RaisePropertyChanged("MusicInputSource"); } // 选择源
        }

        /// <summary>
        /// media gfq serial number
        /// </summary>
        public int PEQ_N
        {
            get => pEQ_N;
            // The order matters: SelectedToItem reads the field stored just before it, and the
            // colour helper receives EQParam and the new index before listeners are notified.
            set
            {
                pEQ_N = value;
                SelectedToItem();
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged("PEQ_N");
            }
        }
        private void SelectedToItem()
        {
            // The 0–99 window keeps the 100 and 200 markers from indexing GFQT. It does not check
            // against AmountOfDot, so any real band index passed in must be below the band count.
            if (EQParam != null && PEQ_N >= 0 && PEQ_N < 100)
            {
                SelectedItem = EQParam.GFQT[pEQ_N];
            }
        }

        private bool isCapture;
        /// <summary>
        /// Starts from the persisted setting. UpdateControlRegion reloads it from the setting, and
        /// OpenOrCloseSpectrum writes it back.
        /// </summary>
        private bool spectrumOnOff = BlankApp.Properties.Settings.Default.SpectrumOnOff;

        /// <summary>
        /// True while capture is meant to run. CaptureSpectrum reads it to choose between pause and
        /// restart, and it is persisted as the CaptureSpectrum setting.
        /// </summary>
        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged("IsCapture"); }
        }

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged("SpectrumOnOff"); }
        }

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        public DelegateCommand CaptureSpectrumCommand { get; set; }
        public DelegateCommand MusicStereoSyncCommand { get; set; }
        public DelegateCommand<object> GainValueChangedCommand { get; set; }
        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }

        public DelegateCommand MusicInputChoiceChangedCommand { get; set; }
        public DelegateCommand PitchShiftChangedCommand { get; set; }

        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }

        public DelegateCommand MusicGainChangedCommand { get; set; }
        public DelegateCommand MusicDelayChangedCommand { get; set; }
        /// <summary>
        /// Gain of the currently selected input. It is loaded from that input's stored volume when
        /// the input or the whole region is refreshed, and MusicGainChanged snaps it to 0.5 steps.
        /// </summary>
        private double musicGain;

        public double MusicGain
        {
            get => musicGain;
            set
            {
                musicGain = value;
                RaisePropertyChanged("MusicGain");
            }
        }

        /// <summary>
        /// Input choice, stereo-sync mode, delay and pitch shift as the view edits them. Each
        /// handler copies the edited field into GlobalParameter.Instance.MusicParameters.
        /// </summary>
        private MusicModel _MusicParameters;

        public MusicModel MusicParameters
        {
            get => _MusicParameters;
            set
            {
                _MusicParameters = value;
                RaisePropertyChanged("MusicParameters");
            }
        }

        /// <summary>
        /// Set from GlobalParameter.Instance.LRIndependent on every UpdateControlRegion.
        /// </summary>
        private bool isVisibility = true;
        /// <summary>
        /// IsVisibility
        /// </summary>
        public bool IsVisibility
        {
            get => isVisibility;
            set
            {
                isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }

        /// <summary>
        /// Resource keys for the input names, in MusicInputChoice order: index 0 is Auto, and
        /// indexes 1–5 match the cases of the gain switches. The rebuild loops read indexes 0
        /// through MusicInputNum inclusive, so MusicInputNum must stay at most 5.
        /// </summary>
        private readonly string[] MusicInputStr = new string[] { "Auto", "RCA1", "RCA2", "OPT1", "BLE", "USB" };

        public MusicViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            // The model is created first, so the settings callback and the handlers find a
            // non-null MusicParameters even before the store values are copied in.
            MusicParameters = new MusicModel();

            // The first list holds all six names. Later rebuilds keep only MusicInputNum + 1 of
            // them. A key that is not found gives a null entry, because TryFindResource returns
            // null and the as-cast keeps it.
            MusicInputSource =
            [
                Application.Current.TryFindResource("Auto") as string,
                Application.Current.TryFindResource("RCA1") as string,
                Application.Current.TryFindResource("RCA2") as string,
                Application.Current.TryFindResource("OPT1") as string,
                Application.Current.TryFindResource("BLE") as string,
                Application.Current.TryFindResource("USB") as string,
            ];
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            // Builds the 15-band set the view binds to, one band per entry of frequencies. The
            // name assigned next is the key used by the chart-refresh event, by the control-region
            // registration and by the spectrum module name.
            EQParam = GlobalParameter.Instance.CreateEQParam(15, frequencies, 2, 2);
            EQParam.Name = "MusicView";
            // Any change inside the band collection republishes this module's name on
            // UpdateChatViewEvent, so the handlers only need to store and send values.
            EQParam.GFQT.ItemChanged += (object? e, EventArgs s) =>
            {
                Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            };
            ResetChangedCommand = new DelegateCommand(ResetChanged);
            MusicGainChangedCommand = new DelegateCommand(MusicGainChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            MusicDelayChangedCommand = new DelegateCommand(MusicDelayChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            MusicInputChoiceChangedCommand = new DelegateCommand(MusicInputChoiceChanged);
            PitchShiftChangedCommand = new DelegateCommand(PitchShiftChanged);
            MusicStereoSyncCommand = new DelegateCommand(MusicStereoSync);
            // Registers UpdateControlRegion under this module's name through an aggregator
            // extension method.
            Aggregator.UpdateControlRegion(UpdateControlRegion, EQParam.Name);

            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            // These are static events. Completion of device init reloads the whole region, and
            // each level update carries the pitch-shift reading.
            DataHandler.FinishInitEvent += DataHandler_FinishInitEvent;
            DataHandler.UpdataLevelEvent += DataHandler_UpdataLevelEvent;
            // On a language change, the input names are re-read from the new resources. IsChanged
            // is false during the rebuild so that any handler run meanwhile returns early, and
            // MusicInputChoice is then restored from the store.
            BlankApp.Properties.Settings.Default.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Lang")
                {
                    IsChanged = false;
                    MusicInputSource.Clear();
                    for (int i = 0; i <= GlobalParameter.Instance.MusicInputNum; i++)
                    {
                        MusicInputSource.Add(Application.Current.TryFindResource(MusicInputStr[i]) as string);
                    }
                    MusicParameters.MusicInputChoice = GlobalParameter.Instance.MusicParameters.MusicInputChoice;
                    IsChanged = true;
                }
            };

            // The handlers act only once construction is finished.
            IsChanged = true;
        }

        /// <summary>
        /// Stores the delay and, when online, sends it unscaled on channel byte 0, whatever the
        /// stereo-sync mode.
        /// </summary>
        private void MusicDelayChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            GlobalParameter.Instance.MusicParameters.MusicDelay = MusicParameters.MusicDelay;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                CommunicationFactory.communication.SendCommand(channels, MusicLeftParameterId.MusicDelay, [MusicParameters.MusicDelay], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Level entry 10 carries the pitch shift offset by 7: a reading of 7 becomes 0, and a
        /// reading of 4 becomes -3. PitchShiftChanged adds the 7 back before sending. The Level
        /// array must have at least 11 entries. This handler does not check IsChanged.
        /// </summary>
        private void DataHandler_UpdataLevelEvent(object? sender, UpdateLevelEventArgs e)
        {
            MusicParameters.PitchShift = e.Level[10] - 7;
            GlobalParameter.Instance.MusicParameters.PitchShift = MusicParameters.PitchShift;
        }

        /// <summary>
        /// Snaps the gain to 0.5 steps, stores it under the selected input, and sends it offset by
        /// 10 in 0.5 units. For example, -3.3 becomes -3.5 (-6.6 rounds to -7, times 0.5), and
        /// (-3.5 + 10) / 0.5 = 13 is sent.
        /// </summary>
        private void MusicGainChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            // Defaults to the analog-input-1 id. For choice 0 or any value outside 1–5 nothing is
            // stored, but the send below still uses this id.
            byte parameterId = (byte)MusicLeftParameterId.AnalogInput1Volume;
            MusicGain = Math.Round(MusicGain / 0.5) * 0.5;
            switch (MusicParameters.MusicInputChoice)
            {
                case 1:
                    GlobalParameter.Instance.MusicParameters.AnalogInput1Volume = MusicGain;
                    break;
                case 2:
                    GlobalParameter.Instance.MusicParameters.AnalogInput2Volume = MusicGain;
                    parameterId = (byte)MusicLeftParameterId.AnalogInput2Volume;
                    break;
                case 3:
                    GlobalParameter.Instance.MusicParameters.OpticalFiberVolume = MusicGain;
                    parameterId = (byte)MusicLeftParameterId.OpticalFiberVolume;
                    break;
                case 4:
                    GlobalParameter.Instance.MusicParameters.BluetoothInputVolume = MusicGain;
                    parameterId = (byte)MusicLeftParameterId.BluetoothInputVolume;
                    break;
                case 5:
                    GlobalParameter.Instance.MusicParameters.USBtoothInputVolume = MusicGain;
                    parameterId = (byte)MusicLeftParameterId.USBInputVolume;
                    break;
                default:
                    break;
            }
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                // Rounding again absorbs floating residue after the division. For example, a gain
                // of 2.5 gives (2.5 + 10) / 0.5 = 25.
                ushort gainValue = (ushort)Math.Round((MusicGain + 10) / 0.5);
                CommunicationFactory.communication.SendCommand(channels, parameterId, [gainValue], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Completion of device init reloads everything from the store. The null argument is not
        /// read by UpdateControlRegion.
        /// </summary>
        private void DataHandler_FinishInitEvent(object? sender, EventArgs e)
        {
            UpdateControlRegion(null);
        }

        /// <summary>
        /// Copies the shared store into this view model: the input list, the spectrum flags, the
        /// input choice, stereo-sync mode and delay, the left channel's filter and bypass values,
        /// the L/R-independent flag, the selected input's gain and, through UpdateData, every band.
        /// IsChanged stays false throughout, so the property changes made here are neither written
        /// back nor sent.
        /// </summary>
        private void UpdateControlRegion(MenuModel? obj)
        {
            IsChanged = false;
            MusicInputSource.Clear();
            for (int i = 0; i <= GlobalParameter.Instance.MusicInputNum; i++)
            {
                MusicInputSource.Add(Application.Current.TryFindResource(MusicInputStr[i]) as string);
            }
            // The spectrum flags are re-read from settings, so the view follows what
            // OpenOrCloseSpectrum and CaptureSpectrum last persisted.
            SpectrumOnOff = BlankApp.Properties.Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                // The capture service is pointed at this module only when the spectrum is on. It
                // is not started here.
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = BlankApp.Properties.Settings.Default.CaptureSpectrum;
            MusicParameters.MusicInputChoice = GlobalParameter.Instance.MusicParameters.MusicInputChoice;
            MusicParameters.MusicStereoSync = GlobalParameter.Instance.MusicParameters.MusicStereoSync;
            MusicParameters.MusicDelay = GlobalParameter.Instance.MusicParameters.MusicDelay;

            // The filter and bypass values come from the left channel only. The filter and bypass
            // handlers likewise write only the left channel, whatever the stereo-sync mode.
            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.L].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[AudioChannels.L].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.L].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[AudioChannels.L].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.L].ByBass;

            IsVisibility = GlobalParameter.Instance.LRIndependent;

            // Choice 0 (Auto) and any unmatched value keep the previous MusicGain.
            switch (MusicParameters.MusicInputChoice)
            {
                case 1:
                    MusicGain = GlobalParameter.Instance.MusicParameters.AnalogInput1Volume;
                    break;
                case 2:
                    MusicGain = GlobalParameter.Instance.MusicParameters.AnalogInput2Volume;
                    break;
                case 3:
                    MusicGain = GlobalParameter.Instance.MusicParameters.OpticalFiberVolume;
                    break;
                case 4:
                    MusicGain = GlobalParameter.Instance.MusicParameters.BluetoothInputVolume;
                    break;
                case 5:
                    MusicGain = GlobalParameter.Instance.MusicParameters.USBtoothInputVolume;
                    break;
                default:
                    break;
            }
            // UpdateData runs after MusicStereoSync has been loaded, because it picks the source
            // channel from that mode.
            UpdateData();
            IsChanged = true;
        }

        /// <summary>
        /// Refreshes EQParam's bands from the store according to MusicStereoSync. Mode 0 first
        /// copies every left band into the right channel and then shows the left values. Mode 1
        /// shows the left channel, and mode 2 shows the right channel. Any other value changes
        /// nothing.
        /// </summary>
        private void UpdateData()
        {
            switch (MusicParameters.MusicStereoSync)
            {
                case 0:
                    // 立体声
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        // In linked mode the right channel is overwritten band by band with the
                        // left channel's Q, S, gain, type and frequency, so entering mode 0
                        // discards separate right-channel settings.
                        GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].QValue;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].SValue;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Gain;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].PEQ_T;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Freq;

                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].PEQ_T;

                        // Band types 2 and 3 keep their shape value in SValue, so the single
                        // QValue field the view binds to is filled from SValue for them and from
                        // QValue otherwise. PEQ_T is copied first because this choice reads it.
                        if (EQParam.GFQT[i].PEQ_T == 2 || EQParam.GFQT[i].PEQ_T == 3)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Freq;
                    }
                    break;
                case 1:
                    // Mode 1 shows the left channel without touching the right channel.
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == 2 || EQParam.GFQT[i].PEQ_T == 3)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[i].Freq;
                    }
                    break;
                case 2:
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        // Mode 2 reads the right channel, using the same type-dependent choice
                        // between SValue and QValue.
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == 2 || EQParam.GFQT[i].PEQ_T == 3)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[i].Freq;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs without the IsChanged check. It reloads the bands for the new mode, tells the
        /// device whether left and right are linked, and only then records the mode in the store.
        /// </summary>
        private void MusicStereoSync()
        {
            IsChanged = false;
            UpdateData();
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                // Sends 1 when the mode is 0 (linked) and 0 for modes 1 and 2.
                CommunicationFactory.communication.SendCommand(chanels, MusicLeftParameterId.MusicLRSync, [(ushort)(MusicParameters.MusicStereoSync == 0 ? 1 : 0)], ReadWriteEnums.WriteCtl);
            }
            GlobalParameter.Instance.MusicParameters.MusicStereoSync = MusicParameters.MusicStereoSync;
            IsChanged = true;
        }

        /// <summary>
        /// The argument is the 1-based band number, either as text or as a number; band 1 becomes
        /// PEQ_N 0. The gain is rounded, written to the selected channel or to both, and sent
        /// offset by 24 in 0.2 units. For example, band 3 with gain 1.13 is rounded to 1.2, and
        /// (1.2 + 24) / 0.2 = 126 is sent at the band-1 gain id plus 10.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null || IsChanged == false)
            {
                return;
            }
            IsChanged = false;
            // Setting PEQ_N also moves SelectedItem to this band before the gain is rounded.
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Band gain is kept in 0.2 steps, for display, the store and the value sent below.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            // 1. 设置增益值给全局的PEQ
            if (MusicParameters.MusicStereoSync != 0)
            {
                // Mode 1 or 2 maps to channel index 0 or 1. Mode 0 writes both channels.
                AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            // 2. 设置增益值给板卡
            if (CommunicationFactory.communication.IsOnline == true)
            {

                // Example: a gain of -24 gives 0, and +24 gives 240.
                ushort gainValue = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);

                byte channels = 0x00;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    channels = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                // Each band spans five consecutive parameter ids, so band n's id is the band-1 id
                // plus (n - 1) * 5. Mode 2 switches to the right-channel table.
                byte parameterId = (byte)((byte)MusicLeftParameterId.MusicEQBand1Gain + (PEQ_N * 5));
                if (2 == MusicParameters.MusicStereoSync)
                {
                    parameterId = (byte)((byte)MusicRightParameterId.MusicEQBand1Gain + (PEQ_N * 5));
                }
                CommunicationFactory.communication.SendCommand(channels, parameterId, [gainValue], ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Rounds the value to 0.1 and routes it by band type. Types 0 and 1 store it as QValue and
        /// use the PEQ Q id. Every other type stores it as SValue, capped at 2, and uses the SEQ S
        /// id. The value is sent in tenths; for example, 1.47 becomes 1.5 and is sent as 15.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || IsChanged == false)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            // This rounding changes the bound value too, so the view shows the stepped Q.
            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round(EQParam.GFQT[PEQ_N].QValue / 0.1) * 0.1);
            byte parameterId;
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                parameterId = (byte)((byte)MusicLeftParameterId.MusicEQBand1PEQQ + PEQ_N * 5);
                if (2 == MusicParameters.MusicStereoSync)
                {
                    parameterId = (byte)((byte)MusicRightParameterId.MusicEQBand1PEQQ + PEQ_N * 5);
                }
            }
            else
            {
                // The cap also rewrites the bound value, so the view shows 2 when a higher value
                // is entered for these types.
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }
                if (MusicParameters.MusicStereoSync != 0)
                {
                    AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                parameterId = (byte)((byte)MusicLeftParameterId.MusicEQBand1SEQS + PEQ_N * 5);
                if (2 == MusicParameters.MusicStereoSync)
                {
                    parameterId = (byte)((byte)MusicRightParameterId.MusicEQBand1SEQS + PEQ_N * 5);
                }
            }

            if (CommunicationFactory.communication.IsOnline == true)
            {
                // Rounding to one decimal before scaling keeps floating residue such as 1.4999
                // from producing 14 instead of 15.
                ushort qvalue = (ushort)(Math.Round((float)Math.Round(EQParam.GFQT[PEQ_N].QValue, 1) * 10));
                byte channels = 0x00;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    channels = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                CommunicationFactory.communication.SendCommand(channels, parameterId, [qvalue], ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Unlike the gain and Q handlers, this one neither rounds nor clears IsChanged. The band's
        /// Freq is copied to the selected channel or to both, and it is sent cast to ushort at the
        /// band's frequency id.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null || IsChanged == false)
            {
                return;
            }
            // Converts the 1-based band number to the zero-based index, which also selects the
            // band in the view.
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            if (MusicParameters.MusicStereoSync != 0)
            {
                AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
                GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    channels = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                byte parameterId = (byte)((byte)MusicLeftParameterId.MusicEQBand1Frequency + (PEQ_N * 5));
                if (2 == MusicParameters.MusicStereoSync)
                {
                    parameterId = (byte)((byte)MusicRightParameterId.MusicEQBand1Frequency + (PEQ_N * 5));
                }

                CommunicationFactory.communication.SendCommand(channels, parameterId, [(ushort)EQParam.GFQT[PEQ_N].Freq], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Stores the new band type, then reloads the bound QValue for it: from SValue for types 2
        /// and 3, otherwise from QValue. The value is read from the selected channel, or from the
        /// left channel in linked mode, so the Q control shows the value that belongs to the new
        /// type. The type number is sent unchanged.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || IsChanged == false)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            if (MusicParameters.MusicStereoSync != 0)
            {
                AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.R].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            // The type is stored before this branch, so the value read matches the new type rather
            // than the old one.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 2 || EQParam.GFQT[PEQ_N].PEQ_T == 3)
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].SValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].SValue;
                }
            }
            else
            {
                if (MusicParameters.MusicStereoSync != 0)
                {
                    AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[chanel].GFQT[PEQ_N].QValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.L].GFQT[PEQ_N].QValue;
                }
            }
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    channels = (byte)(MusicParameters.MusicStereoSync - 1);
                }
                byte parameterId = (byte)((byte)MusicLeftParameterId.MusicEQBand1Type + (PEQ_N * 5));
                if (2 == MusicParameters.MusicStereoSync)
                {
                    parameterId = (byte)((byte)MusicRightParameterId.MusicEQBand1Type + PEQ_N * 5);
                }
                CommunicationFactory.communication.SendCommand(channels, parameterId, [(ushort)EQParam.GFQT[PEQ_N].PEQ_T], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Notifies the chart, stores the flag on the left channel only, and sends 1 when ByBass is
        /// true and 0 otherwise, on channel byte 0.
        /// </summary>
        private void ByPassChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.L].ByBass = EQParam.ByBass;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                byte parameterId = (byte)MusicLeftParameterId.MusicBypass;
                CommunicationFactory.communication.SendCommand(chanels, parameterId, [(ushort)(EQParam.ByBass == true ? 1 : 0)], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Restores every band to Q 1, S 1, gain 0, type 1 and its default frequency, in the view
        /// and in the selected channel or both channels. It then sends a single reset command
        /// instead of per-band writes. It runs without the IsChanged check.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            // 本地设置EQ
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1;
                EQParam.GFQT[i].SValue = 1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                // frequencies must have at least AmountOfDot entries for this lookup.
                EQParam.GFQT[i].Freq = frequencies[i];

                if (MusicParameters.MusicStereoSync != 0)
                {
                    AudioChannels chanel = (AudioChannels)(MusicParameters.MusicStereoSync - 1);
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].QValue = 1;
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].SValue = 1;
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].PEQ_T = 1;
                    GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].Freq = frequencies[i];
                }
                else
                {
                    // Linked mode resets channel indexes 0 and 1.
                    for (int j = 0; j < 2; j++)
                    {
                        AudioChannels chanel = (AudioChannels)j;
                        GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].QValue = 1;
                        GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].SValue = 1;
                        GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].Gain = 0;
                        GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].PEQ_T = 1;
                        GlobalParameter.Instance.AllEQParam[chanel].GFQT[i].Freq = frequencies[i];
                    }
                }
            }

            // 发送重置
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                if (MusicParameters.MusicStereoSync != 0)
                {
                    // The reset channel byte is 1 for mode 2 and 0 otherwise, matching the mode -
                    // 1 mapping used by the per-band handlers.
                    chanels = (byte)(MusicParameters.MusicStereoSync == 2 ? 1 : 0);
                }
                // The argument order differs from the other sends: EqualizerReset is passed first
                // and the channel byte second.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, chanels, [1], ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// With the spectrum off, clears IsCapture and shows an error whose text follows
        /// NLogConfig.Lang, where 0 selects the Chinese text. With the service started, it pauses
        /// when IsCapture is true and restarts otherwise, then persists IsCapture. If the service
        /// is not started, nothing else happens. Any exception is reported in a message box.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string message = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(message, caption, false);
                    return;
                }
                if (soundCaptureSerive.IsStart)
                {
                    if (IsCapture)
                    {
                        soundCaptureSerive.Pause();
                    }
                    else
                    {
                        soundCaptureSerive.ReStart();
                    }
                    // The setting is written only when the service was started, so a later
                    // UpdateControlRegion restores this IsCapture value.
                    BlankApp.Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {
                string message = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(message, caption, false);
            }
        }

        /// <summary>
        /// When SpectrumOnOff is true, starts capture for this module. Otherwise it stops capture
        /// and clears and persists IsCapture. On success the on/off setting is saved and
        /// ShowSpectrumEvent is published. On a failure, reported as a missing recording device,
        /// both the property and the setting are turned off and nothing is published.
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
                    BlankApp.Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
                BlankApp.Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // The property and the setting are both reset, so the view and the next
                // UpdateControlRegion agree that the spectrum is off.
                SpectrumOnOff = false;
                BlankApp.Properties.Settings.Default.SpectrumOnOff = false;
                string message = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(message, caption, false);
            }
        }

        /// <summary>
        /// The H value is sent under the low-pass frequency id, using channel byte 0 and writing
        /// only the left channel's store. Setting PEQ_N to 200 moves the band index outside
        /// SelectedToItem's window, so SelectedItem does not change.
        /// </summary>
        private void H_VALChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.L].H_VAL = EQParam.H_VAL;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                CommunicationFactory.communication.SendCommand(chanels, (byte)MusicLeftParameterId.LowPassFrequency, [(ushort)EQParam.H_VAL], ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Takes the same path as H_VALChanged, with the low-pass type id.
        /// </summary>
        private void HTypeChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.L].HType = EQParam.HType;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                CommunicationFactory.communication.SendCommand(chanels, (byte)MusicLeftParameterId.LowPassType, [(ushort)EQParam.HType], ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// The L value is sent under the high-pass frequency id. PEQ_N = 100 is just outside
        /// SelectedToItem's 0–99 window, so SelectedItem keeps its band.
        /// </summary>
        private void L_VALChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.L].L_VAL = EQParam.L_VAL;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                CommunicationFactory.communication.SendCommand(chanels, (byte)MusicLeftParameterId.HighPassFrequency, [(ushort)EQParam.L_VAL], ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Takes the same path as L_VALChanged, with the high-pass type id.
        /// </summary>
        private void LTypeChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.L].LType = EQParam.LType;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte chanels = 0x00;
                CommunicationFactory.communication.SendCommand(chanels, (byte)MusicLeftParameterId.HighPassType, [(ushort)EQParam.LType], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Reverses the level-event mapping: a pitch shift of -7 is sent as 0, and +3 is sent as
        /// 10.
        /// </summary>
        private void PitchShiftChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            GlobalParameter.Instance.MusicParameters.PitchShift = MusicParameters.PitchShift;
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                CommunicationFactory.communication.SendCommand(channels, MusicLeftParameterId.PitchShift, [(ushort)(MusicParameters.PitchShift + 7)], ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Stores the new choice, then loads the bound gain from that input's saved volume while
        /// IsChanged is false, so a gain handler run meanwhile returns early. It then sends the
        /// choice number. Choice 0 (Auto) leaves MusicGain unchanged.
        /// </summary>
        private void MusicInputChoiceChanged()
        {
            if (IsChanged == false)
            {
                return;
            }
            IsChanged = false;
            GlobalParameter.Instance.MusicParameters.MusicInputChoice = MusicParameters.MusicInputChoice;
            switch (MusicParameters.MusicInputChoice)
            {
                case 1:
                    MusicGain = GlobalParameter.Instance.MusicParameters.AnalogInput1Volume;
                    break;
                case 2:
                    MusicGain = GlobalParameter.Instance.MusicParameters.AnalogInput2Volume;
                    break;
                case 3:
                    MusicGain = GlobalParameter.Instance.MusicParameters.OpticalFiberVolume;
                    break;
                case 4:
                    MusicGain = GlobalParameter.Instance.MusicParameters.BluetoothInputVolume;
                    break;
                case 5:
                    MusicGain = GlobalParameter.Instance.MusicParameters.USBtoothInputVolume;
                    break;
                default:
                    break;
            }
            // Only the choice is sent here. The gain value is not resent on an input switch.
            if (CommunicationFactory.communication.IsOnline == true)
            {
                byte channels = 0x00;
                CommunicationFactory.communication.SendCommand(channels, MusicLeftParameterId.MusicInputChoice, [(ushort)MusicParameters.MusicInputChoice], ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
    }
}
