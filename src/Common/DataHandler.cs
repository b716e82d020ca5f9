/*
 * Reassembles register data read from the audio device and drives the chain of read requests that
 * fetches it, one reply at a time. Each incoming packet is moved onto the WPF dispatcher, split
 * into a read/write flag, a module id, a register address and a payload, and then routed by
 * module. ProcessData appends module replies to per-module byte lists in
 * GlobalParameter.Instance.ChannelData. It then asks for the next chunk or, once a module is full,
 * for the first chunk of the next module in a fixed chain. When the chain reaches the
 * device-settings module, the static systemEnums field becomes a step marker: each handler accepts
 * only the reply for the current step, stores it, advances the marker and requests the next step,
 * ending by raising FinishInitEvent.
 */
using BlankApp.Enums;
using BlankApp.Events;
using BlankApp.Link;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Collections.Generic;
using Prism.Ioc;
using System.Windows.Threading;

namespace BlankApp.Common
{
    /// <summary>
    /// All members are static, so the step marker, the events and the handlers are shared by every
    /// caller in the process.
    /// </summary>
    public static class DataHandler
    {
        /// <summary>
        /// Step marker for the device-settings read sequence. Each handler compares it to its own
        /// step and ignores replies that do not match; it then sets the marker to the next step and
        /// sends the next request. PanelLockPassword resets it to None at the end. It is public, so
        /// code elsewhere can change it, and any value other than the expected step makes that
        /// step's reply be dropped.
        /// </summary>
        public static SystemEnums systemEnums;
        /// <summary>
        /// Raised with a null sender after the panel-lock password, the last device-settings step,
        /// has been stored.
        /// </summary>
        public static event EventHandler FinishInitEvent;
        /// <summary>
        /// Raised with a null sender when the module chain stops early because a load flag is set:
        /// after DisplayExtensions with IsLoadMode or IsLoadPC, or after MICBHidden with
        /// IsLoadHideMode or IsLoadHidePC.
        /// </summary>
        public static event EventHandler LoadFinishEvent; //加载完成
        /// <summary>
        /// Receives the raw payload of every VolumeIndicator read reply, unparsed, as Level; the
        /// sender is always null.
        /// </summary>
        public static event EventHandler<UpdateLevelEventArgs> UpdataLevelEvent; //更新LouudnessView
        /// <summary>
        /// 处理全局的Packet数据
        /// </summary>
        public static void Communication_DataHandleEventHandler(object sender, DataHandleEventArgs e)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, so the packet is
            // parsed later and all shared state here (systemEnums, the channel lists) is touched
            // only from that one thread. Items queued at the same priority run in queue order, so
            // replies are handled in the order they were queued.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                // A packet shorter than three bytes throws inside the queued action; the payload
                // may be empty. Example: a packet whose bytes are ReadCtl, MusicLeft, 25 and then
                // 50 data bytes is the second chunk of MusicLeft.
                byte[] data = e.Packet;
                ReadWriteEnums ReadWrite = (ReadWriteEnums)data[0];
                AudioChannels ModuleName = (AudioChannels)data[1];
                byte RegisterAddress = data[2];
                byte[] packetSource = data.Skip(3).ToArray();
                // Only read replies are handled; any other flag, any module id without a case
                // below, and EqualizerReset are dropped with no further request.
                if (ReadWrite == ReadWriteEnums.ReadCtl)
                {
                    switch (ModuleName)
                    {
                        case AudioChannels.EqualizerReset:
                            break;
                        case AudioChannels.VolumeIndicator:
                            UpdataLevelEvent?.Invoke(null, new UpdateLevelEventArgs() { Level = packetSource });
                            break;
                        // Each module case makes sure the module has a list in ChannelData, then
                        // passes it to ProcessData with the module that follows it in the chain
                        // and the module's full length in bytes. The chain runs MusicLeft,
                        // MusicRight, DynamicEqualizer, MIC1, MIC2, ECHOA, ECHOB, REVERB, the
                        // Karaoke/Dance output pairs, RecordingScoring, LowMidHighBoost, the three
                        // hidden modules, VolumeSettings, DisplayExtensions, then DeviceSettings.
                        case AudioChannels.MusicLeft:
                            //全局性保存数据
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicLeft))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft] = new List<byte>(); }
                            // MusicLeft is 192 bytes. If each reply carries 50 bytes, it is read
                            // at registers 0, 25, 50 and 75, and the last chunk supplies the
                            // remaining 42 bytes.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft], RegisterAddress, AudioChannels.MusicRight, packetSource, 192);
                            break;
                        case AudioChannels.MusicRight:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicRight))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight], RegisterAddress, AudioChannels.DynamicEqualizer, packetSource, 150);
                            break;
                        case AudioChannels.DynamicEqualizer:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.DynamicEqualizer))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.DynamicEqualizer], RegisterAddress, AudioChannels.MIC1, packetSource, 62);
                            break;
                        case AudioChannels.MIC1:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MIC1))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MIC1] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MIC1], RegisterAddress, AudioChannels.MIC2, packetSource, 230);
                            break;
                        case AudioChannels.MIC2:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MIC2))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MIC2] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MIC2], RegisterAddress, AudioChannels.ECHOA, packetSource, 230);
                            break;
                        case AudioChannels.ECHOA:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.ECHOA))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.ECHOA], RegisterAddress, AudioChannels.ECHOB, packetSource, 98);
                            break;
                        case AudioChannels.ECHOB:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.ECHOB))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.ECHOB], RegisterAddress, AudioChannels.REVERB, packetSource, 98);
                            break;
                        case AudioChannels.REVERB:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.REVERB))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.REVERB] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.REVERB], RegisterAddress, AudioChannels.MainOutputLeftKaraoke, packetSource, 92);
                            break;
                        case AudioChannels.MainOutputLeftKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputLeftKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke] = new List<byte>(); }
                            // 0x12 * 8 is 144 bytes, the same as the literal 144 used for
                            // SurroundRightDance, so every Karaoke/Dance output module has that
                            // length.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftKaraoke], RegisterAddress, AudioChannels.MainOutputLeftDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.MainOutputLeftDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputLeftDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputLeftDance], RegisterAddress, AudioChannels.MainOutputRightKaraoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.MainOutputRightKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputRightKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightKaraoke], RegisterAddress, AudioChannels.MainOutputRightDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.MainOutputRightDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MainOutputRightDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MainOutputRightDance], RegisterAddress, AudioChannels.SurroundLeftKaraoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SurroundLeftKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundLeftKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftKaraoke], RegisterAddress, AudioChannels.SurroundLeftDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SurroundLeftDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundLeftDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundLeftDance], RegisterAddress, AudioChannels.SurroundRightKaraoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SurroundRightKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundRightKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightKaraoke], RegisterAddress, AudioChannels.SurroundRightDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SurroundRightDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SurroundRightDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SurroundRightDance], RegisterAddress, AudioChannels.CenterKaraoke, packetSource, 144);
                            break;
                        case AudioChannels.CenterKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.CenterKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.CenterKaraoke], RegisterAddress, AudioChannels.CenterDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.CenterDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.CenterDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.CenterDance], RegisterAddress, AudioChannels.SubwooferKaraoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SubwooferKaraoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SubwooferKaraoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferKaraoke], RegisterAddress, AudioChannels.SubwooferDance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.SubwooferDance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.SubwooferDance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.SubwooferDance], RegisterAddress, AudioChannels.Aux1Karaoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.Aux1Karaoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.Aux1Karaoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Karaoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Karaoke], RegisterAddress, AudioChannels.Aux1Dance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.Aux1Dance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.Aux1Dance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Dance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.Aux1Dance], RegisterAddress, AudioChannels.Aux2Karaoke, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.Aux2Karaoke:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.Aux2Karaoke))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Karaoke] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Karaoke], RegisterAddress, AudioChannels.Aux2Dance, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.Aux2Dance:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.Aux2Dance))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Dance] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.Aux2Dance], RegisterAddress, AudioChannels.RecordingScoring, packetSource, 0x12 * 8);
                            break;
                        case AudioChannels.RecordingScoring:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.RecordingScoring))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring] = new List<byte>(); }
                            // RecordingScoring is 64 bytes, which takes three chunk requests at
                            // registers 0, 25 and 50.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring], RegisterAddress, AudioChannels.LowMidHighBoost, packetSource, 64);
                            break;
                        case AudioChannels.LowMidHighBoost:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.LowMidHighBoost))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost] = new List<byte>(); }
                            // 0x10 * 5 + 6 is 86 bytes for LowMidHighBoost.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost], RegisterAddress, AudioChannels.MusicHidden, packetSource, 0x10 * 5 + 6);
                            break;
                        case AudioChannels.MusicHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MusicHidden))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden] = new List<byte>(); }
                            // 0x10 * 3 + 4 is 52 bytes for each hidden module. ProcessData
                            // compares MICBHidden against this same value, so the two must change
                            // together.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MusicHidden], RegisterAddress, AudioChannels.MICAHidden, packetSource, 0x10 * 3 + 4);
                            break;
                        case AudioChannels.MICAHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MICAHidden))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MICAHidden], RegisterAddress, AudioChannels.MICBHidden, packetSource, 0x10 * 3 + 4);
                            break;
                        case AudioChannels.MICBHidden:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.MICBHidden))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden] = new List<byte>(); }
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.MICBHidden], RegisterAddress, AudioChannels.VolumeSettings, packetSource, 0x10 * 3 + 4);
                            break;
                        case AudioChannels.VolumeSettings:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.VolumeSettings))
                            {
                                GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings] = new List<byte>();
                            }
                            // VolumeSettings is 22 bytes, which fits within a single 25-register
                            // request.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings], RegisterAddress, AudioChannels.DisplayExtensions, packetSource, 22);
                            break;
                        case AudioChannels.DisplayExtensions:
                            if (!GlobalParameter.Instance.ChannelData.ContainsKey(AudioChannels.DisplayExtensions))
                            { GlobalParameter.Instance.ChannelData[AudioChannels.DisplayExtensions] = new List<byte>(); }
                            // DisplayExtensions is 30 bytes, and ProcessData checks for 15 * 2 as
                            // well. Its next module, DeviceSettings, is what ends the data chain
                            // and starts the settings steps.
                            ProcessData(ModuleName, GlobalParameter.Instance.ChannelData[AudioChannels.DisplayExtensions], RegisterAddress, AudioChannels.DeviceSettings, packetSource, 15 * 2);
                            break;
                        case AudioChannels.DeviceSettings:
                            // DeviceSettings replies are not stored in ChannelData; their register
                            // byte names a settings step and is passed to HandleRegisterData.
                            HandleRegisterData(RegisterAddress, packetSource);
                            break;
                    }
                }
            }));
        }

        /// <summary>
        /// 处理寄存器数据
        /// </summary>
        /// <param name="RegisterAddress"></param>
        /// <param name="packetSource"></param>
        private static void HandleRegisterData(byte RegisterAddress, byte[] packetSource)
        {
            // The register byte is cast straight to SystemEnums, so this module's register numbers
            // are matched against the enum values. A value without a case is ignored.
            switch ((SystemEnums)RegisterAddress)
            {
                case SystemEnums.DeviceModeName:
                    // Names are the first 20 payload bytes as UTF-8, as they are written. A
                    // shorter payload throws. Trim removes spaces but not NUL characters, so NUL
                    // padding stays in the name.
                    HandleDeviceModeName(Encoding.UTF8.GetString(packetSource, 0, 20).Trim());
                    break;
                case SystemEnums.HideDeviceModeName:
                    HandleHideDeviceModeName(Encoding.UTF8.GetString(packetSource, 0, 20).Trim());
                    break;
                case SystemEnums.LoadDeviceMode:
                    HandleLoadDeviceMode(packetSource);
                    break;
                case SystemEnums.HideLoadDeviceMode:
                    HandleHideLoadDeviceMode(packetSource);
                    break;
                case SystemEnums.IsShowSync:
                    HandleIsShowSync(packetSource);
                    break;
                case SystemEnums.ShowHiddenView:
                    // The steps below follow one pattern: drop the reply unless systemEnums names
                    // this step, store the payload in GlobalParameter.Instance, set systemEnums to
                    // the next step, then request that step with no offset. The payload must carry
                    // at least one byte.
                    if (systemEnums != SystemEnums.ShowHiddenView) { return; };
                    GlobalParameter.Instance.IsShowHiddenView = packetSource[0];
                    systemEnums = SystemEnums.ShowRecordingScoringView;
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.ShowRecordingScoringView, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.ShowRecordingScoringView:
                    if (systemEnums != SystemEnums.ShowRecordingScoringView) { return; };
                    systemEnums = SystemEnums.SubCenterChannalSettings;
                    // Two flags are read, so this reply must carry at least two bytes.
                    GlobalParameter.Instance.IsShowRecordingScoringView = packetSource[0];
                    GlobalParameter.Instance.IsShowPhase = packetSource[1];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.SubCenterChannalSettings, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.SubCenterChannalSettings:
                    if (systemEnums != SystemEnums.SubCenterChannalSettings) { return; };
                    systemEnums = SystemEnums.SubRouteVolumeSettings;
                    // The two payload bytes form a little-endian 16-bit value, and only 1 counts
                    // as true. Example: bytes 0x01,0x00 give 1 and true; bytes 0x00,0x01 give 256
                    // and false.
                    bool subCenterChannalSettings = (ushort)((packetSource[1] << 8) | packetSource[0]) == 1;
                    GlobalParameter.Instance.SubCenterChannalSettings = subCenterChannalSettings;
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.SubRouteVolumeSettings, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.SubRouteVolumeSettings:
                    if (systemEnums != SystemEnums.SubRouteVolumeSettings) { return; };
                    systemEnums = SystemEnums.CenterRouteVolumeSettings;
                    // The same low-byte-first order is used with no range check: bytes 0x2C,0x01
                    // store 300.
                    GlobalParameter.Instance.SubRouteVolumeSettings = (packetSource[1] << 8) | packetSource[0];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.CenterRouteVolumeSettings, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.CenterRouteVolumeSettings:
                    if (systemEnums != SystemEnums.CenterRouteVolumeSettings) { return; };
                    systemEnums = SystemEnums.MusicSourceNumber;
                    GlobalParameter.Instance.CenterRouteVolumeSettings = (packetSource[1] << 8) | packetSource[0];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.MusicSourceNumber, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.MusicSourceNumber:
                    if (systemEnums != SystemEnums.MusicSourceNumber) { return; };
                    systemEnums = SystemEnums.PanelLock;
                    // Only payload byte 0 is kept, so MusicInputNum ranges from 0 to 255.
                    GlobalParameter.Instance.MusicInputNum = packetSource[0];
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLock, null, ReadWriteEnums.ReadCtl);
                    break;
                case SystemEnums.PanelLock:
                    // HandlePanelLock checks its own step, like the handlers in the region below.
                    HandlePanelLock(packetSource);
                    break;
                case SystemEnums.PanelLockPassword:
                    // The marker goes to None before the password is stored, so a repeated
                    // password reply is ignored and FinishInitEvent fires once per sequence.
                    if (systemEnums != SystemEnums.PanelLockPassword) { return; };
                    systemEnums = SystemEnums.None;
                    HandlePanelLockPassword(packetSource);
                    break;
            }
        }

        #region 额外再次请求的数据
        /// <summary>
        /// Collects 16 mode names one reply at a time, taking a name only while systemEnums holds
        /// the enum's default value. A different marker, or a name that is empty after trimming, is
        /// dropped without a new request. Below 16 names, the current count is the offset of the
        /// next name to ask for: after three names, offset 3 is requested. At 16 it clears the
        /// hidden list and starts the hidden names from offset 0.
        /// </summary>
        private static void HandleDeviceModeName(string blockString)
        {
            if (systemEnums != default(SystemEnums) || string.IsNullOrEmpty(blockString)) { return; }
            GlobalParameter.Instance.ModeItemSource.Add(blockString);
            if (GlobalParameter.Instance.ModeItemSource.Count >= 16)
            {
                GlobalParameter.Instance.HideModeItemSource.Clear();
                ushort[] registerAddressOffset = { 0 };
                systemEnums = SystemEnums.HideDeviceModeName;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideDeviceModeName, registerAddressOffset, ReadWriteEnums.ReadCtl);
            }
            else
            {
                ushort[] registerAddressOffsetSpan = { (ushort)GlobalParameter.Instance.ModeItemSource.Count };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceModeName, registerAddressOffsetSpan, ReadWriteEnums.ReadCtl);
            }
        }
        /// <summary>
        /// Runs the same loop for the 16 hidden mode names, valid only while the marker is
        /// HideDeviceModeName; the 16th name moves on to LoadDeviceMode. The list is cleared before
        /// offset 0 is requested, so its count matches the next offset one to one.
        /// </summary>
        private static void HandleHideDeviceModeName(string blockString)
        {
            if (systemEnums != SystemEnums.HideDeviceModeName || string.IsNullOrEmpty(blockString)) { return; }
            GlobalParameter.Instance.HideModeItemSource.Add(blockString);
            if (GlobalParameter.Instance.HideModeItemSource.Count >= 16)
            {
                systemEnums = SystemEnums.LoadDeviceMode;
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceMode, null, ReadWriteEnums.ReadCtl);
            }
            else
            {
                ushort[] registerAddressOffset = { (ushort)GlobalParameter.Instance.HideModeItemSource.Count };
                CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideDeviceModeName, registerAddressOffset, ReadWriteEnums.ReadCtl);
            }
        }
        /// <summary>
        /// Stores payload byte 0 as the current user mode, then requests the hidden mode index.
        /// </summary>
        private static void HandleLoadDeviceMode(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.LoadDeviceMode) { return; }
            GlobalParameter.Instance.CurrentUserMode = packetSource[0];
            systemEnums = SystemEnums.HideLoadDeviceMode;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.HideLoadDeviceMode, null, ReadWriteEnums.ReadCtl);
        }
        /// <summary>
        /// Stores payload byte 0 as the current hidden mode, then requests IsShowSync.
        /// </summary>
        private static void HandleHideLoadDeviceMode(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.HideLoadDeviceMode) { return; }
            GlobalParameter.Instance.CurrentHideMode = packetSource[0];
            systemEnums = SystemEnums.IsShowSync;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.IsShowSync, null, ReadWriteEnums.ReadCtl);
        }
        /// <summary>
        /// A zero in byte 0 sets LRIndependent to true and any other value sets it to false. The
        /// marker changes before the payload is read.
        /// </summary>
        private static void HandleIsShowSync(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.IsShowSync) { return; }
            systemEnums = SystemEnums.ShowHiddenView;
            GlobalParameter.Instance.LRIndependent = packetSource[0] == 0;
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.ShowHiddenView, null, ReadWriteEnums.ReadCtl);
        }
        /// <summary>
        /// Stores the lock state from byte 0 and requests the password.
        /// </summary>
        private static void HandlePanelLock(byte[] packetSource)
        {
            if (systemEnums != SystemEnums.PanelLock) { return; };
            systemEnums = SystemEnums.PanelLockPassword;
            GlobalParameter.Instance.PanelLock = packetSource[0];
            CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.PanelLockPassword, null, ReadWriteEnums.ReadCtl);
        }
        /// <summary>
        /// The whole payload is decoded as ASCII, so any padding bytes in the reply stay part of
        /// PassWord, and bytes above 0x7F become '?'. Storing it completes the sequence and raises
        /// FinishInitEvent.
        /// </summary>
        private static void HandlePanelLockPassword(byte[] packetSource)
        {
            string password = Encoding.ASCII.GetString(packetSource, 0, packetSource.Length);
            GlobalParameter.Instance.PassWord = password;
            FinishInitEvent?.Invoke(null, new EventArgs());
        }
        #endregion
        /// <summary>
        /// Appends a reply's payload only if the reply continues exactly where the list ends.
        /// Register addresses count 16-bit words, so registerAddress * 2 must equal the bytes
        /// already held, and a list at exactly modulelen takes nothing more. Replies that repeat or
        /// skip a chunk are ignored with no new request. Example: with 50 bytes held, a reply for
        /// register 25 is appended, while one for register 0 or 50 is not.
        /// </summary>
        private static void ProcessData(AudioChannels module, List<byte> Data, byte registerAddress, AudioChannels nextModule, byte[] packetSource, int modulelen)
        {
            if (Data.Count == registerAddress * 2 && Data.Count != modulelen) //如果字段已经堵住了范围  等待下一波数据
            {
                Data.AddRange(packetSource);
                // setValue is the request body: element 0 is the module id and element 1 is the
                // register offset to read from.
                ushort[] setValue = { (byte)module, 0 };
                // While the list is still short of modulelen, ask for the same module 25 registers
                // further on. The next reply passes the offset check only if this one carried
                // exactly 50 bytes: registers 0, 25 and 50 line up with 0, 50 and 100 bytes held.
                if (modulelen - Data.Count > 0)
                {
                    setValue[1] = (ushort)(registerAddress + 25);
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, setValue, ReadWriteEnums.ReadCtl);
                }
                else
                {
                    //如果是基本也结束
                    if (module == AudioChannels.DisplayExtensions && Data.Count == 15 * 2)
                    {
                        //如果是从pc中或回导数据  载入数据解析完成
                        if (GlobalParameter.Instance.IsLoadMode || GlobalParameter.Instance.IsLoadPC)
                        {
                            GlobalParameter.Instance.DataInit();
                            LoadFinishEvent?.Invoke(null, new EventArgs());
                            return;
                        }
                    }
                    else if (module == AudioChannels.MICBHidden && Data.Count == 0x10 * 3 + 4)
                    {
                        if (GlobalParameter.Instance.IsLoadHideMode || GlobalParameter.Instance.IsLoadHidePC)
                        {
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MusicHidden);
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MICAHidden);
                            GlobalParameter.Instance.DataHideInit(AudioChannels.MICBHidden);
                            //最终处理
                            LoadFinishEvent?.Invoke(null, new EventArgs());//加载panel完成
                            return;
                        }
                    }
                    //如果是基本模式最后发送额外数据的载入
                    if (nextModule == AudioChannels.DeviceSettings)
                    {
                        GlobalParameter.Instance.DataInit();
                        GlobalParameter.Instance.ModeItemSource.Clear();
                        ushort[] registerAddressOffset = { 0 };
                        // HandleDeviceModeName takes names only while systemEnums equals the
                        // enum's default value, so this assignment and that check together decide
                        // whether the first name is accepted.
                        systemEnums = SystemEnums.DeviceModeName;
                        CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.DeviceModeName, registerAddressOffset, ReadWriteEnums.ReadCtl);
                        return;
                    }
                    else
                    {
                        // Otherwise request the first chunk of the next module, starting at
                        // register 0.
                        setValue[0] = (byte)nextModule;
                        setValue[1] = 0;
                    }
                    CommunicationFactory.communication.SendCommand(AudioChannels.DeviceSettings, SystemEnums.LoadDeviceDataToPC, setValue, ReadWriteEnums.ReadCtl);
                }
            }
        }
    }
}
