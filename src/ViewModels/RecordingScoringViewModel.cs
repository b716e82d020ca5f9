/*
 * View model for the recording-scoring channel: a three-band parametric EQ, low/high filter
 * settings, bypass, per-source volume, phase and mute, plus live spectrum capture. Each bound
 * command follows the same path: it returns early while IsChanged is false, copies the UI value
 * from EQParam or OutPutParameters into the shared GlobalParameter.Instance model for
 * AudioChannels.RecordingScoring, and, when CommunicationFactory.communication is online, sends
 * one WriteCtl command with the encoded value. When the menu switches to this view,
 * UpdateControlRegion reloads the spectrum settings and copies the global model back into the UI.
 * IsChanged is cleared during these programmatic refreshes so that the bound commands do not echo
 * values back to the device.
 */
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Models;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

using System;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// 录音评分
    /// </summary>
    public class RecordingScoringViewModel : BindableBase
    {
        /// <summary>
        /// Backing field for IsVisibility; starts true.
        /// </summary>
        private bool isVisibility = true;
        private EQModel eQParam;
        private Service.ISoundCaptureSerive soundCaptureSerive;
        /// <summary>
        /// Gate shared by all command handlers: while false they return without writing or sending.
        /// ResetChanged, OutPutStereoSyncChanged, GainValueChanged, QValueChanged and VolChanged
        /// clear it while they change bound values and set it back to true at the end.
        /// </summary>
        public bool IsChanged { get; set; } = false;
        /// <summary>
        /// Used to publish UpdateChatViewEvent and ShowSpectrumEvent, and passed to
        /// Extensions.UpdateControlRegion for the menu subscription.
        /// </summary>
        public IEventAggregator Aggregator { get; }

        /// <summary>
        /// Local EQ model bound by the view; it is created once in the constructor and its GFQT
        /// entries are indexed by PEQ_N.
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
        /// Local output settings (volume, phase, mute) bound by the view; they are copied into
        /// GlobalParameter.Instance.OutPutParameters by the command handlers and refreshed from it
        /// in OutPutStereoSyncChanged.
        /// </summary>
        private OutPutModel _OutPutParameters;
        /// <summary>
        /// 输出参数
        /// </summary>
        public OutPutModel OutPutParameters
        {
            get { return _OutPutParameters; }

            set
            {
                _OutPutParameters = value;
                RaisePropertyChanged("OutPutParameters");
            }
        }

        /// <summary>
        /// 标签相关
        /// </summary>
        public bool IsVisibility
        {
            get { return isVisibility; }
            set
            {
                isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }

        /// <summary>
        /// Starts at -1 before any band has been touched; the band handlers set it to a 0-based
        /// band index, and the filter handlers set it to 100 or 200.
        /// </summary>
        private int pEQ_N = -1;
        /// <summary>
        /// 获取当前PEQ的序号
        /// </summary>
        public int PEQ_N
        {
            set
            {
                // The field is stored first, then EQParam and the new index are handed to
                // GQFTColor.SetPEQColor, and only then is the change raised.
                pEQ_N = value;
                GQFTColor.SetPEQColor(EQParam, value);
                RaisePropertyChanged("PEQ_N");
            }
            get
            {
                return pEQ_N;
            }
        }

        /// <summary>
        /// Default center frequencies, one for each of the three bands created in the constructor;
        /// ResetChanged reads frequencies[i] for each band, so AmountOfDot must not exceed this
        /// array's length.
        /// </summary>
        public int[] frequencies = { 28, 236, 4320 };

        /// <summary>
        /// Bound capture toggle; CaptureSpectrum reads it to choose between Pause and ReStart, and
        /// it is persisted to the CaptureSpectrum setting.
        /// </summary>
        private bool isCapture;
        /// <summary>
        /// 是否能捕捉频谱
        /// </summary>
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
        /// 开启或关闭实时频谱
        /// </summary>
        private bool spectrumOnOff = Properties.Settings.Default.SpectrumOnOff;

        /// <summary>
        /// 开启或关闭实时频谱
        /// </summary>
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
        /// Runs OpenOrCloseSpectrum after the view has changed SpectrumOnOff.
        /// </summary>
        public DelegateCommand OpenOrCloseSpectrumCommand { set; get; }

        /// <summary>
        /// 增益调节命令
        /// </summary>
        public DelegateCommand<object> GainValueChangedCommand { set; get; }

        /// <summary>
        /// 主音量命令
        /// </summary>
        public DelegateCommand<object> VolChangedCommand { set; get; }

        /// <summary>
        /// 相位命令
        /// </summary>
        public DelegateCommand<object> PhaseChangedCommand { set; get; }

        /// <summary>
        /// 滤波类型命令
        /// </summary>
        public DelegateCommand<object> PEQ_TChangedCommand { set; get; }

        /// <summary>
        /// 中心频率命令
        /// </summary>
        public DelegateCommand<object> FreqValueChangedCommand { set; get; }

        /// <summary>
        /// 带宽命令
        /// </summary>
        public DelegateCommand<object> QValueChangedCommand { set;get; }

        /// <summary>
        /// 重置(所有PEQ 0)命令
        /// </summary>
        public DelegateCommand ResetChangedCommand { set; get; }

        /// <summary>
        /// ByPass旁路命令
        /// </summary>
        public DelegateCommand ByPassChangedCommand { set; get; }

        /// <summary>
        /// 静音命令
        /// </summary>
        public DelegateCommand<object> MuteChangedCommand { set; get; }

        /// <summary>
        /// 低频滤波器型号命令
        /// </summary>
        public DelegateCommand LTypeChangedCommand { set; get; }

        /// <summary>
        /// 低频滤波器阶数命令
        /// </summary>
        public DelegateCommand L_VALChangedCommand { set; get; }

        /// <summary>
        /// 高频滤波器型号命令
        /// </summary>
        public DelegateCommand HTypeChangedCommand { set; get; }

        /// <summary>
        /// 高频滤波器阶数命令
        /// </summary>
        public DelegateCommand H_VALChangedCommand { set; get; }

        /// <summary>
        /// 捕捉频谱命令
        /// </summary>
        public DelegateCommand CaptureSpectrumCommand { set; get; }

        /// <summary>
        /// Both dependencies come from the container; the capture service is later driven by the
        /// spectrum commands.
        /// </summary>
        public RecordingScoringViewModel(IEventAggregator Aggregator, Service.ISoundCaptureSerive soundCaptureSerive)
        {
            this.Aggregator = Aggregator;
            this.soundCaptureSerive = soundCaptureSerive;

            this.OutPutParameters = new OutPutModel();

            // Builds three bands at the frequencies above; the two trailing zeros are passed
            // through to CreateEQParam as given.
            this.EQParam = GlobalParameter.Instance.CreateEQParam(3, frequencies, 0, 0);

            // The name must be set before the handler below runs, because it is both the
            // UpdateChatViewEvent payload and the module name given to the capture service.
            EQParam.Name = "RecordingScoringView";

            // Any change to a band item republishes this view's name so that subscribers of
            // UpdateChatViewEvent can redraw.
            EQParam.GFQT.ItemChanged += (object e, EventArgs s) => { Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name); };

            VolChangedCommand = new DelegateCommand<object>(VolChanged);
            PhaseChangedCommand = new DelegateCommand<object>(PhaseChanged);
            MuteChangedCommand = new DelegateCommand<object>(MuteChanged);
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

            //注册菜单更新事件
            Extensions.UpdateControlRegion(Aggregator, UpdateControlRegion, "RecordingScoringView");
        }

        /// <summary>
        /// 捕捉频谱
        /// </summary>
        private void CaptureSpectrum()
        {
            // Toggles capture on an already running capture service; the bound IsCapture value has
            // already changed by the time this runs.
            try
            {
                // Capture needs the live spectrum to be on, so the toggle is forced back off and
                // an error in the language chosen by NLogConfig.Lang is shown.
                if (!SpectrumOnOff)
                {
                    IsCapture = false;                  
                    string message = NLogConfig.Lang == 0 ? "未打开频谱" : "Spectrum not opened.";
                    string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                    BespokeFusion.MaterialMessageBox.ShowError(message, title);
                    return;
                }

                // Nothing happens unless the service has been started by OpenOrCloseSpectrum; in
                // that case it pauses when IsCapture is true, restarts otherwise, and then stores
                // the flag in settings.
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
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
            }
            catch (Exception)
            {  
                string message = NLogConfig.Lang == 0 ? "捕捉频谱出错" : "Error capturing spectrum.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(message, title);
            }
        }

        /// <summary>
        /// 打开或关闭实时频谱
        /// </summary>
        private void OpenOrCloseSpectrum()
        {
            // Runs after SpectrumOnOff has been toggled and applies the new state to the capture
            // service.
            try
            {
                if (SpectrumOnOff)
                {
                    // The module name must be set before Start, so that the capture is tagged with
                    // this view's name.
                    soundCaptureSerive.ModuleName = EQParam.Name;
                    soundCaptureSerive.Start();
                }
                else
                {
                    // Turning the spectrum off also turns capture off, and the stored capture
                    // setting is cleared.
                    IsCapture = false;
                    soundCaptureSerive.Stop();
                    Properties.Settings.Default.CaptureSpectrum = IsCapture;
                }
                Properties.Settings.Default.SpectrumOnOff = SpectrumOnOff;
                // Subscribers are told whether the spectrum is now shown.
                Aggregator.GetEvent<ShowSpectrumEvent>().Publish(SpectrumOnOff);
            }
            catch (Exception)
            {
                // Any failure, such as Start finding no recording device, leaves the spectrum off
                // both in the UI and in settings, and a message is shown.
                SpectrumOnOff = false;
                Properties.Settings.Default.SpectrumOnOff = false;               
                string message = NLogConfig.Lang == 0 ? "找不到录音设备" : "Recording device not found.";
                string title = NLogConfig.Lang == 0 ? "错误" : "Error";
                BespokeFusion.MaterialMessageBox.ShowError(message, title);
            }
        }

        /// <summary>
        /// 增益
        /// </summary>
        /// <param name="num"></param>
        private void GainValueChanged(object num)
        {
            // The parameter is the 1-based band number, for example "2" gives PEQ_N 1; null or a
            // refresh in progress is ignored.
            if (num is null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(num.ToString()) - 1;
            // Snaps the gain to 0.2 steps: 3.07 / 0.2 = 15.35, which rounds to 15, and 15 × 0.2
            // gives 3.0.
            EQParam.GFQT[PEQ_N].Gain = (float)(Math.Round(EQParam.GFQT[PEQ_N].Gain / 0.2) * 0.2);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].Gain = EQParam.GFQT[PEQ_N].Gain;
            if (CommunicationFactory.communication.IsOnline)
            {
                // Encodes the gain as an offset from -24 in 0.2 steps: 3.0 gives (3 + 24) / 0.2 =
                // 135, and -24 gives 0.
                ushort value = (ushort)(Math.Round((EQParam.GFQT[PEQ_N].Gain + 24) / 0.2));
                // Each band's parameter ids are 5 apart, so band index 1 uses EQ_Band1_Gain + 5.
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                                    (byte)((byte)RecordingScoringParameterId.EQ_Band1_Gain + (byte)(PEQ_N * 5)), new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// 带宽
        /// </summary>
        /// <param name="obj"></param>
        private void QValueChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            IsChanged = false;
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            // Snaps to 0.1 steps: 1.26 / 0.1 = 12.6, which rounds to 13, giving 1.3.
            EQParam.GFQT[PEQ_N].QValue = (float)(Math.Round(EQParam.GFQT[PEQ_N].QValue / 0.1) * 0.1);

            byte cmd;
            // The one QValue field in the UI holds either Q or S depending on the filter type:
            // types 0 and 1 store it as Q and use the PEQQ id, and every other type stores it as S
            // (clamped to 2) and uses the SEQ_S id.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 0 || EQParam.GFQT[PEQ_N].PEQ_T == 1)
            {
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].QValue = EQParam.GFQT[PEQ_N].QValue;
                cmd = (byte)((byte)RecordingScoringParameterId.EQ_Band1_PEQQ + PEQ_N * 5);
            }
            else
            {
                if (EQParam.GFQT[PEQ_N].QValue >= 2)
                {
                    EQParam.GFQT[PEQ_N].QValue = 2;
                }
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].SValue = EQParam.GFQT[PEQ_N].QValue;
                cmd = (byte)((byte)RecordingScoringParameterId.EQ_Band1_SEQ_S + PEQ_N * 5);
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                // Sent in tenths: Q 1.3 gives 13. The inner Math.Round removes float error before
                // scaling.
                ushort Qvalue = (ushort)Math.Round(Math.Round(EQParam.GFQT[PEQ_N].QValue, 1) * 10);
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring, cmd, new ushort[] { Qvalue }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// 调频率
        /// </summary>
        /// <param name="obj"></param>
        private void FreqValueChanged(object obj)
        {
            // Unlike the gain and Q handlers, IsChanged is not cleared here, because the frequency
            // is copied and sent without being adjusted.
            if (obj == null || !IsChanged)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].Freq = EQParam.GFQT[PEQ_N].Freq;
            if (CommunicationFactory.communication.IsOnline)
            {
                // The frequency is cast to ushort and sent under the band's Freq id, which is
                // EQ_Band1_Freq + PEQ_N × 5.
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                 (byte)((byte)RecordingScoringParameterId.EQ_Band1_Freq + (byte)(PEQ_N * 5)), new ushort[] { (ushort)EQParam.GFQT[PEQ_N].Freq }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 调滤波型号
        /// </summary>
        /// <param name="obj"></param>
        private void PEQ_TChanged(object obj)
        {
            if (obj == null || !IsChanged)
            {
                return;
            }
            PEQ_N = Convert.ToInt32(obj.ToString()) - 1;
            //滤波类型发送命令值
            /***调滤波类型也要注意Q值的对应：PEQModel is PEQ|LBM is S-Type|HBM is S-Type***/
            //write
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].PEQ_T = EQParam.GFQT[PEQ_N].PEQ_T;
            // After the type changes, the QValue shown in the UI is reloaded from the global
            // model: SValue for types 2 and 3 and QValue otherwise, so that switching types brings
            // back the value kept for that kind.
            if (EQParam.GFQT[PEQ_N].PEQ_T == 3 || EQParam.GFQT[PEQ_N].PEQ_T == 2)
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].SValue;
            }
            else
            {
                EQParam.GFQT[PEQ_N].QValue = GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[PEQ_N].QValue;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                (byte)((byte)RecordingScoringParameterId.EQ_Band1_Type + (byte)(PEQ_N * 5)), new ushort[] { (ushort)EQParam.GFQT[PEQ_N].PEQ_T }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// H_VAL
        /// </summary>
        private void H_VALChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            // The band index is replaced by the fixed value 200, which SetPEQColor receives
            // through the PEQ_N setter; the low/high handlers below use 100 instead.
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].H_VAL = EQParam.H_VAL;
            if (CommunicationFactory.communication.IsOnline)
            {
                // H_VAL is written to the device under LowPassFrequencyPoint; HTypeChanged uses
                // LowPassType, and the L_ handlers use the HighPass ids.
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring, (byte)RecordingScoringParameterId.LowPassFrequencyPoint, new ushort[] { (ushort)EQParam.H_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 高频滤波
        /// </summary>
        private void HTypeChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            PEQ_N = 200;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].HType = EQParam.HType;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                (byte)RecordingScoringParameterId.LowPassType, new ushort[] { (ushort)EQParam.HType }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 调低选择值
        /// </summary>
        private void L_VALChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].L_VAL = EQParam.L_VAL;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                (byte)RecordingScoringParameterId.HighPassFrequencyPoint, new ushort[] { (ushort)EQParam.L_VAL }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 调低频型号
        /// </summary>
        private void LTypeChanged()
        { 
            if (!IsChanged)
            {
                return;
            }
            PEQ_N = 100;
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].LType = EQParam.LType;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                (byte)RecordingScoringParameterId.HighPassType, new ushort[] { (ushort)EQParam.LType }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 调旁路值
        /// </summary>
        private void ByPassChanged()
        {
            if (!IsChanged)
            {
                return;
            }
            // The chart is told to redraw before the bypass flag is copied and sent as 1 or 0.
            Aggregator.GetEvent<UpdateChatViewEvent>().Publish(EQParam.Name);
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].ByBass = EQParam.ByBass;
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring,
                (byte)RecordingScoringParameterId.EqualizerBypass, new ushort[] { (ushort)(EQParam.ByBass ? 1 : 0) }, ReadWriteEnums.WriteCtl);
            }
        }


        /// <summary>
        /// 重置EQ
        /// </summary>
        private void ResetChanged()
        {
            // The gate stays closed for the whole reset, so commands raised by these property
            // changes do nothing; the device is reset by the single command below instead of
            // per-band writes.
            IsChanged = false;

            // The bypass flag is only copied to the global model, not changed.
            GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].ByBass = EQParam.ByBass;
            // Every band is set to Q 1, S 1, gain 0 and type 1 at its default frequency, in both
            // the local model and the global model.
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                //界面值Freq是中心频率值，QValue是Q值；
                EQParam.GFQT[i].QValue = 1;
                EQParam.GFQT[i].SValue = 1;
                EQParam.GFQT[i].Gain = 0;
                EQParam.GFQT[i].PEQ_T = 1;
                EQParam.GFQT[i].Freq = frequencies[i];

                //发给音频的Freq是中心频率值，QValue是Q值，SValue是S值；
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[i].QValue = 1;
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[i].SValue = 1;
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[i].Gain = 0;
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[i].PEQ_T = 1;
                GlobalParameter.Instance.AllEQParam[AudioChannels.RecordingScoring].GFQT[i].Freq = frequencies[i];

            }
            //发EQ重置命令
            if (CommunicationFactory.communication.IsOnline)
            {
                // A reset is sent on the EqualizerReset channel with the RecordingScoring id and
                // the value 1.
                CommunicationFactory.communication.SendCommand(AudioChannels.EqualizerReset,
                (byte)EqualizerResetParameterId.RecordingScoring, new ushort[] { 1 }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }

        /// <summary>
        /// 静音
        /// </summary>
        /// <param name="obj"></param>
        private void MuteChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // The parameter names the output property; only LMute and RMute are handled.
            var property = obj.ToString();
            byte cmd = 0;
            ushort value = 0;
            switch (property)
            {
                case nameof(OutPutModel.LMute):
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].LMute = OutPutParameters.LMute;
                    cmd = (byte)RecordingScoringParameterId.LeftMute;
                    value = OutPutParameters.LMute;
                    break;

                case nameof(OutPutModel.RMute):
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].RMute = OutPutParameters.RMute;
                    cmd = (byte)RecordingScoringParameterId.RightMute;
                    value = OutPutParameters.RMute;
                    break;
            }

            if (CommunicationFactory.communication.IsOnline)
            {                     
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring, cmd, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 更新菜单
        /// </summary>
        /// <param name="model"></param>
        private void UpdateControlRegion(MenuModel model)
        {
            // Called when this view's menu entry is shown; it restores the spectrum state from
            // settings and points the capture service at this view if the spectrum is on.
            SpectrumOnOff = Properties.Settings.Default.SpectrumOnOff;
            if (SpectrumOnOff)
            {
                soundCaptureSerive.ModuleName = EQParam.Name;
            }           
            IsCapture = Properties.Settings.Default.CaptureSpectrum; 
            OutPutStereoSyncChanged();
        }

        /// <summary>
        /// 通道参数同步到界面
        /// </summary>
        private void OutPutStereoSyncChanged()
        {
            // With the gate closed, the writes below update the bound UI without triggering any
            // command.
            IsChanged = false;
            var routerModuleName = AudioChannels.RecordingScoring;
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                // Only bands that exist in both models are copied; if the global model has fewer
                // bands, the loop stops there.
                if (i >= GlobalParameter.Instance.AllEQParam[routerModuleName].AmountOfDot)
                {
                    break;
                }
                EQParam.GFQT[i].PEQ_T = GlobalParameter.Instance.AllEQParam[routerModuleName].GFQT[i].PEQ_T;
                // Types 2 and 3 show the stored S value, and other types show Q, the same rule
                // PEQ_TChanged uses.
                if (EQParam.GFQT[i].PEQ_T == 3 || EQParam.GFQT[i].PEQ_T == 2)
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[routerModuleName].GFQT[i].SValue;
                }
                else
                {
                    EQParam.GFQT[i].QValue = GlobalParameter.Instance.AllEQParam[routerModuleName].GFQT[i].QValue;
                }
                EQParam.GFQT[i].Gain = GlobalParameter.Instance.AllEQParam[routerModuleName].GFQT[i].Gain;
                EQParam.GFQT[i].Freq = GlobalParameter.Instance.AllEQParam[routerModuleName].GFQT[i].Freq;
            }
            EQParam.H_VAL = GlobalParameter.Instance.AllEQParam[routerModuleName].H_VAL;
            EQParam.HType = GlobalParameter.Instance.AllEQParam[routerModuleName].HType;
            EQParam.L_VAL = GlobalParameter.Instance.AllEQParam[routerModuleName].L_VAL;
            EQParam.LType = GlobalParameter.Instance.AllEQParam[routerModuleName].LType;
            EQParam.ByBass = GlobalParameter.Instance.AllEQParam[routerModuleName].ByBass;

            // The global output settings for this channel and the local OutPutParameters are
            // passed to CopyPropertiesIgnoringAttribute so that volume, phase and mute show the
            // current values.
            GlobalParameter.Instance.CopyPropertiesIgnoringAttribute<OutPutModel>(GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring], OutPutParameters);
            IsChanged = true;
        }

        /// <summary>
        /// 相位反向
        /// </summary>
        /// <param name="obj"></param>
        private void PhaseChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // The parameter names the audio source: Music, Mic (direct sound), EchoA, EchoB or
            // Reverb.
            string property = obj.ToString();
            byte cmd = 0;
            ushort value = 0;
            switch (property)
            {
                case "Music":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].MusicPhase = OutPutParameters.MusicPhase;
                    cmd = (byte)RecordingScoringParameterId.MusicPhase;
                    // Phase values are cast to ushort before being sent.
                    value = (ushort)OutPutParameters.MusicPhase;
                    break;

                case "Mic":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].DirectSoundPhase = OutPutParameters.DirectSoundPhase;
                    cmd = (byte)RecordingScoringParameterId.DirectSoundPhase;
                    value = (ushort)OutPutParameters.DirectSoundPhase;
                    break;

                case "EchoA":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].EchoAPhase = OutPutParameters.EchoAPhase;
                    cmd = (byte)RecordingScoringParameterId.ECHOAPhase;
                    value = (ushort)OutPutParameters.EchoAPhase;
                    break;

                case "EchoB":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].EchoBPhase = OutPutParameters.EchoBPhase;
                    cmd = (byte)RecordingScoringParameterId.ECHOBPhase;
                    value = (ushort)OutPutParameters.EchoBPhase;
                    break;

                case "Reverb":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].ReverbPhase = OutPutParameters.ReverbPhase;
                    cmd = (byte)RecordingScoringParameterId.REVERBPhase;
                    value = (ushort)OutPutParameters.ReverbPhase;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring, cmd, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
        }

        /// <summary>
        /// 声音大小
        /// </summary>
        /// <param name="obj"></param>
        private void VolChanged(object obj)
        {
            if (!IsChanged)
            {
                return;
            }
            // Unlike PhaseChanged and MuteChanged, this handler closes the gate while it writes
            // and sends.
            IsChanged = false;
            var property = obj.ToString();
            byte cmd = 0;
            ushort value = 0;
            switch (property)
            {
                // Each case copies one source's volume to the global model and picks its parameter
                // id; the volume is sent unscaled.
                case "Music":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].MusicVolume = OutPutParameters.MusicVolume;
                    cmd = (byte)RecordingScoringParameterId.MusicVolume;
                    value = OutPutParameters.MusicVolume;
                    break;

                case "Mic":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].DirectSoundVolume = OutPutParameters.DirectSoundVolume;
                    cmd = (byte)RecordingScoringParameterId.DirectSoundVolume;
                    value = OutPutParameters.DirectSoundVolume;
                    break;

                case "EchoA":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].EchoAVolume = OutPutParameters.EchoAVolume;
                    cmd = (byte)RecordingScoringParameterId.ECHOAVolume;
                    value = OutPutParameters.EchoAVolume;
                    break;

                case "EchoB":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].EchoBVolume = OutPutParameters.EchoBVolume;
                    cmd = (byte)RecordingScoringParameterId.ECHOBVolume;
                    value = OutPutParameters.EchoBVolume;
                    break;

                case "Reverb":
                    GlobalParameter.Instance.OutPutParameters[AudioChannels.RecordingScoring].ReverbVolume = OutPutParameters.ReverbVolume;
                    cmd = (byte)RecordingScoringParameterId.REVERBVolume;
                    value = OutPutParameters.ReverbVolume;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                CommunicationFactory.communication.SendCommand((byte)AudioChannels.RecordingScoring, cmd, new ushort[] { value }, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
    }
}
