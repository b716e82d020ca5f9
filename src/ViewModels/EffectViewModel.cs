/*
 * View model for an effect editor that keeps one on-screen equalizer (EQParam) and two effect
 * parameter sets (EchoParameters, ReverbParameters) in step with the shared store in
 * GlobalParameter.Instance. When the link is online, it also keeps them in step with the device
 * through CommunicationFactory.communication. EffectMode picks the target: 0 is the ECHOA section
 * with Effect1Parameters[0], 1 is ECHOB with Effect1Parameters[1], and 2 is REVERB with
 * Effect2Parameters[0]. Most edit handlers check IsChanged, write the edited value into the
 * matching global slot, then send one WriteCtl command made of a section, a parameter id and a
 * single ushort value. EffectModeChanged runs the other way, loading the stored section into the
 * bound models with IsChanged cleared, while the spectrum commands drive the sound capture service
 * and persist their switches in Settings.Default.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.helps;
using BlankApp.Link;
using BlankApp.Models;
using BlankApp.Properties;
using BlankApp.Service;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Windows.Controls;

namespace BlankApp.ViewModels
{
    public class EffectViewModel : BindableBase
    {
        private EQModel eQParam;
        private ISoundCaptureSerive soundCaptureSerive;
        private int effectMode;
        private bool isCapture;

        /// <summary>
        /// Gate for the edit handlers: while false they return without touching the store or the
        /// device. Methods that load or rewrite bound values clear it first and set it back to true
        /// at the end, so a handler called in between returns at its guard instead of treating the
        /// written value as a user edit.
        /// </summary>
        public bool IsChanged{get;set;}

        public IEventAggregator Aggregator { get; }

        /// <summary>
        /// Bound equalizer for whichever section EffectMode selects; its GFQT entries, one per
        /// band, are loaded from and written back to GlobalParameter.Instance.AllEQParam[section].
        /// </summary>
        public EQModel EQParam
        {
            get { return eQParam; }
            set { eQParam = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Setting the mode only raises the change; the bound models are reloaded for the new
        /// section when EffectModeCommand runs EffectModeChanged.
        /// </summary>
        public int EffectMode
        {
            get { return effectMode; }
            set { effectMode = value; RaisePropertyChanged(); }
        }

        private int pEQ_N = -1;

        /// <summary>
        /// Band being edited, zero-based (the command parameter minus one). The L_VAL and LType
        /// handlers set it to 100 and the H_VAL and HType handlers to 200 instead of a band index.
        /// The setter passes the value together with EQParam to GQFTColor.SetPEQColor.
        /// </summary>
        public int PEQ_N
        {
            get { return pEQ_N; }
            set { 
                pEQ_N = value;
                GQFTColor.SetPEQColor(EQParam, value); 
                RaisePropertyChanged(); 
            }
        }

        public bool IsCapture
        {
            get { return isCapture; }
            set { isCapture = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Starts from the persisted switch; UpdateControlRegion reads it again each time the
        /// region is updated.
        /// </summary>
        private bool spectrumOnOff = Settings.Default.SpectrumOnOff;

        public bool SpectrumOnOff
        {
            get { return spectrumOnOff; }
            set { spectrumOnOff = value;RaisePropertyChanged(); }
        }

        public int CurrentChannal { get; set; } = -1;

        public DelegateCommand OpenOrCloseSpectrumCommand { get; set; }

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
        public DelegateCommand CaptureSpectrumCommand { get; set; }
        public DelegateCommand EffectModeCommand { get; set; }

        public DelegateCommand EchoVolumeChangedCommand{ get; set; }
        public DelegateCommand EchoDirectSoundChangedCommand{ get; set; }
        public DelegateCommand EchoPreDelayChangedCommand{ get; set; }
        public DelegateCommand EchoDelayTimeChangedCommand{ get; set; }
        public DelegateCommand EchoRepeatRatioChangedCommand{ get; set; }
        public DelegateCommand RightChannelPreDelayChangedCommand{ get; set; }
        public DelegateCommand RightChannelDelayChangedCommand{ get; set; }
        public DelegateCommand ReverbVolumeChangedCommand{ get; set; }
        public DelegateCommand ReverbDirectSoundChangedCommand{ get; set; }
        public DelegateCommand ReverbPreDelayChangedCommand{ get; set; }
        public DelegateCommand ReverbTimeChangedCommand{ get; set; }
        public DelegateCommand<Object> PhaseChangedCommand{ get; set; }

        private ECHOModel _EchoParameters;

        public ECHOModel EchoParameters
        {
            get { return _EchoParameters; }
            set { _EchoParameters=value;RaisePropertyChanged();}
        }
        private ReverbModel _ReverbParameters;

        public ReverbModel ReverbParameters
        {
            get { return _ReverbParameters; }
            set { _ReverbParameters = value;RaisePropertyChanged(); }
        }

        /// <summary>
        /// Default frequencies for the seven bands, in band order. The constructor builds EQParam
        /// from them, and ResetChanged restores band i to frequencies[i], so the band count must
        /// not exceed these seven entries.
        /// </summary>
        public int[] frequencies = new int[] { 20, 51, 135, 354, 926, 2420, 6350 };

        public EffectViewModel(IEventAggregator Aggregator, ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;
            EchoParameters = new ECHOModel();
            ReverbParameters = new ReverbModel();
            // Seven bands with the default frequencies; EQParam exists from here on, which the
            // PEQ_N setter relies on.
            EQParam = GlobalParameter.Instance.CreateEQParam(7, frequencies, 8, 8);
            // This name tags the equalizer in UpdateChatViewEvent and is handed to the capture
            // service as ModuleName.
            EQParam.Name = "EffectView";
            // Any change to a band item republishes the name, so subscribers to
            // UpdateChatViewEvent learn that this equalizer changed.
            EQParam.GFQT.ItemChanged += (e, s) =>
            { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name); };
            GainValueChangedCommand = new DelegateCommand<object>(GainValueChanged);
            PEQ_TChangedCommand = new DelegateCommand<object>(PEQ_TChanged);
            FreqValueChangedCommand = new DelegateCommand<object>(FreqValueChanged);
            QValueChangedCommand = new DelegateCommand<object>(QValueChanged);
            LTypeChangedCommand = new DelegateCommand(LTypeChanged);
            L_VALChangedCommand = new DelegateCommand(L_VALChanged);
            HTypeChangedCommand = new DelegateCommand(HTypeChanged);
            H_VALChangedCommand = new DelegateCommand(H_VALChanged);
            CaptureSpectrumCommand = new DelegateCommand(CaptureSpectrum);
            OpenOrCloseSpectrumCommand = new DelegateCommand(OpenOrCloseSpectrum);
            EchoVolumeChangedCommand = new DelegateCommand(EchoVolumeChanged);
            EchoDirectSoundChangedCommand = new DelegateCommand(EchoDirectSoundChanged);
            EchoPreDelayChangedCommand = new DelegateCommand(EchoPreDelayChanged);
            EchoDelayTimeChangedCommand = new DelegateCommand(EchoDelayTimeChanged);
            EchoRepeatRatioChangedCommand = new DelegateCommand(EchoRepeatRatioChanged);
            RightChannelPreDelayChangedCommand = new DelegateCommand(RightChannelPreDelayChanged);
            RightChannelDelayChangedCommand = new DelegateCommand(RightChannelDelayChanged);
            ReverbVolumeChangedCommand = new DelegateCommand(ReverbVolumeChanged);
            ReverbDirectSoundChangedCommand = new DelegateCommand(ReverbDirectSoundChanged);
            ReverbPreDelayChangedCommand = new DelegateCommand(ReverbPreDelayChanged);
            ReverbTimeChangedCommand = new DelegateCommand(ReverbTimeChanged);
            PhaseChangedCommand = new DelegateCommand<object>(PhaseChanged);

            EffectModeCommand = new DelegateCommand(EffectModeChanged);

            ResetChangedCommand = new DelegateCommand(ResetChanged);
            ByPassChangedCommand = new DelegateCommand(ByPassChanged);
            // Hands UpdateControlRegion to Extensions.UpdateControlRegion under the name
            // "EffectView"; that handler is what reloads settings and the current section.
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "EffectView");
        }

        /// <summary>
        /// Handles a phase switch named by the command parameter: "Reverb", "ReverbDirectSound",
        /// "EchoDirectSound" or "EchoPhase". The section follows EffectMode, and for the echo names
        /// the Effect1Parameters slot is 0 for ECHOA and 1 for ECHOB. An unrecognised name leaves
        /// the id and phase at 0, and that pair is still sent when online.
        /// </summary>
        private void PhaseChanged(object obj)
        {
            if (!IsChanged) return;
            var name=obj.ToString();
            byte paramterId = 0;
            ushort phase = 0;
            int channelIndex = 0;
            byte areaIndex = (byte)AudioChannels.ECHOA;
            if (EffectMode == 1)
            {
                areaIndex = (byte)AudioChannels.ECHOB;
                channelIndex = 1;
            }else if (EffectMode == 2)
            {
                areaIndex = (byte)AudioChannels.REVERB;
            }
            switch (name)
            {
                case "Reverb":
                    paramterId = (byte)ReverbParameterId.ReverbPhase;
                    phase= (ushort)ReverbParameters.ReverbPhase; GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase=phase;
                    break;
                case "ReverbDirectSound":
                    paramterId = (byte)ReverbParameterId.ReverbDirectSoundPhase;
                    phase= (ushort)ReverbParameters.ReverbDirectSoundPhase;GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase=phase;
                    break;
                case "EchoDirectSound":
                    // The EchoA-named ids serve both echo sections; areaIndex alone tells ECHOA
                    // from ECHOB, as in the other echo handlers.
                    paramterId = (byte)EchoParameterId.EchoADirectSoundPhase;
                    phase= (ushort)EchoParameters.EchoDirectSoundPhase;GlobalParameter.Instance.Effect1Parameters[channelIndex].EchoDirectSoundPhase= phase;
                    break;
                case "EchoPhase":
                    paramterId = (byte)EchoParameterId.EchoAPhase;
                    phase= (ushort)EchoParameters.EchoPhase;GlobalParameter.Instance.Effect1Parameters[channelIndex].EchoPhase=phase;
                    break;
                default: break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, paramterId, new ushort[] { phase }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Reloads the view from persisted settings and the store. It reads SpectrumOnOff and
        /// CaptureSpectrum from Settings.Default and points the capture service at this equalizer
        /// when the spectrum is on. Then it reloads the section chosen by the current EffectMode,
        /// with IsChanged cleared while this runs.
        /// </summary>
        private void UpdateControlRegion(MenuModel model)
        {
            IsChanged = false;
            SpectrumOnOff = Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }
            IsCapture = Settings.Default.CaptureSpectrum;
            EffectModeChanged();
            IsChanged = true;
        }

        /// <summary>
        /// Copies EQParam.ByBass to the selected section's stored equalizer and, when online, sends
        /// 1 for bypassed or 0 otherwise. Both echo sections use EchoABypass, while REVERB uses
        /// ReverbBypass. The chart event is published first so the display follows the switch.
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged) return;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte cmd = (byte)EchoParameterId.EchoABypass;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)ReverbParameterId.ReverbBypass;
            }

            GlobalParameter.Instance.AllEQParam[section].ByBass = EQParam.ByBass;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort val = EQParam.ByBass ? (ushort)1 : (ushort)0;
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { val }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Restores every band of the selected section to Q 1, S 1, gain 0, type 1 and its default
        /// frequency, both on screen and in the store. IsChanged is cleared so per-band handlers
        /// called meanwhile stay silent. The device gets one command in the EqualizerReset area,
        /// with an id naming the section, rather than one write per band. The filter and bypass
        /// values are not touched.
        /// </summary>
        private void ResetChanged()
        {
            IsChanged = false;

            byte cmd = (byte)EqualizerResetParameterId.ECHOA;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
            {
                section = AudioChannels.ECHOB;
                cmd = (byte)EqualizerResetParameterId.ECHOB;
            }
            else if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)EqualizerResetParameterId.Reverb;
                // In reverb mode the stored reverb set and ReverbParameters are also passed
                // through CopyPropertiesIgnoringAttribute.
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect2Parameters[0], ReverbParameters);
            }

            // Indexes frequencies by band, so AmountOfDot above seven would run past the array.
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                EQParam.GFQT[i].QValue = 1;
                EQParam.GFQT[i].SValue = 1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = frequencies[i];

                GlobalParameter.Instance.AllEQParam[section].GFQT[i].QValue = 1;
                GlobalParameter.Instance.AllEQParam[section].GFQT[i].SValue = 1;
                GlobalParameter.Instance.AllEQParam[section].GFQT[i].Gain = 0;
                GlobalParameter.Instance.AllEQParam[section].GFQT[i].PEQ_T = 1;
                GlobalParameter.Instance.AllEQParam[section].GFQT[i].Freq = frequencies[i];
            }

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset, cmd, new ushort[] { 1 }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Loads the section chosen by EffectMode into the bound models. First the echo set (modes
        /// 0 and 1) or the reverb set (mode 2) goes through CopyPropertiesIgnoringAttribute, then
        /// each band's type, Q, gain and frequency, then the two filters and bypass from
        /// AllEQParam[section]. Any EffectMode other than 1 or 2 uses the ECHOA equalizer.
        /// </summary>
        private void EffectModeChanged()
        {
            IsChanged = false;

            // Modes 0 and 1 index Effect1Parameters directly with EffectMode.
            if(EffectMode!=2)
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect1Parameters[EffectMode], EchoParameters);

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                GlobalParameter.Instance.CopyPropertiesIgnoringAttribute(GlobalParameter.Instance.Effect2Parameters[0], ReverbParameters);
            }

            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                // The type is loaded before Q because the type decides which stored value the
                // single Q control shows.
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[section].GFQT[i].PEQ_T;

                // Types 2 and 3 keep their value in SValue and types 0 and 1 in QValue; EQParam
                // has only QValue, so it shows the one that belongs to the band's type. Example: a
                // type-2 band with stored SValue 0.7 and QValue 1.5 shows 0.7.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[section].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[section].GFQT[i].QValue;
                }

                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[section].GFQT[i].Gain;

                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[section].GFQT[i].Freq;
            }

            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[section].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[section].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[section].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[section].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[section].ByBass;

            IsChanged = true;
        }

        /// <summary>
        /// The echo handlers below pick ECHOA for EffectMode 0 and ECHOB otherwise, and store into
        /// Effect1Parameters[EffectMode], so they assume EffectMode is 0 or 1.
        /// </summary>
        private void EchoVolumeChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoVolume = EchoParameters.EchoVolume;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.EchoAVolume, new ushort[] { (ushort)EchoParameters.EchoVolume }, ReadWriteEnums.WriteCtl);
            }
        }

        private void EchoDirectSoundChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoDirectSound = EchoParameters.EchoDirectSound;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.EchoADirectSound, new ushort[] { (ushort)EchoParameters.EchoDirectSound }, ReadWriteEnums.WriteCtl);
            }
        }

        private void EchoPreDelayChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoPreDelay = EchoParameters.EchoPreDelay;

            if (CommunicationFactory.communication.IsOnline)
            {
                // The device value is the pre-delay plus 100, e.g. 20 is sent as 120, while the
                // shown and stored value stays 20.
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.EchoAPreDelay, new ushort[] { (ushort)(EchoParameters.EchoPreDelay + 100) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Snaps the delay to an even step and sends half of it. With integer values, 35 becomes 34
        /// on screen and in the store, and 17 is sent. IsChanged is cleared around the write-back
        /// to EchoParameters so a handler run meanwhile returns at its guard.
        /// </summary>
        private void EchoDelayTimeChanged()
        {
            if (!IsChanged) return;
            IsChanged = false;
            EchoParameters.EchoDelayTime = (EchoParameters.EchoDelayTime / 2) * 2;

            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoDelayTime = EchoParameters.EchoDelayTime;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.EchoADelayTime, new ushort[] { (ushort)(EchoParameters.EchoDelayTime / 2) }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        private void EchoRepeatRatioChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].EchoRepeatRatio = EchoParameters.EchoRepeatRatio;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.EchoARepeatRatio, new ushort[] { (ushort)EchoParameters.EchoRepeatRatio }, ReadWriteEnums.WriteCtl);
            }
        }

        private void RightChannelPreDelayChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].RightChannelPreDelay = EchoParameters.RightChannelPreDelay;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.RightChannelPreDelay, new ushort[] { (ushort)EchoParameters.RightChannelPreDelay }, ReadWriteEnums.WriteCtl);
            }
        }

        private void RightChannelDelayChanged()
        {
            if (!IsChanged) return;
            byte areaIndex = EffectMode == 0 ? (byte)AudioChannels.ECHOA : (byte)AudioChannels.ECHOB;

            GlobalParameter.Instance.Effect1Parameters[EffectMode].RightChannelDelay = EchoParameters.RightChannelDelay;

            if (CommunicationFactory.communication.IsOnline)
            {
                // The device value is the delay plus 50, e.g. 10 is sent as 60.
                CommunicationFactory.communication.SendCommand(areaIndex, EchoParameterId.RightChannelDelay, new ushort[] { (ushort)(EchoParameters.RightChannelDelay + 50) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The reverb handlers always target REVERB and Effect2Parameters[0], whatever EffectMode
        /// is.
        /// </summary>
        private void ReverbVolumeChanged()
        {
            if (!IsChanged) return;

            GlobalParameter.Instance.Effect2Parameters[0].ReverbVolume = ReverbParameters.ReverbVolume;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.REVERB, ReverbParameterId.ReverbVolume, new ushort[] { (ushort)ReverbParameters.ReverbVolume }, ReadWriteEnums.WriteCtl);
            }
        }

        private void ReverbDirectSoundChanged()
        {
            if (!IsChanged) return;
            GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound = ReverbParameters.ReverbDirectSound;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.REVERB, ReverbParameterId.ReverbDirectSound, new ushort[] { (ushort)ReverbParameters.ReverbDirectSound }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Same even-step rule as the echo delay time: with integer values, 9 is shown and stored
        /// as 8 and sent as 4.
        /// </summary>
        private void ReverbPreDelayChanged()
        {
            if (!IsChanged) return;

            IsChanged = false;
            ReverbParameters.ReverbPreDelay = (ReverbParameters.ReverbPreDelay / 2) * 2;

            GlobalParameter.Instance.Effect2Parameters[0].ReverbPreDelay = ReverbParameters.ReverbPreDelay;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.REVERB, ReverbParameterId.ReverbPreDelay, new ushort[] { (ushort)(ReverbParameters.ReverbPreDelay / 2) }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Snaps the time to the nearest multiple of 62.5 and sends the step count. Example: 1030
        /// gives 1030 / 62.5 = 16.48, which rounds to 16, so 1000 is shown and stored and 16 is
        /// sent. Math.Round takes an exact half step to the even neighbour.
        /// </summary>
        private void ReverbTimeChanged()
        {
            if (!IsChanged) return;

            ReverbParameters.ReverbTime = Math.Round(ReverbParameters.ReverbTime / 62.5) * 62.5;

            GlobalParameter.Instance.Effect2Parameters[0].ReverbTime = ReverbParameters.ReverbTime;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.REVERB, ReverbParameterId.ReverbTime, new ushort[] { (ushort)(ReverbParameters.ReverbTime / 62.5) }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Acts on the current SpectrumOnOff value. On starts capture under this equalizer's name;
        /// off also clears IsCapture, stops the service and persists CaptureSpectrum. The switch is
        /// then persisted and broadcast on ShowSpectrumEvent. Any exception, such as Start failing,
        /// turns the spectrum off in the view and in settings and shows an error whose text
        /// NLogConfig.Lang picks (0 gives the first text).
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            try
            {
                if (SpectrumOnOff)
                {
                    soundCaptureSerive.ModuleName=EQParam.Name;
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
                SpectrumOnOff = false;
                Settings.Default.SpectrumOnOff = false;
                string text = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(text, caption, false);
            }
        }

        /// <summary>
        /// Acts on the current IsCapture value. With the spectrum off, it clears IsCapture and
        /// shows an error. With the service started, true pauses it and false restarts it, and the
        /// value is persisted. When the service is not started nothing happens, and an exception
        /// only shows a capture error.
        /// </summary>
        private void CaptureSpectrum()
        {
            try
            {
                if (!SpectrumOnOff)
                {
                    IsCapture = false;
                    string text = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                    BespokeFusion.MaterialMessageBox.ShowError(text, caption, false);
                    return;
                }
                if (soundCaptureSerive.IsStart)
                {
                    if (IsCapture)
                        soundCaptureSerive.Pause();
                    else
                        soundCaptureSerive.ReStart();

                    Settings.Default.CaptureSpectrum = IsCapture;
                }
            }catch
            {
                string text = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string caption = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(text, caption, false);
            }
        }

        /// <summary>
        /// The H_VAL and HType handlers send the low-pass ids, and the L_VAL and LType handlers
        /// send the high-pass ids. Each uses EchoParameterId for both echo sections and
        /// ReverbParameterId for REVERB. Each publishes UpdateChatViewEvent, stores the value in
        /// AllEQParam[section] and sends it cast to ushort.
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged) return;

            PEQ_N = 200;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte cmd = (byte)EchoParameterId.LowPassFrequencyPoint;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)ReverbParameterId.LowPassFrequencyPoint;
            }

            GlobalParameter.Instance.AllEQParam[section].H_VAL = EQParam.H_VAL;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { (ushort)EQParam.H_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        private void HTypeChanged()
        {
            if (!IsChanged) return;
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte cmd = (byte)EchoParameterId.LowPassType;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)ReverbParameterId.LowPassType;
            }

            GlobalParameter.Instance.AllEQParam[section].HType = EQParam.HType;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { (ushort)EQParam.HType }, ReadWriteEnums.WriteCtl);
            }
        }

        private void L_VALChanged()
        {
            if (!IsChanged) return;

            PEQ_N = 100;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte cmd = (byte)EchoParameterId.HighPassFrequencyPoint;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)ReverbParameterId.HighPassFrequencyPoint;
            }

            GlobalParameter.Instance.AllEQParam[section].L_VAL = EQParam.L_VAL;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { (ushort)EQParam.L_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        private void LTypeChanged()
        {
            if (!IsChanged) return;

            PEQ_N = 100;

            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);

            byte cmd = (byte)EchoParameterId.HighPassType;

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)ReverbParameterId.HighPassType;
            }

            GlobalParameter.Instance.AllEQParam[section].LType = EQParam.LType;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { (ushort)EQParam.LType }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The parameter is the one-based band number; PEQ_N becomes its zero-based index. Gain
        /// snaps to steps of 0.2 and is sent as (gain + 24) / 0.2, so -24 maps to 0. Example: band
        /// "3" gives PEQ_N 2 and the id EQ_Band1_Gain + 10; a gain of 4.33 snaps to 4.4 and is sent
        /// as 142.
        /// </summary>
        private void GainValueChanged(object num)
        {
            if (num == null) return;
            if (!IsChanged) return;
            // Cleared because the snapped gain is written back into the bound band.
            IsChanged = false;

            PEQ_N = Convert.ToInt32(num.ToString()) - 1;

            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);

            // Each band takes five consecutive ids after band 1's, so band n uses the band-1 id
            // plus 5 × (n - 1); the Q, frequency and type handlers follow the same layout.
            byte cmd = (byte)((byte)EchoParameterId.EQ_Band1_Gain + (byte)(PEQ_N * 5));

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)((byte)ReverbParameterId.EQ_Band1_Gain + (byte)(PEQ_N * 5));
            }

            GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort val = (ushort)Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2);

                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { val }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// Q snaps to steps of 0.1. Types 0 and 1 store it as QValue; other types cap it at 2 and
        /// store it as SValue, each type group with its own id. The device gets the count of
        /// tenths: 1.26 snaps to 1.3 and is sent as 13, while 2.44 on a type-2 band becomes 2 and
        /// is sent as 20.
        /// </summary>
        private void QValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;

            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
                section = AudioChannels.REVERB;

            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round(EQParam.GFQT[PEQ_N].QValue / 0.1) * 0.1);

            byte cmd;

            if ((EQParam.GFQT[PEQ_N].PEQ_T == 0) || (EQParam.GFQT[PEQ_N].PEQ_T == 1))
            {
                GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;

                if (EffectMode != 2)
                    cmd = (byte)((byte)EchoParameterId.EQ_Band1_PEQQ + (byte)(PEQ_N * 5));
                else
                    cmd = (byte)((byte)ReverbParameterId.EQ_Band1_PEQQ + (byte)(PEQ_N * 5));
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2) EQParam.GFQT[PEQ_N].QValue = 2;

                GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;

                if (EffectMode != 2)
                    cmd = (byte)((byte)EchoParameterId.EQ_Band1_SEQ_S + (byte)(PEQ_N * 5));
                else
                    cmd = (byte)((byte)ReverbParameterId.EQ_Band1_SEQ_S + (byte)(PEQ_N * 5));
            }


            if (CommunicationFactory.communication.IsOnline)
            {
                // Rounding to one decimal, then scaling by ten and rounding again, turns the float
                // into a whole count of tenths.
                float temp = (float)Math.Round(EQParam.GFQT[PEQ_N].QValue, 1);
                ushort val = (ushort)Math.Round(temp * 10d);

                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { val }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// The frequency is stored and sent as it stands apart from the ushort cast, with no
        /// snapping.
        /// </summary>
        private void FreqValueChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;

            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;

            byte cmd = (byte)((byte)EchoParameterId.EQ_Band1_Freq + (byte)(PEQ_N * 5));
            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)((byte)ReverbParameterId.EQ_Band1_Freq + (byte)(PEQ_N * 5));
            }

            GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;

            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { (ushort)EQParam.GFQT[PEQ_N].Freq }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// Treats the band's type already in EQParam as the new type. Before the type is stored and
        /// sent, the Q control is reloaded from the stored value for that type (SValue for 2 and 3,
        /// QValue for 0 and 1). This keeps a Q value from being carried over into S, or the
        /// reverse, when the type changes.
        /// </summary>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null) return;
            if (!IsChanged) return;

            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;

            byte cmd = (byte)((byte)EchoParameterId.EQ_Band1_Type + (byte)(PEQ_N * 5));

            AudioChannels section = AudioChannels.ECHOA;

            if (EffectMode == 1)
                section = AudioChannels.ECHOB;

            if (EffectMode == 2)
            {
                section = AudioChannels.REVERB;
                cmd = (byte)((byte)ReverbParameterId.EQ_Band1_Type + (byte)(PEQ_N * 5));
            }

            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].QValue;
            }

            GlobalParameter.Instance.AllEQParam[section].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;

            if (CommunicationFactory.communication.IsOnline)
            {
                ushort val = (ushort)EQParam.GFQT[PEQ_N].PEQ_T;

                CommunicationFactory.communication.SendCommand(section, cmd, new ushort[] { val }, ReadWriteEnums.WriteCtl);
            }
        }
    }
}
