/*
 * Drives the microphone settings page. It keeps the page's equalizer in EQParam and its microphone
 * settings in MicrophoneParameters. Each user edit is copied into the shared stores
 * GlobalParameter.Instance.AllEQParam and MicrophoneParameters[0]/[1], and is sent to the device
 * with SendCommand when the link is online. The link mode in MicrophoneParameters.MicStereoSync
 * picks the targets: 2 edits the MIC2 store, 1 edits MIC1, and 0 edits both stores while sending
 * to MIC1. UpdateControlRegion, delivered through the aggregator under the key MicView, reloads
 * the page from the stores through UpdateData. While IsChanged is false the guarded handlers
 * ignore the bound changes that such loads cause.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Service;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using BespokeFusion;
using System.Windows;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// The microphone shown is chosen at run time from the menu entry passed to UpdateControlRegion
    /// and from the link mode. The same view model can therefore show MIC1, MIC2 or both linked.
    /// </summary>
    public class MicViewModel : BindableBase
    {
        /// <summary>
        /// Page copy of the equalizer. The band handlers read the new value from here, sometimes
        /// round it back in place, and then copy it to AllEQParam.
        /// </summary>
        private EQModel eQParam;

        /// <summary>
        /// Gate for the change handlers. While it is false, the handlers that check it return at
        /// once, so values set by code (page load, reset, rounding inside a handler) are not echoed
        /// to the stores or the device. Code that clears it must set it back to true, or those
        /// handlers stay silent.
        /// </summary>
        public bool IsChanged { get; set; }

        /// <summary>
        /// Prism event aggregator. It carries UpdateChatViewEvent, ShowSpectrumEvent,
        /// NavigationEvent and the page-load subscription.
        /// </summary>
        public IEventAggregator Aggregator { get; }

        /// <summary>
        /// Replacing the whole EQParam object does not move the ItemChanged handler attached in the
        /// constructor to the new band list.
        /// </summary>
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged(nameof(EQParam)); }
        }
        /// <summary>
        /// Zero-based selected band. It starts at -1, meaning no band. The filter handlers set 100
        /// for the low filter and 200 for the high filter. Both lie outside the band range, so
        /// SelectedItem keeps its previous band while SetPEQColor still receives the number.
        /// </summary>
        private int pEQ_N=-1;
        public int PEQ_N
        {
            get { return pEQ_N; }
            // SelectedItem is resolved before the colour call and the change notice, so listeners
            // to PEQ_N see the matching band already selected.
            set
            {
                pEQ_N = value;
                SelectedToItem();
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged(nameof(PEQ_N));
            }
        }
        public int CurrentChannal { get; set; } = -1;
        private ISoundCaptureSerive soundCaptureSerive;
        #region Command
        /// <summary>
        /// Takes no parameter; it acts on the current SpectrumOnOff, which the page has set
        /// beforehand.
        /// </summary>
        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }
        /// <summary>
        /// The object-typed band commands expect a 1-based band number whose ToString parses as an
        /// integer. A null parameter is ignored.
        /// </summary>
        public DelegateCommand<object> GainValueChangedCommand { get; set; }

        public DelegateCommand<object> PEQ_TChangedCommand { get; set; }
        public DelegateCommand<object> FreqValueChangedCommand { get; set; }
        public DelegateCommand<object> QValueChangedCommand { get; set; }
        public DelegateCommand LTypeChangedCommand { get; set; }
        public DelegateCommand L_VALChangedCommand { get; set; }
        public DelegateCommand HTypeChangedCommand { get; set; }
        public DelegateCommand H_VALChangedCommand { get; set; }

        public DelegateCommand ResetChangedCommand { get; set; }
        public DelegateCommand ByPassChangedCommand { get; set; }

        //本振抑制，噪门阈值，启动时间，启动电平，releas时间，动态比, 
        public DelegateCommand HowlingSuppressionChangedCommand { get; set; }
        public DelegateCommand NoiseGateThresholdLevelChangedCommand { get; set; }
        public DelegateCommand StartTimeChangedCommand { get; set; }
        public DelegateCommand StartupLevelChangedCommand { get; set; }
        public DelegateCommand RealseTimeChangedCommand { get; set; }
        public DelegateCommand DynamicRatioChangedCommand { get; set; }


        /// <summary>
        /// Takes no parameter; the new link mode is read from MicrophoneParameters.MicStereoSync.
        /// </summary>
        public DelegateCommand MicStereoSyncCommand { get; set; }
        public DelegateCommand MicInputGainChangedCommand { get; set; }

        public DelegateCommand CaptureSpectrumCommand { get; set; }

        public DelegateCommand PhaseChangedCommand { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Starts from the saved setting. UpdateControlRegion reads the setting again each time the
        /// page is shown.
        /// </summary>
        private bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value; RaisePropertyChanged(nameof(SpectrumOnOff)); }
        }
        private bool isCapture;
        /// <summary>
        /// CaptureSpectrum pauses the service when this is true and restarts it when false, then
        /// saves the value to the CaptureSpectrum setting.
        /// </summary>
        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged(nameof(IsCapture)); }
        }
        private GFQModel selectedItem;

        /// <summary>
        /// Band object for the selected band. Only SelectedToItem sets it, and only when PEQ_N is
        /// between 0 and 99.
        /// </summary>
        public GFQModel SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; RaisePropertyChanged(nameof(SelectedItem)); }
        }
        /// <summary>
        /// Hidden by default. UpdateControlRegion shows it only when
        /// GlobalParameter.Instance.IsShowPhase is 1.
        /// </summary>
        private Visibility micPhaseVisibility = Visibility.Collapsed;
        public Visibility MicPhaseVisibility
        {
            get { return micPhaseVisibility; }
            set { micPhaseVisibility = value; RaisePropertyChanged(nameof(MicPhaseVisibility)); }
        }

        /// <summary>
        /// Page copy of the microphone settings, including the link mode. The stored copies per
        /// microphone are GlobalParameter.Instance.MicrophoneParameters[0] and [1].
        /// </summary>
        private MicrophoneModel _MicrophoneParameters;

        public MicrophoneModel MicrophoneParameters
        {
            get { return _MicrophoneParameters; }
            set { _MicrophoneParameters = value; RaisePropertyChanged(nameof(MicrophoneParameters)); }
        }

        #endregion

        /// <summary>
        /// Builds the page equalizer and names it MicView. That name is the payload of
        /// UpdateChatViewEvent and the capture ModuleName. The constructor then hooks band changes
        /// and registers UpdateControlRegion for page loads under the same key. IsChanged is set to
        /// true last, so the guarded handlers only act once setup is complete.
        /// </summary>
        public MicViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            MicrophoneParameters = new MicrophoneModel();
            this.EQParam = GlobalParameter.Instance.CreateEQParam(20, GlobalParameter.Instance.frequencies, 2, 2);
            EQParam.Name = "MicView";
            // Any change reported by the band list publishes UpdateChatViewEvent. MicStereoSync
            // detaches this handler around its bulk reload.
            EQParam.GFQT.ItemChanged += GFQT_ItemChanged;
            #region DelegateCommand
            this.HowlingSuppressionChangedCommand = new DelegateCommand(HowlingSuppressionChanged);
            this.NoiseGateThresholdLevelChangedCommand = new DelegateCommand(NoiseGateThresholdLevelChanged);
            this.ResetChangedCommand = new DelegateCommand(ResetChanged);
            this.ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            this.StartTimeChangedCommand = new DelegateCommand(StartTimeChanged);
            this.StartupLevelChangedCommand = new DelegateCommand(StartupLevelChanged);
            this.RealseTimeChangedCommand = new DelegateCommand(RealseTimeChanged);
            this.DynamicRatioChangedCommand = new DelegateCommand(DynamicRatioChanged);


            this.GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            this.PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            this.FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            this.QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            this.LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            this.L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            this.HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            this.H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            this.MicStereoSyncCommand = new DelegateCommand(MicStereoSync);
            this.MicInputGainChangedCommand = new DelegateCommand(MicInputGainChanged);
            this.CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            this.OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            this.PhaseChangedCommand = new DelegateCommand(PhaseChanged);
            #endregion
            this.Aggregator.UpdateControlRegion(UpdateControlRegion, "MicView");

            IsChanged = true;

        }

        /// <summary>
        /// Forwards band changes as UpdateChatViewEvent with the page's EQ name, so subscribers for
        /// that name can redraw.
        /// </summary>
        private void GFQT_ItemChanged(object source, EventArgs args)
        {
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
        }

        /// <summary>
        /// Copies the phase to one stored microphone set in separate mode, or to both when linked.
        /// When online, it then sends the Phase value with no offset to MIC2 for mode 2 and to MIC1
        /// otherwise.
        /// </summary>
        private void PhaseChanged()
        {
            if (!IsChanged) return;

            // Maps the link mode to a store index: mode 2 gives 1, and modes 1 and 0 give 0. The
            // index is used only when the mode is not 0.
            int micIndex = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[micIndex].Phase = MicrophoneParameters.Phase;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].Phase = MicrophoneParameters.Phase;
                GlobalParameter.Instance.MicrophoneParameters[1].Phase = MicrophoneParameters.Phase;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // The device target follows the same rule as the store index: MIC2 for mode 2,
                // MIC1 for modes 1 and 0.
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.Phase;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { MicrophoneParameters.Phase }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The 0 to 99 range check keeps the initial -1 and the filter markers 100 and 200 from
        /// indexing the band list. It reads the backing field, which the PEQ_N setter has already
        /// assigned.
        /// </summary>
        private void SelectedToItem()
        {
            if (EQParam != null && PEQ_N >= 0 && PEQ_N < 100)
                SelectedItem = EQParam.GFQT[pEQ_N];
        }
        /// <summary>
        /// Runs when the aggregator delivers a MicView page load. IsChanged is cleared first, so
        /// the properties set here and inside UpdateData do not echo back. The menu name carries
        /// the microphone number after its first three characters. For a name such as Mic2,
        /// Substring(3) gives "2" and micNumber is 2. A name without a number there makes int.Parse
        /// throw.
        /// </summary>
        private void UpdateControlRegion(MenuModel obj)
        {
            IsChanged = false;
            int micNumber = int.Parse(obj.ModedulName.Substring(3));
            // Re-reads the spectrum switch, and points the capture service at this page's EQ name
            // when the switch is on.
            SpectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
                soundCaptureSerive.ModuleName = EQParam.Name;
            // The capture toggle is restored from its saved setting.
            IsCapture = Properties.Settings.Default.CaptureSpectrum;
            // The link mode is stored only on MicrophoneParameters[0]. When the microphones are
            // separate, opening a page switches the mode to that page's channel, so it becomes 1
            // or 2 to match the menu entry, and is stored back for copy and paste. Linked mode
            // stays 0 on either page.
            MicrophoneParameters.MicStereoSync = GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                MicrophoneParameters.MicStereoSync = micNumber;
                GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync = micNumber;
            }
            // UpdateData sets IsChanged back to true when it finishes, so the phase visibility
            // below is assigned with the gate already open. The final assignment is kept for the
            // case where UpdateData changes.
            UpdateData();
            // The phase control is shown only when IsShowPhase is exactly 1; any other value hides
            // it.
            MicPhaseVisibility = 1 == GlobalParameter.Instance.IsShowPhase ? Visibility.Visible : Visibility.Collapsed;
            IsChanged = true;
        }
        /// <summary>
        /// With the spectrum switch off, it forces IsCapture back to false and shows a localized
        /// error. NLogConfig.Lang 0 picks the Chinese text and any other value the English text.
        /// When the service is not started, nothing is paused, resumed or saved. An exception from
        /// the service shows an error message instead of propagating.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string msg = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string tit = NLogConfig.Lang == 0 ? "错误" : "Error";
                    MaterialMessageBox.ShowError(msg, tit, false);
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
                    // The toggle is saved only after Pause or ReStart returns without throwing.
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }

            }
            catch (Exception)
            {               
                string msg = NLogConfig.Lang==0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string tit = NLogConfig.Lang==0 ? "错误" : "Error";
                MaterialMessageBox.ShowError(msg, tit, false);
            }
        }
        /// <summary>
        /// Applies SpectrumOnOff. When on, it sets the capture module name before Start. When off,
        /// it clears the capture toggle, stops the service and saves the cleared toggle. Both paths
        /// then save SpectrumOnOff and publish ShowSpectrumEvent with it.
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
                // Any failure, including a failed Start, leaves the switch off both in the page
                // and in the settings. The ShowSpectrumEvent publish is skipped when an earlier
                // step throws.
                SpectrumOnOff = false;
                Properties.Settings.Default.SpectrumOnOff = false;
                string msg =NLogConfig.Lang==0 ? "找不到录音设备" : "Recording device not found.";
                string tit = NLogConfig.Lang == 0 ? "错误" : "Error";

                MaterialMessageBox.ShowError(msg, tit, false);

            }

        }
        /// <summary>
        /// Snaps the band gain to steps of 0.2, mirrors it to the store(s), and sends it when
        /// online. IsChanged is cleared around the rounded write into EQParam. If that write raises
        /// the command again, the repeat call returns early.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null || !IsChanged) return;
            IsChanged = false;
            // Band numbers arrive 1-based: a parameter of 3 selects band index 2 and also updates
            // SelectedItem through the PEQ_N setter.
            this.PEQ_N = Convert.ToInt32(num.ToString())-1;
            double gain = EQParam.GFQT[PEQ_N].Gain;
            // Example: 3.13 / 0.2 = 15.65, which rounds to 16, giving 3.2. Math.Round uses
            // banker's rounding by default, so exact halves go to the even step.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(gain / 0.2) * 0.2);


            // In separate mode only the store for the shown microphone changes. When linked, both
            // stores get the same value, which keeps MIC1 and MIC2 equal.
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                AudioChannels index = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                GlobalParameter.Instance.AllEQParam[index].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                // The device value is the gain offset by 24 and counted in 0.2 steps. A gain of
                // -24 sends 0, a gain of 0 sends 120, and 3.2 sends 136.
                ushort gainValue = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);
                AudioChannels mId = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                // Each band owns five consecutive sub ids starting at PEQ1_Gain, so band index 2
                // uses PEQ1_Gain + 10. The Q, S, frequency and type handlers use the same stride
                // of 5 from their own first id.
                byte subId = (byte)((byte)MICParameterId.PEQ1_Gain + PEQ_N * 5);
                CommunicationFactory.communication.SendCommand(mId, subId, new ushort[] { gainValue }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// The page band has a single Q slot. It is stored as Q for peaking bands (type 0 or PEQ)
        /// and as S for any other type. Only the S value is capped at 2. The sub id follows the
        /// stored field: PEQ1_Q or PEQ1_S plus five per band.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            IsChanged = false;
            this.PEQ_N = Convert.ToInt32(obj.ToString())-1;
            // Rounds to one decimal: 0.74 becomes 0.7 and 1.25 becomes 1.2 under banker's
            // rounding, float error aside.
            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round(EQParam.GFQT[PEQ_N].QValue / 0.1) * 0.1);
            byte subIndex;
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == (int)GQFType.PEQ)
            {
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                }
                subIndex = (byte)((byte)MICParameterId.PEQ1_Q + PEQ_N * 5);
            }
            else
            {
                // Example: an entry of 3.5 on a shelf band is written back to the page as 2, and 2
                // is what gets stored and sent.
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                }
                subIndex = (byte)((byte)MICParameterId.PEQ1_S + PEQ_N * 5);
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                // Sent as tenths: 1.5 becomes 15, and a capped S of 2 becomes 20. The inner
                // rounding to one decimal settles float error before the multiply by 10.
                ushort Q = (ushort)Math.Round((float)Math.Round(EQParam.GFQT[PEQ_N].QValue, 1) * 10);
                AudioChannels mId = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                CommunicationFactory.communication.SendCommand(mId, subIndex, new ushort[] { Q }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// Unlike gain and Q, the frequency is not rounded, IsChanged is not cleared, and nothing
        /// is written back to EQParam. The value is sent through a ushort cast, which keeps only
        /// its integer part.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            this.PEQ_N = Convert.ToInt32(obj.ToString())-1;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                GlobalParameter.Instance.AllEQParam[channel].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                AudioChannels mId = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                byte suId = (byte)((byte)MICParameterId.PEQ1_Freq + PEQ_N * 5);
                CommunicationFactory.communication.SendCommand(mId, suId, new ushort[] { (ushort)EQParam.GFQT[PEQ_N].Freq }, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Stores the new filter type, then refills the page band's Q slot from the store. The slot
        /// shows the stored S for LSH and HSH and the stored Q for other types, so switching type
        /// shows the value kept for that field.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged) return;
            this.PEQ_N = Convert.ToInt32(obj.ToString())-1;
            // One variable serves as both store key and device target: MIC2 for mode 2, MIC1
            // otherwise.
            AudioChannels index = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[index].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            }

            if (EQParam.GFQT[PEQ_N].PEQ_T == (int)GQFType.LSH || EQParam.GFQT[PEQ_N].PEQ_T == (int)GQFType.HSH)//如果当前通道的PEQ类型为LSH或者HSH，那么Q值对应的位置替换为S值
            {
                // In linked mode the slot is refilled from the MIC1 store. The lines above have
                // just written the same type to both stores.
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[index].GFQT[PEQ_N].SValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].SValue;
                }

            }
            else
            {
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[index].GFQT[PEQ_N].QValue;
                }
                else
                {
                    EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[PEQ_N].QValue;
                }
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                // The type is sent under PEQ1_PET with the stride of five per band, as its plain
                // numeric value.
                byte subIndex = (byte)((byte)MICParameterId.PEQ1_PET + PEQ_N * 5);
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)EQParam.GFQT[PEQ_N].PEQ_T }, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Sets the high-filter marker 200 in PEQ_N, which leaves SelectedItem unchanged. H_VAL
        /// belongs to EQParam itself and not to a band in GFQT, so UpdateChatViewEvent is published
        /// here directly. The value is sent under HighSlopeFrequency through a ushort cast.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);


            if (MicrophoneParameters.MicStereoSync != 0)
            {
                AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                GlobalParameter.Instance.AllEQParam[channel].H_VAL = EQParam.H_VAL;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].H_VAL = EQParam.H_VAL;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].H_VAL = EQParam.H_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                AudioChannels mId = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                byte suId = (byte)MICParameterId.HighSlopeFrequency;
                CommunicationFactory.communication.SendCommand(mId, suId, new ushort[] { (ushort)EQParam.H_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Same flow as H_VALChanged, applied to the high filter mode and sent under HighSlopeMode
        /// as its numeric value.
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            AudioChannels index = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[index].HType = EQParam.HType;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].HType = EQParam.HType;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].HType = EQParam.HType;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte suId = (byte)MICParameterId.HighSlopeMode;
                CommunicationFactory.communication.SendCommand(index, suId, new ushort[] { (ushort)EQParam.HType }, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Low filter counterpart of H_VALChanged. It uses the marker 100 and the
        /// LowFilterFrequency sub id, and sends the value through a ushort cast.
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                GlobalParameter.Instance.AllEQParam[channel].L_VAL = EQParam.L_VAL;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].L_VAL = EQParam.L_VAL;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].L_VAL = EQParam.L_VAL;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                AudioChannels mId = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                byte suId = (byte)MICParameterId.LowFilterFrequency;
                CommunicationFactory.communication.SendCommand(mId, suId, new ushort[] { (ushort)EQParam.L_VAL }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Low filter type, following the same flow and sent under LowFilterType as its numeric
        /// value.
        /// </summary>
        private void LTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            AudioChannels index = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.AllEQParam[index].LType = EQParam.LType;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].LType = EQParam.LType;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].LType = EQParam.LType;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte subIndex = (byte)MICParameterId.LowFilterType;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)EQParam.LType }, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// The bypass flag is mirrored to the store(s) and sent under BypassEnable as 1 for on and
        /// 0 for off.
        /// </summary>
        private void ByPassChanged()
        {

            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                GlobalParameter.Instance.AllEQParam[channel].ByBass = EQParam.ByBass;
            }
            else
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].ByBass = EQParam.ByBass;
                GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].ByBass = EQParam.ByBass;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte suId = (byte)MICParameterId.BypassEnable;
                CommunicationFactory.communication.SendCommand(index, suId, new ushort[] { (ushort)(EQParam.ByBass ? 1 : 0) }, ReadWriteEnums.WriteCtl);
            }

        }
        /// <summary>
        /// Resets every band from 0 to AmountOfDot - 1 to a flat peaking band: Q and S of 1, gain
        /// 0, type PEQ and the default frequency from frequencies1. This happens in the page copy
        /// and in the store(s) picked by the link mode. The high and low filters and bypass are
        /// left unchanged. The handler has no IsChanged guard and clears the flag itself while it
        /// writes.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1f;
                EQParam.GFQT[i].SValue = 1f;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = (int)GQFType.PEQ;
                // frequencies1 must hold at least AmountOfDot entries, or the index throws partway
                // through the reset.
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.frequencies1[i];
                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    AudioChannels channel = MicrophoneParameters.MicStereoSync == 2 ? AudioChannels.MIC2 : AudioChannels.MIC1;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[i].QValue = 1f;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[i].SValue = 1f;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[i].PEQ_T = (int)GQFType.PEQ;
                    GlobalParameter.Instance.AllEQParam[channel].GFQT[i].Freq = GlobalParameter.Instance.frequencies1[i];
                }
                else
                {
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].QValue = 1f;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].SValue = 1f;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].PEQ_T = (int)GQFType.PEQ;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Freq = GlobalParameter.Instance.frequencies1[i];

                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].QValue = 1f;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].SValue = 1f;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Gain = 0;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].PEQ_T = (int)GQFType.PEQ;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Freq = GlobalParameter.Instance.frequencies1[i];
                }

            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                // The device gets one EqualizerReset command instead of a write per band. Its sub
                // id is MICB for mode 2 and MICA otherwise, so in linked mode the MICA reset is
                // sent.
                byte index1 = MicrophoneParameters.MicStereoSync == 2 ? (byte)EqualizerResetParameterId.MICB : (byte)EqualizerResetParameterId.MICA;
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, index1, new ushort[] { 1 }, ReadWriteEnums.WriteCtl);
            }

            IsChanged = true;
        }
        /// <summary>
        /// Loads the page from the store(s) selected by the link mode. Mode 0 first makes MIC2 a
        /// copy of MIC1 (bands, filters, bypass, and microphone set [0] into [1]) and then loads
        /// MIC1 into the page. Mode 1 loads MIC1 and mode 2 loads MIC2, leaving the other store
        /// unchanged. Any other mode value loads nothing, but IsChanged is still set back to true.
        /// </summary>
        private void UpdateData()
        {
            IsChanged = false;
            switch (MicrophoneParameters.MicStereoSync)
            {
                case 0:
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {

                        GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].QValue;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].SValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].SValue;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Gain;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].PEQ_T;
                        GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Freq;

                        // The type is loaded first because it decides which stored field fills the
                        // Q slot: S for LSH and HSH, Q otherwise. This matches how QValueChanged
                        // stores the slot.
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == (int)GQFType.LSH || EQParam.GFQT[i].PEQ_T == (int)GQFType.HSH)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Freq;
                    }
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].H_VAL;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].HType;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].L_VAL;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].LType;
                    GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].ByBass;
                    EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].H_VAL;
                    EQParam.HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].HType;
                    EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].L_VAL;
                    EQParam.LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].LType;
                    EQParam.ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].ByBass;
                    // CopyPropertiesIgnoringAttribute is called with the stored set as the first
                    // argument. Here the first call fills set [1] from set [0], and the second
                    // loads set [0] into the page.
                    GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[0], GlobalParameter.Instance.MicrophoneParameters[1]);
                    GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[0], MicrophoneParameters);

                    break;
                case 1:
                    // Separate mode for the first microphone reads only from the MIC1 store and
                    // microphone set [0].
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == (int)GQFType.LSH || EQParam.GFQT[i].PEQ_T == (int)GQFType.HSH)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].GFQT[i].Freq;
                    }
                    EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].H_VAL;
                    EQParam.HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].HType;
                    EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].L_VAL;
                    EQParam.LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].LType;
                    EQParam.ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC1].ByBass;
                    GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[0], MicrophoneParameters);
                    break;
                case 2:
                    // Separate mode for the second microphone reads only from the MIC2 store and
                    // microphone set [1].
                    for (int i = 0; i < EQParam.AmountOfDot; i++)
                    {
                        EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].PEQ_T;
                        if (EQParam.GFQT[i].PEQ_T == (int)GQFType.LSH || EQParam.GFQT[i].PEQ_T == (int)GQFType.HSH)
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].SValue;
                        }
                        else
                        {
                            EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].QValue;
                        }
                        EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Gain;
                        EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].GFQT[i].Freq;
                    }
                    EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].H_VAL;
                    EQParam.HType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].HType;
                    EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].L_VAL;
                    EQParam.LType = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].LType;
                    EQParam.ByBass = GlobalParameter.Instance.AllEQParam[AudioChannels.MIC2].ByBass;
                    GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.MicrophoneParameters[1], MicrophoneParameters);
                    break;
            }
            IsChanged = true;
        }
        /// <summary>
        /// Applies a link mode chosen on the page, with no IsChanged guard. The band hook is
        /// detached during UpdateData, so the reload does not publish through GFQT_ItemChanged, and
        /// an explicit UpdateChatViewEvent is published after it. The device is told through
        /// SyncToMICB on MIC1: 1 when linked, 0 when separate.
        /// </summary>
        private void MicStereoSync()
        {
            EQParam.GFQT.ItemChanged -= GFQT_ItemChanged;
            UpdateData();
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            EQParam.GFQT.ItemChanged += GFQT_ItemChanged;
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = (byte)AudioChannels.MIC1;
                CommunicationFactory.communication.SendCommand(index, MICParameterId.SyncToMICB, new ushort[] { MicrophoneParameters.MicStereoSync == 0 ? (ushort)1 : (ushort)0 }, ReadWriteEnums.WriteCtl);
            }
            // In separate mode, NavigationEvent requests the Mic1 or Mic2 page that matches the
            // mode.
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                string name = MicrophoneParameters.MicStereoSync == 2 ? "Mic2" : "Mic1";
                Aggregator.GetEvent<NavigationEvent>().Publish(name);
            }
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            // The mode is saved on microphone set [0] last. UpdateControlRegion reads it only from
            // set [0].
            GlobalParameter.Instance.MicrophoneParameters[0].MicStereoSync = MicrophoneParameters.MicStereoSync;
        }
        /// <summary>
        /// Limiter startup level, mirrored like the other settings and sent with an offset of 50. A
        /// level of -20 sends 30.
        /// </summary>
        private void StartupLevelChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;



            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterStartupLevel = MicrophoneParameters.LimiterStartupLevel;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.STARTUP_LEVEL;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)(MicrophoneParameters.LimiterStartupLevel + 50) }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Limiter start time, sent under START_ATTACK_TIME with no cast or offset.
        /// </summary>
        private void StartTimeChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterStartTime = MicrophoneParameters.LimiterStartTime;
            }
            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.START_ATTACK_TIME;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (MicrophoneParameters.LimiterStartTime) }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Limiter release time, sent under RELEAS_TIME with no cast or offset.
        /// </summary>
        private void RealseTimeChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterRealseTime = MicrophoneParameters.LimiterRealseTime;
            }

            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.RELEAS_TIME;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { MicrophoneParameters.LimiterRealseTime }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// The stored ratio is the value itself. The device instead gets the position in
        /// ValuesTab.RadatTab that FindClosestIndex returns for that value.
        /// </summary>
        private void DynamicRatioChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
                GlobalParameter.Instance.MicrophoneParameters[1].LimiterCompressionRatio = MicrophoneParameters.LimiterCompressionRatio;
            }

            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.COMPRESSION_RATIO;
                ushort ratioIndex = (ushort)GlobalParameter.Instance.FindClosestIndex(MicrophoneParameters.LimiterCompressionRatio, ValuesTab.RadatTab);
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { ratioIndex }, ReadWriteEnums.WriteCtl);
            }
        }
        /// <summary>
        /// Noise gate threshold, sent with an offset of 90. A threshold of -60 sends 30.
        /// </summary>
        private void NoiseGateThresholdLevelChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;

            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
                GlobalParameter.Instance.MicrophoneParameters[1].NoiseGateThresholdLevel = MicrophoneParameters.NoiseGateThresholdLevel;
            }

            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.NoiseGateThresholdLevel;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)(MicrophoneParameters.NoiseGateThresholdLevel + 90) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Howling suppression setting, sent under HowlingSuppression through a ushort cast with no
        /// offset.
        /// </summary>
        private void HowlingSuppressionChanged()
        {
            if (!IsChanged) return;
            int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;
            if (MicrophoneParameters.MicStereoSync != 0)
            {
                GlobalParameter.Instance.MicrophoneParameters[i].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
            }
            else
            {
                GlobalParameter.Instance.MicrophoneParameters[0].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
                GlobalParameter.Instance.MicrophoneParameters[1].HowlingSuppression = MicrophoneParameters.HowlingSuppression;
            }

            if (CommunicationFactory.communication.IsOnline)//如果在线
            {
                byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                byte subIndex = (byte)MICParameterId.HowlingSuppression;
                CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)MicrophoneParameters.HowlingSuppression }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Snaps the input gain to steps of 0.5 with IsChanged cleared, so the rounded write does
        /// not re-enter this handler. It then mirrors and sends the value. Both the normal path and
        /// the catch path reopen IsChanged, so a failed send does not leave the page's handlers
        /// disabled.
        /// </summary>
        private void MicInputGainChanged()
        {
            if (!IsChanged) return;
            IsChanged = false;
            try
            {
                int i = MicrophoneParameters.MicStereoSync == 2 ? 1 : 0;
                // Example: 6.3 / 0.5 = 12.6, which rounds to 13, giving 6.5.
                MicrophoneParameters.MicInputGain = Math.Round(MicrophoneParameters.MicInputGain / 0.5) * 0.5;

                if (MicrophoneParameters.MicStereoSync != 0)
                {
                    GlobalParameter.Instance.MicrophoneParameters[i].MicInputGain = MicrophoneParameters.MicInputGain;
                }
                else
                {
                    GlobalParameter.Instance.MicrophoneParameters[0].MicInputGain = MicrophoneParameters.MicInputGain;
                    GlobalParameter.Instance.MicrophoneParameters[1].MicInputGain = MicrophoneParameters.MicInputGain;
                }

                if (CommunicationFactory.communication.IsOnline)//如果在线
                {
                    byte index = MicrophoneParameters.MicStereoSync == 2 ? (byte)AudioChannels.MIC2 : (byte)AudioChannels.MIC1;
                    byte subIndex = (byte)MICParameterId.MicInputGain;
                    // Sent as (gain + 10) / 0.5: -10 sends 0, 0 sends 20, and 6.5 sends 33.
                    CommunicationFactory.communication.SendCommand(index, subIndex, new ushort[] { (ushort)Math.Round((MicrophoneParameters.MicInputGain + 10) / 0.5) }, ReadWriteEnums.WriteCtl);
                }
                IsChanged = true;
            }
            catch (Exception)
            {
                // Any exception in the store writes or the send is logged and otherwise dropped.
                // The page keeps the rounded value even if the device was not updated.
                App.logger.Error("MICA 输入增益 发送出错");
                IsChanged = true;
            }
        }
    }
}
