/*
 * Backs the advanced-settings screen of an audio device. The constructor copies values from the
 * shared GlobalParameter.Instance cache into bindable properties and builds the list sources for
 * the view. Each command handler then takes a changed property, writes it back into that cache,
 * and sends a WriteCtl command to the device when CommunicationFactory.communication is online.
 * Offline edits therefore change only the cache. The IsChanged flag is set at the end of the
 * constructor; it lets the guarded handlers act, and two of them also clear it while they run.
 */
using BespokeFusion;
using BlankApp.Common;
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using BlankApp.Service;
using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace BlankApp.ViewModels
{
    /// <summary>
    /// Property setters only store the value and raise change notification. Nothing reaches the
    /// device until the view runs the matching command, which reads the property's current value.
    /// </summary>
    public class AdvancedViewModel : Prism.Mvvm.BindableBase
    {
        /// <summary>
        /// 一些高级选项
        /// </summary>
        private ushort _Aux2;

        /// <summary>
        /// AuxChanged("Aux2") caches this value in DisplayExtensionParameters.Aux2 and writes it to
        /// the DisplayExtensionEnums.Aux2 register.
        /// </summary>
        public ushort Aux2
        {
            get { return _Aux2; }
            set { _Aux2 = value; RaisePropertyChanged(); }
        }

        private ushort _Aux1;

        /// <summary>
        /// AuxChanged("Aux1") writes this value to the Aux1 register, the same way Aux2 is handled.
        /// </summary>
        public ushort Aux1
        {
            get { return _Aux1; }
            set { _Aux1 = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The default true is replaced in the constructor by
        /// DisplayExtensionParameters.AuxInterface. No handler here sends this value to the device.
        /// </summary>
        private bool isShowLightScore = true;
        public bool IsShowLightScore
        {
            get { return isShowLightScore; }
            set
            {
                isShowLightScore = value;
                RaisePropertyChanged("IsShowLightScore");
            }
        }


        private ObservableCollection<string> modeItemSource;

        // 模式下拉列表
        public ObservableCollection<string> ModeItemSource
        {
            get { return modeItemSource; }
            set { modeItemSource = value; RaisePropertyChanged("ModeItemSource"); }
        }
        // 恢复出厂设置指令
        public Prism.Commands.DelegateCommand FactoryResetCommand { get; set; }
        // aux指令
        public Prism.Commands.DelegateCommand<object> AuxChangedCommand { get; set; }
        // 开关指令
        public Prism.Commands.DelegateCommand<object> SwitchChangedCommand { get; set; }

        /// <summary>
        /// Takes no parameter; the handler reads MusicAutomaticPriority itself.
        /// </summary>
        public Prism.Commands.DelegateCommand MusicAutomaticPriorityChangedCommand { get; set; }
        /// <summary>
        /// Takes no parameter; the handler reads BluetoothSignalSwitch and sends it as 1 or 0.
        /// </summary>
        public Prism.Commands.DelegateCommand BluetoothSignalSwitchChangedCommand { get; set; }
        // 滑动条指令
        public Prism.Commands.DelegateCommand<object> CustomSliderChangedCommand { get; set; }
        // 音源指令
        public Prism.Commands.DelegateCommand<object> MusicInputChangedCommand { get; set; }
        // 修改蓝牙名称
        public Prism.Commands.DelegateCommand ModifyingBluetoothNameCommand { get; set; }
        // 话筒输入到效果话筒的音量
        public Prism.Commands.DelegateCommand<object> MicrophoneIntoEffectVolumeChangedCommand { get; set; }

        private ushort noiseGateStartLevel;
        /// <summary>
        /// Unlike most values here, this one comes from MusicParameters and is sent on the
        /// MusicLeft channel, not DisplayExtensions.
        /// </summary>
        public ushort NoiseGateStartLevel
        {
            get { return noiseGateStartLevel; }
            set { noiseGateStartLevel = value; RaisePropertyChanged("NoiseGateStartLevel"); }
        }
        private bool showChangeBluetoothName;

        /// <summary>
        /// Loaded once in the constructor from DisplayExtensionParameters; no handler here writes
        /// it back.
        /// </summary>
        public bool ShowChangeBluetoothName
        {
            get { return showChangeBluetoothName; }	
            set { showChangeBluetoothName = value; RaisePropertyChanged("ShowChangeBluetoothName"); }
        }

        /// <summary>
        /// 模式是否跟随音源。默认不跟随
        /// </summary>
        private bool modeFollowsSourceInput;

        /// <summary>
        /// SwitchChanged("ModeFollowMusicInput") caches this and sends it as 1 for true and 0 for
        /// false.
        /// </summary>
        public bool ModeFollowMusicInput
        {
            get { return modeFollowsSourceInput; }
            set { modeFollowsSourceInput = value; RaisePropertyChanged("ModeFollowMusicInput"); }
        }

        /// <summary>
        /// 音源模拟1
        /// </summary>
        private ushort _MusicInputAnalog1;

        /// <summary>
        /// This and the other four MusicInput* properties are sent by MusicInputChanged, with the
        /// property name passed as the command parameter.
        /// </summary>
        public ushort MusicInputAnalog1
        {
            get { return _MusicInputAnalog1; }
            set { _MusicInputAnalog1 = value; RaisePropertyChanged("MusicInputAnalog1"); }
        }

        /// <summary>
        /// 音源模拟2
        /// </summary>
        private ushort musicInputAnalog2;

        public ushort MusicInputAnalog2
        {
            get { return musicInputAnalog2; }
            set { musicInputAnalog2 = value; RaisePropertyChanged("MusicInputAnalog2"); }
        }


        /// <summary>
        /// 光纤输入
        /// </summary>
        private ushort musicInputOptical;

        public ushort MusicInputOptical
        {
            get { return musicInputOptical; }
            set { musicInputOptical = value; RaisePropertyChanged("MusicInputOptical"); }
        }


        /// <summary>
        /// 蓝牙
        /// </summary>
        private ushort musicInputBluetooth;

        public ushort MusicInputBluetooth
        {
            get { return musicInputBluetooth; }
            set { musicInputBluetooth = value; RaisePropertyChanged("MusicInputBluetooth"); }
        }


        /// <summary>
        /// USB
        /// </summary>
        private ushort musicInputUSB;

        public ushort MusicInputUSB
        {
            get { return musicInputUSB; }
            set { musicInputUSB = value; RaisePropertyChanged("MusicInputUSB"); }
        }

        /// <summary>
        /// 话筒进效果话筒音量
        /// </summary>
        private ushort microphone1IntoEffectVolume;

        /// <summary>
        /// Maps to MicrophoneParameters[0] and the MIC1 channel; Microphone2IntoEffectVolume maps
        /// to index 1 and MIC2.
        /// </summary>
        public ushort Microphone1IntoEffectVolume
        {
            get { return microphone1IntoEffectVolume; }
            set { microphone1IntoEffectVolume = value; RaisePropertyChanged("Microphone1IntoEffectVolume"); }
        }

        /// <summary>
        /// 话筒进效果话筒音量
        /// </summary>
        private ushort microphone2IntoEffectVolume;

        public ushort Microphone2IntoEffectVolume
        {
            get { return microphone2IntoEffectVolume; }
            set { microphone2IntoEffectVolume = value; RaisePropertyChanged("Microphone2IntoEffectVolume"); }
        }
        /// <summary>
        /// 远程红外控制
        /// </summary>
        private bool _IRRemoteControl;

        /// <summary>
        /// Stored in the cache as DisplayExtensionParameters.IRRemoteEnable and sent as 1 or 0.
        /// </summary>
        public bool IRRemoteControl
        {
            get { return _IRRemoteControl; }
            set { _IRRemoteControl = value; RaisePropertyChanged("IRRemoteControl"); }
        }


        /// <summary>
        /// 设备蓝牙名称
        /// </summary>
        private string bluetoothName;

        /// <summary>
        /// The constructor does not load this from the cache, so it starts as null until the view
        /// sets it. ModifyingBluetoothNameCommand treats null as an empty name.
        /// </summary>
        public string BluetoothName
        {
            get { return bluetoothName; }
            set { bluetoothName = value; RaisePropertyChanged("BluetoothName"); }
        }

        /// <summary>
        /// 灵敏度
        /// </summary>
        private ushort sensitivity;

        /// <summary>
        /// Sent by CustomSliderChanged("Sensitivity") on the DisplayExtensions channel.
        /// </summary>
        public ushort Sensitivity
        {
            get { return sensitivity; }
            set { sensitivity = value; RaisePropertyChanged("Sensitivity"); }
        }

        /// <summary>
        /// 显示蓝牙手机信号
        /// </summary>
        private bool bluetoothSignalSwitch;

        /// <summary>
        /// Cached and sent by BluetoothSignalSwitchChanged.
        /// </summary>
        public bool BluetoothSignalSwitch
        {
            get { return bluetoothSignalSwitch; }
            set { bluetoothSignalSwitch = value; RaisePropertyChanged("BluetoothSignalSwitch"); }
        }

        /// <summary>
        /// Resolved from App.DefaultContainer in the constructor; here it is used only to publish
        /// LoadingEvent after a factory reset.
        /// </summary>
        public IEventAggregator Aggregator { get; }
        /// <summary>
        /// 音源自动优先级设置
        /// </summary>
        private ushort musicAutomaticPriority;
        /// <summary>
        /// Cached as DisplayExtensionParameters.MusicPriority and sent by
        /// MusicAutomaticPriorityChanged.
        /// </summary>
        public ushort MusicAutomaticPriority
        {
            get { return musicAutomaticPriority; }
            set { musicAutomaticPriority = value; RaisePropertyChanged("MusicAutomaticPriority"); }
        }
        // 是否展示自动播放优先级
        public bool ShowMusicAutomaticPriority { get; set; }

        /// <summary>
        /// AUX显示模式
        /// </summary>
        private ObservableCollection<Visibility> _ModelsVisibility;
        /// <summary>
        /// Always holds five entries; the first MusicInputNum are Visible and the rest Collapsed.
        /// </summary>
        public ObservableCollection<Visibility> ModelsVisibility
        {
            get { return _ModelsVisibility; }
            set { _ModelsVisibility = value; RaisePropertyChanged("ModelsVisibility"); }
        }

        /// <summary>
        /// Commands are created before the properties are filled from the cache. IsChanged stays
        /// false until the last line, so the guarded handlers ignore any command that fires before
        /// loading has finished.
        /// </summary>
        public AdvancedViewModel()
        {
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
            FactoryResetCommand = new Prism.Commands.DelegateCommand(FactoryReset);
            SwitchChangedCommand = new Prism.Commands.DelegateCommand<object>(SwitchChanged);
            CustomSliderChangedCommand = new Prism.Commands.DelegateCommand<object>(CustomSliderChanged);
            BluetoothSignalSwitchChangedCommand = new Prism.Commands.DelegateCommand(BluetoothSignalSwitchChanged);
            ModeItemSource = new ObservableCollection<string>();
            ModelsVisibility = new ObservableCollection<Visibility>();
            AuxChangedCommand = new Prism.Commands.DelegateCommand<object>(AuxChanged);
            MusicAutomaticPriorityChangedCommand = new Prism.Commands.DelegateCommand(MusicAutomaticPriorityChanged);
            // Loads the initial values from the shared cache; these assignments only raise
            // notifications and send nothing.
            IsShowLightScore = GlobalParameter.Instance.DisplayExtensionParameters.AuxInterface;
            Aux2 = GlobalParameter.Instance.DisplayExtensionParameters.Aux2;
            Aux1 = GlobalParameter.Instance.DisplayExtensionParameters.Aux1;
            //显示模式
            for (int i = 0; i < 16; i++)
            {
                // GlobalParameter.Instance.ModeItemSource must hold at least 16 entries. If entry
                // 0 is "Pop", for example, the first label is "1-Pop".
                ModeItemSource.Add((i + 1) + "-" + GlobalParameter.Instance.ModeItemSource[i]);
            }
            // Creates exactly five slots, so the loop below needs MusicInputNum to be at most 5,
            // or indexing throws. For example, MusicInputNum = 3 gives Visible, Visible, Visible,
            // Collapsed, Collapsed.
            for (int i = 0; i < 5; i++)
            {
                ModelsVisibility.Add(Visibility.Collapsed);
            }
            for (int i = 0; i < GlobalParameter.Instance.MusicInputNum; i++)
            {
                ModelsVisibility[i] = Visibility.Visible;
            }
            ModeFollowMusicInput = GlobalParameter.Instance.DisplayExtensionParameters.ModeFollowMusicInput;
            // 音源指令
            MusicInputChangedCommand = new Prism.Commands.DelegateCommand<object>(MusicInputChanged);
            // 话筒到效果话筒的音量
            MicrophoneIntoEffectVolumeChangedCommand = new Prism.Commands.DelegateCommand<object>(MicrophoneIntoEffectVolumeChanged);
            //音源模拟1
            MusicInputAnalog1 = GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog1;
            //音源模拟2
            MusicInputAnalog2 = GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog2;
            //光纤
            MusicInputOptical = GlobalParameter.Instance.DisplayExtensionParameters.MusicInputOptical;
            //蓝牙
            MusicInputBluetooth = GlobalParameter.Instance.DisplayExtensionParameters.MusicInputBluetooth;
            //USB
            MusicInputUSB = GlobalParameter.Instance.DisplayExtensionParameters.MusicInputUSB;
            // 话筒1进效果话筒的音量
            Microphone1IntoEffectVolume = GlobalParameter.Instance.MicrophoneParameters[0].MicrophoneIntoEffectVolume;
            // 话筒2进效果话筒的音量
            Microphone2IntoEffectVolume = GlobalParameter.Instance.MicrophoneParameters[1].MicrophoneIntoEffectVolume;
            // 远程红外控制
            IRRemoteControl = GlobalParameter.Instance.DisplayExtensionParameters.IRRemoteEnable;
            // 灵敏度
            Sensitivity = GlobalParameter.Instance.DisplayExtensionParameters.Sensitivity;
            NoiseGateStartLevel = GlobalParameter.Instance.MusicParameters.NoiseGateStartLevel;
            ShowChangeBluetoothName = GlobalParameter.Instance.DisplayExtensionParameters.ShowChangeBluetoothName;
            //音源自动优先级设置
            MusicAutomaticPriority = GlobalParameter.Instance.DisplayExtensionParameters.MusicPriority;
            ShowMusicAutomaticPriority = GlobalParameter.Instance.DisplayExtensionParameters.ShowMusicAutoPriorityDisplay;
            BluetoothSignalSwitch = GlobalParameter.Instance.DisplayExtensionParameters.BluetoothSignalSwitch;
            // Sends the Bluetooth name as a fixed block of 20 ushort words. The name is sent only
            // when online, and it is not stored in the cache.
            ModifyingBluetoothNameCommand = new Prism.Commands.DelegateCommand(() =>
            {
                if (CommunicationFactory.communication.IsOnline)
                {
                    byte byteAdd; byte REGADD;
                    ushort[] Data = new ushort[20];
                    // A null name becomes empty, and embedded '\0' characters become spaces before
                    // UTF-8 encoding.
                    byte[] array = System.Text.Encoding.UTF8.GetBytes((BluetoothName ?? string.Empty).Replace('\0', ' '));
                    // The limit counts UTF-8 bytes, not characters, so a character that takes
                    // three bytes uses three of the 20 slots.
                    var size = array.Length >= 20 ? 20 : array.Length;//获取蓝牙名字最大的size
                    for (var x = 0; x < size; x++)//蓝牙名称
                    {
                        // Each byte goes into its own word, so the high byte of every word is
                        // zero.
                        Data[x] = array[x];
                    }

                    // Unused slots are filled with 32 (a space). For example, "Hi" gives 72, 105,
                    // then 18 words of 32.
                    for (var x = size; x < 20; x++)//剩余位置用空格填充
                    {
                        Data[x] = 32;
                    }
                    // The name goes to the BluetoothName register of the DeviceSettings channel.
                    byteAdd = (byte)AudioChannels.DeviceSettings;
                    REGADD = (byte)DeviceSettingsParameterId.BluetoothName;
                    CommunicationFactory.communication.SendCommand(byteAdd, REGADD, Data, ReadWriteEnums.WriteCtl);
                }
            });
            SwitchChangedCommand = new Prism.Commands.DelegateCommand<object>(SwitchChanged);
            // Turns on the IsChanged-guarded handlers only after every property has its loaded
            // value.
            IsChanged = true;
        }

        /// <summary>
        /// Guard read by AuxChanged, MusicAutomaticPriorityChanged, CustomSliderChanged,
        /// MicrophoneIntoEffectVolumeChanged and MusicInputChanged. The first two set it to false
        /// while they run and back to true at the end.
        /// </summary>
        private bool IsChanged;


        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        private async void FactoryReset()
        {
            // NLogConfig.Lang 0 selects the Chinese text; any other value selects English.
            var title = NLogConfig.Lang == 0 ? "是否恢复出厂设置？此操作电脑会断开连接！！！" : "Do you want to restore factory Settings? This operation computer will be disconnected!!";
            var caption = NLogConfig.Lang == 0 ? "警告！！！" : "Warning";

            var resultMessageBox = MaterialMessageBox.ShowWithCancel(title, caption, false);

            // Any result other than OK, such as Cancel, leaves the method before anything is sent.
            if (resultMessageBox != MessageBoxResult.OK)
                return;
            // When offline, nothing is sent and no loading event is published.
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] Data = new ushort[1];
                Data[0] = 0;
                // The reset command carries a single word of 0.
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.FactoryReset, Data, ReadWriteEnums.WriteCtl);
                // Waits 100 ms after sending before signalling the loading state; because the
                // method is async void, callers do not wait for this delay.
                await Task.Delay(100);
                // Publishes LoadingEvent with the value 1 to subscribers through the event
                // aggregator.
                Aggregator.GetEvent<LoadingEvent>().Publish(1);
            }
        }
        /// <summary>
        ///  重新读取所有寄存器
        /// </summary>
        private void SendMode()
        {
            // Clears every channel's cached values before asking the device for fresh data. This
            // happens even when offline, in which case the cache is left empty.
            foreach (var item in GlobalParameter.Instance.ChannelData)
            {
                item.Value.Clear();
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                ushort[] Data = new ushort[2];
                Data[0] = 0;
                Data[1] = 0;
                // A ReadCtl request with two zero words on the DeviceSettings channel, using the
                // LoadDeviceDataToPC id.
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, Data, ReadWriteEnums.ReadCtl);
            }
        }
        //显示蓝牙手机信号
        private void BluetoothSignalSwitchChanged()
        {
            // Not guarded by IsChanged, so this runs whenever the command fires; the cache is
            // updated before the online check.
            GlobalParameter.Instance.DisplayExtensionParameters.BluetoothSignalSwitch = BluetoothSignalSwitch;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte REGADD = (byte)DisplayExtensionEnums.BluetoothSignalSwitch;
                ushort[] Data = new ushort[1];
                Data[0] = (ushort)(BluetoothSignalSwitch ? 1 : 0);
                CommunicationFactory.communication.SendCommand(AudioChannels.DisplayExtensions, REGADD, Data, ReadWriteEnums.WriteCtl);
            }
        }
        //自动优先级切换
        private void MusicAutomaticPriorityChanged()
        {
            // Skips the update while the constructor has not finished or while another guarded
            // handler has cleared the flag.
            if (!IsChanged) return;
            IsChanged = false;
            byte REGADD = (byte)DisplayExtensionEnums.MusicPriority;
            // Takes the value once, so the cache and the sent word hold the same number.
            ushort messageValue = MusicAutomaticPriority;
            GlobalParameter.Instance.DisplayExtensionParameters.MusicPriority = MusicAutomaticPriority;
            if (CommunicationFactory.communication.IsOnline)
            {
                byte byteAdd = (byte)AudioChannels.DisplayExtensions;
                ushort[] Data = new ushort[1];
                Data[0] = messageValue;
                CommunicationFactory.communication.SendCommand(byteAdd, REGADD, Data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        //aux显示设置
        private void AuxChanged(object obj)
        {
            // The guard here works the same way as in MusicAutomaticPriorityChanged.
            if (!IsChanged) return;
            IsChanged = false;
            // The parameter must be non-null, because ToString is called on it directly.
            string str = obj.ToString();
            byte REGADD = 0;
            ushort messageValue = 0;
            switch (str)
            {
                case "Aux1":
                    GlobalParameter.Instance.DisplayExtensionParameters.Aux1 = Aux1;
                    REGADD = (byte)DisplayExtensionEnums.Aux1;
                    messageValue = Aux1;
                    break;
                case "Aux2":
                    GlobalParameter.Instance.DisplayExtensionParameters.Aux2 = Aux2;
                    REGADD = (byte)DisplayExtensionEnums.Aux2;
                    messageValue = Aux2;
                    break;
            }
            if (CommunicationFactory.communication.IsOnline)
            {
                byte byteAdd = (byte)AudioChannels.DisplayExtensions;
                ushort[] Data = new ushort[1];
                Data[0] = messageValue;
                CommunicationFactory.communication.SendCommand(byteAdd, REGADD, Data, ReadWriteEnums.WriteCtl);
            }
            IsChanged = true;
        }
        /// <summary>
        /// 滑动条事件
        /// </summary>
        /// <param name="obj"></param>
        private void CustomSliderChanged(object obj)
        {
            // Checks IsChanged but, unlike AuxChanged, does not clear it while running.
            if (!IsChanged) return;
            // A non-string parameter makes this cast throw, while null matches no case and sends
            // nothing.
            string parameter = (string)obj;
            byte REGADD = 0;
            ushort[] Data = new ushort[1];
            switch (parameter)
            {
                case "NoiseGateStartLevel":
                    // The noise gate value is written to the MusicLeft channel's
                    // NoiseGateStartLevel register.
                    REGADD = (byte)MusicLeftParameterId.NoiseGateStartLevel;
                    GlobalParameter.Instance.MusicParameters.NoiseGateStartLevel = NoiseGateStartLevel;
                    Data[0] = NoiseGateStartLevel;
                    if (CommunicationFactory.communication.IsOnline)
                        CommunicationFactory.communication.SendCommand(AudioChannels.MusicLeft, REGADD, Data, ReadWriteEnums.WriteCtl);
                    break;
                case "Sensitivity":
                    // Sensitivity uses the DisplayExtensions channel instead, so each case sends
                    // its own command.
                    REGADD = (byte)DisplayExtensionEnums.Sensitivity;
                    GlobalParameter.Instance.DisplayExtensionParameters.Sensitivity = Sensitivity;
                    Data[0] = Sensitivity;
                    if (CommunicationFactory.communication.IsOnline)
                        CommunicationFactory.communication.SendCommand(AudioChannels.DisplayExtensions, REGADD, Data, ReadWriteEnums.WriteCtl);
                    break;
            }
        }
        /// <summary>
        /// 话筒进效果话筒音量
        /// </summary>
        /// <param name="obj"></param>
        private void MicrophoneIntoEffectVolumeChanged(object obj)
        {
            if (!IsChanged) return;
            string parameter = (string)obj;
            byte REGADD = 0;
            ushort[] Data = new ushort[1];
            switch (parameter)
            {
                case "Microphone1IntoEffectVolume":
                    // Both microphones use the same register id; the channel, MIC1 or MIC2, and
                    // the MicrophoneParameters index tell them apart.
                    REGADD = (byte)MICParameterId.MicrophoneIntoEffectVolume;
                    GlobalParameter.Instance.MicrophoneParameters[0].MicrophoneIntoEffectVolume = Microphone1IntoEffectVolume;
                    Data[0] = Microphone1IntoEffectVolume;
                    if (CommunicationFactory.communication.IsOnline)
                        CommunicationFactory.communication.SendCommand(AudioChannels.MIC1, REGADD, Data, ReadWriteEnums.WriteCtl);

                    break;
                case "Microphone2IntoEffectVolume":
                    REGADD = (byte)MICParameterId.MicrophoneIntoEffectVolume;
                    GlobalParameter.Instance.MicrophoneParameters[1].MicrophoneIntoEffectVolume = Microphone2IntoEffectVolume;
                    Data[0] = Microphone2IntoEffectVolume;
                    if (CommunicationFactory.communication.IsOnline)
                        CommunicationFactory.communication.SendCommand(AudioChannels.MIC2, REGADD, Data, ReadWriteEnums.WriteCtl);
                    break;
            }


        }
        /// <summary>
        /// 音源选择
        /// </summary>
        /// <param name="obj"></param>
        private void MusicInputChanged(object obj)
        {
            if (!IsChanged) return;
            // The parameter must be one of the five MusicInput* property names so that a register
            // and value are chosen.
            string parameter = (string)obj;
            byte REGADD = 0;
            ushort[] Data = new ushort[1];
            switch (parameter)
            {
                case "MusicInputAnalog1":
                    REGADD = (byte)DisplayExtensionEnums.MusicInputAnalog1;
                    Data[0] = MusicInputAnalog1;
                    GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog1 = MusicInputAnalog1;
                    break;
                case "MusicInputAnalog2":
                    REGADD = (byte)DisplayExtensionEnums.MusicInputAnalog2;
                    Data[0] = MusicInputAnalog2;
                    GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog2 = MusicInputAnalog2;
                    break;
                case "MusicInputOptical":
                    REGADD = (byte)DisplayExtensionEnums.MusicInputOptical;
                    GlobalParameter.Instance.DisplayExtensionParameters.MusicInputOptical = MusicInputOptical;
                    Data[0] = MusicInputOptical;
                    break;
                case "MusicInputBluetooth":
                    REGADD = (byte)DisplayExtensionEnums.MusicInputBluetooth;
                    GlobalParameter.Instance.DisplayExtensionParameters.MusicInputBluetooth = MusicInputBluetooth;
                    Data[0] = MusicInputBluetooth;
                    break;
                case "MusicInputUSB":
                    REGADD = (byte)DisplayExtensionEnums.MusicInputUSB;
                    GlobalParameter.Instance.DisplayExtensionParameters.MusicInputUSB = MusicInputUSB;
                    Data[0] = MusicInputUSB;
                    break;
            }
            // A single send after the switch covers all five inputs, each on the DisplayExtensions
            // channel.
            if (CommunicationFactory.communication.IsOnline)
                CommunicationFactory.communication.SendCommand(AudioChannels.DisplayExtensions, REGADD, Data, ReadWriteEnums.WriteCtl);
        }
        /// <summary>
        /// 开关切换事件
        /// </summary>
        /// <param name="obj"></param>
        private void SwitchChanged(object obj)
        {
            // Not guarded by IsChanged; an unrecognised parameter matches no case and changes
            // nothing.
            string parameter = (string)obj;
            switch (parameter)
            {
                case "ModeFollowMusicInput":
                    GlobalParameter.Instance.DisplayExtensionParameters.ModeFollowMusicInput = ModeFollowMusicInput;
                    if (CommunicationFactory.communication.IsOnline)
                    {
                        byte REGADD = (byte)DisplayExtensionEnums.ModeFollowMusicInput;
                        ushort[] Data = new ushort[1];
                        // Booleans are sent as 1 for true and 0 for false.
                        Data[0] = (ushort)(ModeFollowMusicInput ? 1 : 0);
                        CommunicationFactory.communication.SendCommand(AudioChannels.DisplayExtensions, REGADD, Data, ReadWriteEnums.WriteCtl);
                    }
                    break;
                case "IRRemoteControl":
                    // The property IRRemoteControl is stored in the cache under the name
                    // IRRemoteEnable and written to the register of the same name.
                    GlobalParameter.Instance.DisplayExtensionParameters.IRRemoteEnable = IRRemoteControl;
                    if (CommunicationFactory.communication.IsOnline)
                    {
                        byte REGADD = (byte)DisplayExtensionEnums.IRRemoteEnable;
                        ushort[] Data = new ushort[1];
                        Data[0] = (ushort)(IRRemoteControl ? 1 : 0);
                        CommunicationFactory.communication.SendCommand(AudioChannels.DisplayExtensions, REGADD, Data, ReadWriteEnums.WriteCtl);
                    }
                    break;
            }
        }
    }
}
