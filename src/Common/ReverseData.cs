/*
 * Turns the parameter objects held by GlobalParameter.Instance into the byte buffers stored in
 * GlobalParameter.Instance.ChannelData, one method per screen or channel group. Each value is
 * written as a 16-bit field, low byte first. Most methods write by fixed offset into a buffer that
 * must already exist and be long enough, while ReverseDataHideInit and ReverseDDataRightMusicInit
 * build a new list and store it in place of the old one. No method here sends anything: the
 * parameters must be updated before the matching method runs, and the buffer is read after it
 * returns.
 */
using BlankApp.Enums;
using System;
using System.Collections.Generic;

namespace BlankApp.Common
{
    /// <summary>
    /// Shared encodings used across the methods: an EQ band is five 16-bit fields (type, frequency,
    /// gain, Q, S) taking 10 bytes. Gain is sent as (gain + 24) / 0.2, so -24..24 dB maps to
    /// 0..240. Q and S are rounded to one decimal and multiplied by 10. Signed levels get a fixed
    /// offset added so the value sent is non-negative. Byte casts keep only the low 8 bits of each
    /// shifted value.
    /// </summary>
    public static class ReverseData
    {
        /// <summary>
        /// 反转系统音量数据（在这里人为规定发送数据）
        /// </summary>
        public static void ReverseVolInit()
        {
            // This writes in place into the VolumeSettings buffer, which must already hold at least
            // 22 bytes. There are eleven 16-bit fields, each low byte first. Bits above 16 are
            // dropped by the byte casts.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.VolumeSettings];
            // Example of the split used for every field below: a MicrophoneVolume of 300 is
            // 0x012C, so byte 0 gets 0x2C and byte 1 gets 0x01.
            list[0] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume & 0xff);
            list[1] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneVolume >> 8);
            list[2] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicVolume & 0xff);
            list[3] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicVolume >> 8);
            list[4] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume & 0xff);
            list[5] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectVolume >> 8);
            list[6] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume & 0xff);
            list[7] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneMaxVolume >> 8);
            list[8] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume & 0xff);
            list[9] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicMaxVolume >> 8);
            list[10] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume & 0xff);
            list[11] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectMaxVolume >> 8);
            list[12] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume & 0xff);
            list[13] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MicrophoneStartupVolume >> 8);
            list[14] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume & 0xff);
            list[15] = (byte)(GlobalParameter.Instance.SysVolumeParameters.MusicStartupVolume >> 8);
            list[16] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume & 0xff);
            list[17] = (byte)(GlobalParameter.Instance.SysVolumeParameters.SoundEffectStartupVolume >> 8);
            // The mode and mute settings use the same two-byte slots as the volumes, so a flag
            // value of 1 goes out as bytes 1, 0.
            list[18] = (byte)(GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent & 0xff);
            list[19] = (byte)(GlobalParameter.Instance.SysVolumeParameters.ModeVolumeIndependent >> 8);
            list[20] = (byte)(GlobalParameter.Instance.SysVolumeParameters.Mute & 0xff);
            list[21] = (byte)(GlobalParameter.Instance.SysVolumeParameters.Mute >> 8);
        }
        /// <summary>
        /// 反转音响隐藏数据（在这里人为规定发送数据，用于音响隐藏页面参数改变时进行数据的反转，新标签页不存储参数，只有发送数据的功能）
        /// </summary>
        public static void ReverseDataHideInit(AudioChannels audioChannels)
        {
            // The list starts empty and grows by Add, so its final length comes only from the
            // writes below: 2 bypass bytes plus 5 bands of 10 bytes, 52 bytes in all.
            var list = new List<byte>();
            var channels = audioChannels;
            // The bypass setting goes through Convert.ToInt16 into an int; only its two low bytes
            // reach the list.
            int bypass = Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass);
            list.Add((byte)(bypass & 0xff));
            list.Add((byte)(bypass >> 8 & 0xff));
            // Only the first five entries of GFQT for the given channel are read, so that
            // collection must hold at least five bands. Each band adds its fields in the fixed
            // order type, frequency, gain, Q, S.
            for (int i = 0; i < 5; i++)
            {
                list.Add((byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T & 0xff));
                list.Add((byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T >> 8 & 0xff));
                // Frequency is cast to ushort before the split, so the two bytes are its low 16
                // bits.
                ushort ValData = (ushort)GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq;
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                // Shifting by 24 moves the -24..24 range to 0..48 before scaling. Example: a gain
                // of -3 becomes 21, then 21 / 0.2 gives 105, which is sent as bytes 105, 0.
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                // The gain is rounded to one decimal first, so each 0.2 dB step lands on a whole
                // number before the second Math.Round.
                ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                // Q is rounded to one decimal and then scaled by 10. Example: a Q of 1.41 becomes
                // 1.4 and is sent as 14.
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                // S uses the same one-decimal, times-ten scale as Q, so an S of 0.7 is sent as 7.
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));
            }
            // The stored buffer is replaced by the new list, not edited in place. Code that still
            // holds the previous list keeps the old bytes.
            GlobalParameter.Instance.ChannelData[audioChannels] = list;
        }

        /// <summary>
        /// 反转音乐右声道均衡器数据
        /// </summary>
        public static void ReverseDDataRightMusicInit()
        {
            // Unlike the hide-page buffer, this list has no bypass header and starts directly with
            // band 0. It ends up 15 × 10 = 150 bytes long.
            var list = new List<byte>();
            var channels = AudioChannels.MusicRight;
            // Reads GFQT[0] to GFQT[14] of the right music channel, so that channel needs at least
            // 15 bands.
            for (int i = 0; i < 15; i++)
            {
                list.Add((byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T & 0xff));
                list.Add((byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T >> 8 & 0xff));
                ushort ValData = (ushort)GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq;
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));

                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                list.Add((byte)(ValData & 0xff));
                list.Add((byte)(ValData >> 8 & 0xff));
            }
            // Replaces the MusicRight buffer with the new 150-byte list, so its length is always
            // exactly this layout's size.
            GlobalParameter.Instance.ChannelData[AudioChannels.MusicRight] = list;
        }

        /// <summary>
        /// 反转音乐左声道系统设置的数据（只有当系统设置里的音乐需要保存数据时，点击保存按钮，才用此方法反序列化数据，然后用相应接口发送）
        /// </summary>
        public static void ReverseDataLeftMusicInit()
        {
            //音乐左声道的op数据包括:音乐立体声（单声道）输入-->立体声输出
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.MusicLeft];
            // Input volumes are sent as (volume + 10) / 0.5, and the cast truncates instead of
            // rounding. Example: 0 dB gives 20, -10 dB gives 0, and 2.3 gives 24.6, which is sent
            // as 24.
            UInt16 ADSet1 = (UInt16)((GlobalParameter.Instance.MusicParameters.AnalogInput1Volume + 10d) / 0.5d);
            list[0] = (byte)(ADSet1 & 0xff);
            list[1] = (byte)(ADSet1 >> 8 & 0xff);
            ADSet1 = (UInt16)((GlobalParameter.Instance.MusicParameters.AnalogInput2Volume + 10d) / 0.5d);
            list[2] = (byte)(ADSet1 & 0xff);
            list[3] = (byte)(ADSet1 >> 8 & 0xff);
            ADSet1 = (UInt16)((GlobalParameter.Instance.MusicParameters.OpticalFiberVolume + 10d) / 0.5d);
            list[4] = (byte)(ADSet1 & 0xff);
            list[5] = (byte)(ADSet1 >> 8 & 0xff);
            ADSet1 = (UInt16)((GlobalParameter.Instance.MusicParameters.BluetoothInputVolume + 10d) / 0.5d);
            // The Bluetooth and USB input volumes sit at 186–189, after the block at 170–185, so
            // the MusicLeft buffer must already be at least 192 bytes long.
            list[186] = (byte)(ADSet1 & 0xff);
            list[187] = (byte)(ADSet1 >> 8 & 0xff);
            ADSet1 = (UInt16)((GlobalParameter.Instance.MusicParameters.USBtoothInputVolume + 10d) / 0.5d);
            list[188] = (byte)(ADSet1 & 0xff);
            list[189] = (byte)(ADSet1 >> 8 & 0xff);
            // Addition binds tighter than & and >>, so the offset is applied before both the mask
            // and the shift. A pitch shift of -7 is sent as 0, and -3 is sent as 4.
            list[6] = (byte)(GlobalParameter.Instance.MusicParameters.PitchShift + 7 & 0xff);
            list[7] = (byte)(GlobalParameter.Instance.MusicParameters.PitchShift + 7 >> 8);

            // Bytes 8–15 hold the low-cut type, low-cut value, high-cut type and high-cut value,
            // in that order, each as two bytes.
            list[8] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].LType & 0xff);
            list[9] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].LType >> 8);
            int ValData = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].L_VAL;
            list[10] = (byte)(ValData & 0xff);
            list[11] = (byte)(ValData >> 8);
            list[12] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].HType & 0xff);
            list[13] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].HType >> 8);
            ValData = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].H_VAL;
            list[14] = (byte)(ValData & 0xff);
            list[15] = (byte)(ValData >> 8);

            // The flag is inverted: the field is 1 when MusicStereoSync is 0, and 0 for any other
            // value. Its high byte is therefore always 0.
            list[16] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0 ? true : false) & 0xff);
            list[17] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.MusicStereoSync == 0 ? true : false) >> 8);
            // The bypass flag takes the two bytes just before the first band, at 18–19.
            list[18] = (byte)(Convert.ToInt16(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].ByBass) & 0xff);
            list[19] = (byte)(Convert.ToInt16(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].ByBass) >> 8);
            // The 15 bands take offsets 20 to 169. Band i starts at 20 + 10·i, so band 14 starts
            // at 160.
            for (int i = 0; i < 15; i++)
            {
                // The five field offsets 20, 22, 24, 26 and 28 plus 10·i give each band's type,
                // frequency, gain, Q and S slots.
                list[20 + 10 * i] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].PEQ_T & 0xff);
                list[20 + 10 * i + 1] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].PEQ_T >> 8);
                // The frequency goes through ushort before being stored in the int ValData, so
                // only its low 16 bits are kept.
                ValData = (ushort)GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].Freq;
                list[22 + 10 * i] = (byte)(ValData & 0xff);
                list[22 + 10 * i + 1] = (byte)(ValData >> 8);
                double Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].Gain + 24;
                ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[24 + 10 * i] = (byte)(ValData & 0xff);
                list[24 + 10 * i + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].QValue, 1) * 10.0F);
                list[26 + 10 * i] = (byte)(ValData & 0xff);
                list[26 + 10 * i + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicLeft].GFQT[i].SValue, 1) * 10.0F);
                list[28 + 10 * i] = (byte)(ValData & 0xff);
                list[28 + 10 * i + 1] = (byte)(ValData >> 8);
            }
            // Bytes 170–185 come after the band block: mode, singing/dancing mode, delay, input
            // choice, two sync flags, then the high-pass type and cutoff for the main output.
            list[170] = (byte)(GlobalParameter.Instance.MusicParameters.AutoOrManual & 0xff);
            list[171] = (byte)(GlobalParameter.Instance.MusicParameters.AutoOrManual >> 8);
            list[172] = (byte)(GlobalParameter.Instance.MusicParameters.SingingOrDancingMode & 0xff);
            list[173] = (byte)(GlobalParameter.Instance.MusicParameters.SingingOrDancingMode >> 8);
            list[174] = (byte)(GlobalParameter.Instance.MusicParameters.MusicDelay & 0xff);
            list[175] = (byte)(GlobalParameter.Instance.MusicParameters.MusicDelay >> 8);
            list[176] = (byte)(GlobalParameter.Instance.MusicParameters.MusicInputChoice & 0xff);
            list[177] = (byte)(GlobalParameter.Instance.MusicParameters.MusicInputChoice >> 8);
            // Both output sync flags use the same inversion as MusicStereoSync at bytes 16–17: a
            // setting of 0 is sent as 1.
            list[178] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.MainOutputStereoSync == 0 ? true : false) & 0xff);
            list[179] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.MainOutputStereoSync == 0 ? true : false) >> 8);
            list[180] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync == 0 ? true : false) & 0xff);
            list[181] = (byte)(Convert.ToInt16(GlobalParameter.Instance.MusicParameters.SurroundSoundStereoSync == 0 ? true : false) >> 8);
            list[182] = (byte)(GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType & 0xff);
            list[183] = (byte)(GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassType >> 8);

            // The cutoff frequency is read into an int without a ushort cast, so the byte casts
            // alone drop anything above 16 bits.
            ValData = GlobalParameter.Instance.MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency;
            list[184] = (byte)(ValData & 0xff);
            list[185] = (byte)(ValData >> 8);
            // The noise-gate start level is written as is, with no offset. A negative level is
            // therefore sent in two's-complement form through the low two bytes.
            list[190] = (byte)(GlobalParameter.Instance.MusicParameters.NoiseGateStartLevel & 0xff);
            list[191] = (byte)(GlobalParameter.Instance.MusicParameters.NoiseGateStartLevel >> 8);

        }

        /// <summary>
        /// 反转动态均衡器音乐左声道系统设置的数据（只有当系统设置里的动态均衡器需要保存数据时，点击保存按钮，才用此方法反序列化数据，然后用相应接口发送）
        /// </summary>
        public static void ReverseDataDynamicEqualizerInit()
        {
            // Written in place. Bytes 0–1 are never touched here, and the three bands reach offset
            // 61, so this buffer must hold at least 62 bytes.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.MusicDynamicEqualizer];
            //动态均衡状态
            for (int i = 0; i < 3; i++)//分别:低音，中音，高音
            {
                // Each of the three bands takes a 20-byte block at 2 + 20·i: enabled flag, filter
                // type, frequency, gain, Q, S, startup level, start time, release time and ratio
                // index.
                int index = 2 + 20 * i;
                list[index] = (byte)(GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled & 0xff);
                list[index + 1] = (byte)(GlobalParameter.Instance.DynamicEqualizationParameters[i].ChannelEnabled >> 8);

                index = 4 + 20 * i;
                // Band i of the dynamic EQ takes its filter fields from GFQT[i] and its dynamics
                // fields from DynamicEqualizationParameters[i], so both collections must hold at
                // least three entries in the same order.
                list[index] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].PEQ_T & 0xff);
                list[index + 1] = (byte)(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].PEQ_T >> 8);

                // The frequency is read straight into an int with no ushort cast, unlike the
                // static EQ methods above. The byte casts still keep only the low 16 bits.
                int ValData = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].Freq;
                index = 6 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                double Gain = GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].Gain + 24;
                ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                index = 8 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].QValue, 1) * 10.0F);
                index = 10 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[AudioChannels.MusicDynamicEqualizer].GFQT[i].SValue, 1) * 10.0F);
                index = 12 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);

                index = 14 + 20 * i;
                // The startup level is raised by 60 so that a level of -60 is sent as 0. Example:
                // -20 is sent as 40.
                ushort TempData = (ushort)(GlobalParameter.Instance.DynamicEqualizationParameters[i].StartupLevel + 60);
                list[index] = (byte)(TempData & 0xff);
                list[index + 1] = (byte)(TempData >> 8);

                // The start and release times are sent as raw integers, with no offset or scaling.
                ValData = GlobalParameter.Instance.DynamicEqualizationParameters[i].StartTime;
                index = 16 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                ValData = GlobalParameter.Instance.DynamicEqualizationParameters[i].RealseTime;
                index = 18 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                // The value sent is not the ratio itself but whatever FindClosestIndex returns
                // when comparing the ratio with ValuesTab.RadatTab. The same lookup is used for
                // the microphone and output limiter ratios.
                ValData = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.DynamicEqualizationParameters[i].DynamicRatio, ValuesTab.RadatTab);
                index = 20 + 20 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
            }
        }

        /// <summary>
        /// 反转麦克风左/右声道数据（系统设置的麦克风数据发送前都需要反序列化数据）
        /// </summary>
        /// <param name="audioChannels"></param>
        public static void ReverseDataMicInit(AudioChannels audioChannels)
        {
            // The microphone buffer is edited in place. The scalar fields are written to offsets
            // 0–29 and the band loop fills the rest.
            var list = GlobalParameter.Instance.ChannelData[audioChannels];
            // Only MIC1 selects slot 0; every other channel passed in, not only a second
            // microphone, reads MicrophoneParameters[1].
            int slot = audioChannels == AudioChannels.MIC1 ? 0 : 1;//对应的数组索引
            var channels = audioChannels;
            int index = 0;
            //麦克风输入增益
            UInt16 ADSet1 = (UInt16)((GlobalParameter.Instance.MicrophoneParameters[slot].MicInputGain + 10d) / 0.5d);
            list[index] = (byte)(ADSet1 & 0xff);
            list[index + 1] = (byte)(ADSet1 >> 8);
            //麦克风抑制啸叫
            index = 2;
            // The howling suppression setting is sent as its raw value at bytes 2–3.
            list[index] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].HowlingSuppression & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].HowlingSuppression >> 8);

            //麦克风多路接收反相设置
            index = 6;
            // The phase setting at 6–7 and the effect-send volume at 8–9 are raw values. They are
            // written before the noise gate at 4–5, but the slots do not overlap, so the order of
            // these writes does not change the result.
            list[index] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].Phase & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].Phase >> 8);

            index = 8;
            list[index] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].MicrophoneIntoEffectVolume & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.MicrophoneParameters[slot].MicrophoneIntoEffectVolume >> 8);

            //噪声门阈值电平
            index = 4;
            // The threshold is raised by 90 before the ushort cast. Example: -60 is sent as 30,
            // and -90 is sent as 0.
            ushort NoiseValue = (ushort)(GlobalParameter.Instance.MicrophoneParameters[slot].NoiseGateThresholdLevel + 90);
            list[index] = (byte)(NoiseValue & 0xff);
            list[index + 1] = (byte)(NoiseValue >> 8);

            //限幅器起启动电平
            index = 10;
            // The limiter startup level is raised by 50, so -10 is sent as 40.
            ushort LimitValue = (ushort)(GlobalParameter.Instance.MicrophoneParameters[slot].LimiterStartupLevel + 50);
            list[index] = (byte)(LimitValue & 0xff);
            list[index + 1] = (byte)(LimitValue >> 8);

            //限幅器启动时间
            int ValData = GlobalParameter.Instance.MicrophoneParameters[slot].LimiterStartTime;
            index = 12;
            list[index] = (byte)(ValData & 0xff);
            list[index + 1] = (byte)(ValData >> 8);
            //限幅器释放时间
            ValData = GlobalParameter.Instance.MicrophoneParameters[slot].LimiterRealseTime;
            index = 14;
            list[index] = (byte)(ValData & 0xff);
            list[index + 1] = (byte)(ValData >> 8);
            //限幅器的压缩比
            ValData = GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.MicrophoneParameters[slot].LimiterCompressionRatio, ValuesTab.RadatTab);
            // The compression ratio takes bytes 16–17 as a table index rather than the raw ratio
            // value.
            index = 16;
            list[index] = (byte)(ValData & 0xff);
            list[index + 1] = (byte)(ValData >> 8);
            index = 18;
            // Bytes 18–25 hold the low-cut type and value and then the high-cut type and value, as
            // in the music and effect buffers.
            list[index] = (byte)(GlobalParameter.Instance.AllEQParam[channels].LType & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.AllEQParam[channels].LType >> 8);
            ValData = GlobalParameter.Instance.AllEQParam[channels].L_VAL;
            index = 20;
            list[index] = (byte)(ValData & 0xff);
            list[index + 1] = (byte)(ValData >> 8);
            index = 22;
            list[index] = (byte)(GlobalParameter.Instance.AllEQParam[channels].HType & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.AllEQParam[channels].HType >> 8);
            ValData = GlobalParameter.Instance.AllEQParam[channels].H_VAL;
            index = 24;
            list[index] = (byte)(ValData & 0xff);
            list[index + 1] = (byte)(ValData >> 8);
            index = 26;
            // This flag is inverted: it is 1 when MicStereoSync is 0 and 0 otherwise.
            int PreAmpRef = GlobalParameter.Instance.MicrophoneParameters[slot].MicStereoSync == 0 ? 1 : 0;
            list[index] = (byte)(PreAmpRef & 0xff);
            list[index + 1] = (byte)0;//长度为2，高字节固定为0
            index = 28;
            // Only the low byte of the bypass value is kept. The high byte is set to 0 whatever
            // the converted value is.
            int IsByPass = (Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass));
            list[index] = (byte)(IsByPass & 0xff);
            list[index + 1] = (byte)0;
            for (int i = 0; i < 20; i++)
            {
                // There are 20 bands of 10 bytes starting at offset 30, so the last band ends at
                // offset 229 and the microphone buffer must hold at least 230 bytes.
                index = 30 + 10 * i;
                list[index] = (byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T & 0xff);
                list[index + 1] = (byte)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T >> 8);
                ValData = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq;

                index = 32 + 10 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                // Band gains are mapped from -24..24 dB to 0..240 here too. A gain of 6 is sent as
                // 150.
                ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                index = 34 + 10 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                index = 36 + 10 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                index = 38 + 10 * i;
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
            }
        }
        /// <summary>
        /// Fills one echo effect buffer in place: nine effect fields at 0–17, the cut filters at
        /// 18–25, bypass at 26–27, then seven EQ bands from 28 through 97. The buffer must
        /// therefore be at least 98 bytes long.
        /// </summary>
        public static void ReverseDataEchoInit(AudioChannels audioChannels)
        {
            var list = GlobalParameter.Instance.ChannelData[audioChannels];
            // Only ECHOA selects slot 0; any other channel reads Effect1Parameters[1].
            int slot = audioChannels == AudioChannels.ECHOA ? 0 : 1;//对应的数组索引
            var channels = audioChannels;
            int index;
            index = 0;
            // The volume, phase, direct sound and direct-sound phase are cast straight to ushort
            // with no offset.
            ushort EchoVolumeValue = (ushort)GlobalParameter.Instance.Effect1Parameters[slot].EchoVolume;
            list[index + 0] = (byte)(EchoVolumeValue & 0xff);
            list[index + 1] = (byte)(EchoVolumeValue >> 8);
            index = 2;
            ushort EchoPhaseValue = (ushort)GlobalParameter.Instance.Effect1Parameters[slot].EchoPhase;
            list[index + 0] = (byte)(EchoPhaseValue & 0xff);
            list[index + 1] = (byte)(EchoPhaseValue >> 8);
            index = 4;
            ushort EchoDirectSoundValue = (ushort)GlobalParameter.Instance.Effect1Parameters[slot].EchoDirectSound;
            list[index + 0] = (byte)(EchoDirectSoundValue & 0xff);
            list[index + 1] = (byte)(EchoDirectSoundValue >> 8);
            index = 6;
            ushort EchoDirectSoundPhaseValue = (ushort)GlobalParameter.Instance.Effect1Parameters[slot].EchoDirectSoundPhase;
            list[index + 0] = (byte)(EchoDirectSoundPhaseValue & 0xff);
            list[index + 1] = (byte)(EchoDirectSoundPhaseValue >> 8);
            index = 8;
            // The pre-delay is raised by 100 before sending, so a pre-delay of 0 is sent as 100.
            ushort EchoPreDelayValue = (ushort)(GlobalParameter.Instance.Effect1Parameters[slot].EchoPreDelay + 100);
            list[index + 0] = (byte)(EchoPreDelayValue & 0xff);
            list[index + 1] = (byte)(EchoPreDelayValue >> 8);
            index = 10;
            // The delay time is sent halved, and the ushort result keeps no fraction. Example:
            // both 250 and 251 are sent as 125.
            ushort EchoDelayTimeValue = (ushort)(GlobalParameter.Instance.Effect1Parameters[slot].EchoDelayTime / 2);
            list[index + 0] = (byte)(EchoDelayTimeValue & 0xff);
            list[index + 1] = (byte)(EchoDelayTimeValue >> 8);
            index = 12;
            ushort EchoRepeatRatioValue = (ushort)GlobalParameter.Instance.Effect1Parameters[slot].EchoRepeatRatio;
            list[index + 0] = (byte)(EchoRepeatRatioValue & 0xff);
            list[index + 1] = (byte)(EchoRepeatRatioValue >> 8);
            index = 14;
            // The right channel pre-delay is sent raw, while the right channel delay on the next
            // field gets a +50 offset, so a delay of 0 is sent as 50.
            ushort RightChannelPreDelayValue = (ushort)(GlobalParameter.Instance.Effect1Parameters[slot].RightChannelPreDelay);
            list[index] = (byte)(RightChannelPreDelayValue & 0xff);
            list[index + 1] = (byte)(RightChannelPreDelayValue >> 8);
            index = 16;
            ushort RightChannelDelayValue = (ushort)(GlobalParameter.Instance.Effect1Parameters[slot].RightChannelDelay + 50);
            list[index] = (byte)(RightChannelDelayValue & 0xff);
            list[index + 1] = (byte)(RightChannelDelayValue >> 8);
            index = 18;
            // The cut filter types and values take bytes 18–25. The value variable is reused for
            // the high-cut value as well.
            ushort EQLTypeValue = (ushort)(GlobalParameter.Instance.AllEQParam[channels].LType);
            list[index] = (byte)(EQLTypeValue & 0xff);
            list[index + 1] = (byte)(EQLTypeValue >> 8);
            // EQLValValue is reused below for every int field, including each band's frequency,
            // gain, Q and S.
            int EQLValValue = GlobalParameter.Instance.AllEQParam[channels].L_VAL;
            index = 20;
            list[index] = (byte)(EQLValValue & 0xff);
            list[index + 1] = (byte)(EQLValValue >> 8);
            index = 22;
            ushort EQHTypeValue = (ushort)(GlobalParameter.Instance.AllEQParam[channels].HType);
            list[index] = (byte)(EQHTypeValue & 0xff);
            list[index + 1] = (byte)(EQHTypeValue >> 8);
            EQLValValue = GlobalParameter.Instance.AllEQParam[channels].H_VAL;
            index = 24;
            list[index] = (byte)(EQLValValue & 0xff);
            list[index + 1] = (byte)(EQLValValue >> 8);
            index = 26;
            // Here the bypass keeps both bytes of the converted value, unlike the microphone and
            // reverb buffers, where the high byte is forced to 0.
            ushort EQBYPASSValue = (ushort)(Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass));
            list[index] = (byte)(EQBYPASSValue & 0xff);
            list[index + 1] = (byte)(EQBYPASSValue >> 8);
            // Reads GFQT[0..6]. Band i starts at 28 + 10·i, so band 6 ends at byte 97.
            for (int i = 0; i < 7; i++)
            {
                index = 28 + 10 * i;
                ushort PEQ_TValue = (ushort)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T);
                list[index] = (byte)(PEQ_TValue & 0xff);
                list[index + 1] = (byte)(PEQ_TValue >> 8);
                EQLValValue = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq;
                index = 30 + 10 * i;
                list[index] = (byte)(EQLValValue & 0xff);
                list[index + 1] = (byte)(EQLValValue >> 8);
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                // This is the same (gain + 24) / 0.2 mapping as in the other EQ blocks, stored
                // through the reused int variable.
                EQLValValue = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                index = 32 + 10 * i;
                list[index] = (byte)(EQLValValue & 0xff);
                list[index + 1] = (byte)(EQLValValue >> 8);
                EQLValValue = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                index = 34 + 10 * i;
                list[index] = (byte)(EQLValValue & 0xff);
                list[index + 1] = (byte)(EQLValValue >> 8);
                EQLValValue = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                index = 36 + 10 * i;
                list[index] = (byte)(EQLValValue & 0xff);
                list[index + 1] = (byte)(EQLValValue >> 8);
            }
        }

        /// <summary>
        /// Fills the single reverb buffer in place: effect fields at 0–11, cuts at 12–19, bypass at
        /// 20–21, then seven bands at 22–91. The buffer must therefore hold at least 92 bytes.
        /// </summary>
        public static void ReverseDataReverbInit()
        {
            // Only Effect2Parameters[0] is read; the reverb has no slot selection like the echo
            // and microphone methods.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.REVERB];
            var channels = AudioChannels.REVERB;
            int index = 0;
            //混响增益
            ushort ReverbGain = (ushort)GlobalParameter.Instance.Effect2Parameters[0].ReverbVolume;
            list[index] = (byte)(ReverbGain & 0xff);
            list[index + 1] = (byte)(ReverbGain >> 8);
            index = 2;
            //反相：0-正向，1-反向
            list[index] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPhase >> 8);
            //直填音增益
            index = 4;
            list[index] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSound >> 8);
            //直填音反相：0-正向，1-反向
            index = 6;
            list[index] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase & 0xff);
            list[index + 1] = (byte)(GlobalParameter.Instance.Effect2Parameters[0].ReverbDirectSoundPhase >> 8);
            //预延时
            index = 8;
            // The reverb pre-delay is halved before sending, so a pre-delay of 40 is sent as 20.
            ushort RDelayValue = (ushort)(GlobalParameter.Instance.Effect2Parameters[0].ReverbPreDelay / 2);
            list[index] = (byte)(RDelayValue & 0xff);
            list[index + 1] = (byte)(RDelayValue >> 8);
            //混响时间
            index = 10;
            // The reverb time is sent in steps of 62.5 and rounded to the nearest step. Example:
            // 2000 gives 32, and 1000 gives 16.
            ushort TimeValue = (ushort)Math.Round((GlobalParameter.Instance.Effect2Parameters[0].ReverbTime / 62.5));
            list[index] = (byte)(TimeValue & 0xff);
            list[index + 1] = (byte)(TimeValue >> 8);
            //滤波类型(低切)
            index = 12;
            // The low-cut type and frequency take bytes 12–15, and the high-cut pair takes 16–19.
            ushort FType = (ushort)(GlobalParameter.Instance.AllEQParam[channels].LType);
            list[index] = (byte)(FType & 0xff);
            list[index + 1] = (byte)(FType >> 8);
            //截止频率(低切)
            int FreqValue = GlobalParameter.Instance.AllEQParam[channels].L_VAL;
            index = 14;
            list[index] = (byte)(FreqValue & 0xff);
            list[index + 1] = (byte)(FreqValue >> 8);
            //滤波类型(高切)
            index = 16;
            ushort HType = (ushort)(GlobalParameter.Instance.AllEQParam[channels].HType);
            list[index] = (byte)(HType & 0xff);
            list[index + 1] = (byte)(HType >> 8);
            FreqValue = GlobalParameter.Instance.AllEQParam[channels].H_VAL;
            index = 18;
            list[index] = (byte)(FreqValue & 0xff);
            list[index + 1] = (byte)(FreqValue >> 8);
            //参数1 eq bypass
            index = 20;
            // Only the low byte of the bypass value is kept. The high byte is written as 0.
            ushort Type = (ushort)(Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass));
            list[index] = (byte)(Type & 0xff);
            list[index + 1] = (byte)0;//长度为2，高字节固定为0
            // Band i starts at 22 + 10·i. The seven bands read GFQT[0..6] and end at byte 91.
            for (int i = 0; i < 7; i++)
            {
                index = 22 + 10 * i;
                ushort PEQTypeValue = (ushort)GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T;
                list[index] = (byte)(PEQTypeValue & 0xff);
                list[index + 1] = (byte)(PEQTypeValue >> 8);
                //列表1 滤波器中心频率 数据类型 int 长度2 偏移量 24+10*n
                index = 24 + 10 * i;
                int FreqData = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq;
                list[index] = (byte)(FreqData & 0xff);
                list[index + 1] = (byte)(FreqData >> 8);
                //列表1  增益 数据类型 int 长度2 偏移量 26+10*n
                index = 26 + 10 * i;
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                // Gain uses the usual mapping. The first Math.Round keeps one decimal, so 0.2 dB
                // steps come out as whole numbers.
                ushort ValData = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);

                index = 28 + 10 * i;
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
                //列表1  S值 数据类型 int 长度2 偏移量 30+10*n
                index = 30 + 10 * i;
                ValData = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                list[index] = (byte)(ValData & 0xff);
                list[index + 1] = (byte)(ValData >> 8);
            }
        }
        /// <summary>
        /// 音响输出 数据反序列化
        /// </summary>
        /// <param name="audioChannels"></param>
        public static void ReverseDataOutPutInit(AudioChannels audioChannels)
        {
            // The output parameters and the EQ settings are both looked up with the same channel
            // key, so OutPutParameters and AllEQParam must both hold an entry for it.
            var list = GlobalParameter.Instance.ChannelData[audioChannels];
            var channels = audioChannels;
            int index = 0;
            // Bytes 0–19 are five volume/phase pairs in the order music, direct sound, echo A,
            // echo B, reverb. Each is masked to its two low bytes.
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].MusicVolume & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].MusicVolume >> 8) & 0xff);
            index = 2;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].MusicPhase & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].MusicPhase >> 8) & 0xff);
            index = 4;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].DirectSoundVolume & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].DirectSoundVolume >> 8) & 0xff);
            index = 6;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].DirectSoundPhase & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].DirectSoundPhase >> 8) & 0xff);
            index = 8;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].EchoAVolume & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].EchoAVolume >> 8) & 0xff);
            index = 10;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].EchoAPhase & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].EchoAPhase >> 8) & 0xff);
            index = 12;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].EchoBVolume & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].EchoBVolume >> 8) & 0xff);
            index = 14;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].EchoBPhase & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].EchoBPhase >> 8) & 0xff);
            index = 16;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].ReverbVolume & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].ReverbVolume >> 8) & 0xff);
            index = 18;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].ReverbPhase & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].ReverbPhase >> 8) & 0xff);
            index = 20;
            // The delay is cast to ushort and sent without scaling.
            ushort DelayValue = (ushort)(GlobalParameter.Instance.OutPutParameters[audioChannels].Delay);
            list[index] = (byte)(DelayValue & 0xff);
            list[index + 1] = (byte)((DelayValue >> 8) & 0xff);
            index = 22;
            list[index] = (byte)(GlobalParameter.Instance.OutPutParameters[audioChannels].Mute & 0xff);
            list[index + 1] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].Mute >> 8) & 0xff);
            index = 24;
            // The limiter startup level is raised by 36, so -12 is sent as 24 and -36 is sent as
            // 0.
            list[index] = (byte)((GlobalParameter.Instance.OutPutParameters[audioChannels].LimiterStartupLevel + 36) & 0xff);
            list[index + 1] = (byte)(((GlobalParameter.Instance.OutPutParameters[audioChannels].LimiterStartupLevel + 36) >> 8) & 0xff);
            index = 26;
            ushort StartValue = (ushort)(GlobalParameter.Instance.OutPutParameters[audioChannels].LimiterStartTime);
            list[index] = (byte)(StartValue & 0xff);
            list[index + 1] = (byte)((StartValue >> 8) & 0xff);
            index = 28;
            ushort ReaValue = (ushort)(GlobalParameter.Instance.OutPutParameters[audioChannels].LimiterRealseTime);
            list[index] = (byte)(ReaValue & 0xff);
            list[index + 1] = (byte)((ReaValue >> 8) & 0xff);
            // As in the microphone buffer, the compression ratio becomes the index returned by
            // FindClosestIndex before it is split into bytes.
            ushort RatioValue = (ushort)GlobalParameter.Instance.FindClosestIndex(GlobalParameter.Instance.OutPutParameters[audioChannels].LimiterCompressionRatio, ValuesTab.RadatTab);
            index = 30;
            list[index] = (byte)(RatioValue & 0xff);
            list[index + 1] = (byte)((RatioValue >> 8) & 0xff);
            // Limit power sits at 142–143, after the ten bands that end at byte 141. The buffer
            // must therefore be at least 144 bytes long, even though this write comes before the
            // cut filters in the code.
            index = 142;
            ushort LimitPowerValue = (ushort)(GlobalParameter.Instance.OutPutParameters[audioChannels].LimitPower);
            list[index] = (byte)(LimitPowerValue & 0xff);
            list[index + 1] = (byte)((LimitPowerValue >> 8) & 0xff);
            index = 32;
            // The cut filter fields take bytes 32–39. Both values are cast to ushort before the
            // split.
            ushort LTypeValue = (ushort)(GlobalParameter.Instance.AllEQParam[channels].LType);
            list[index] = (byte)(LTypeValue & 0xff);
            list[index + 1] = (byte)((LTypeValue >> 8) & 0xff);
            index = 34;
            ushort LValValue = (ushort)GlobalParameter.Instance.AllEQParam[channels].L_VAL;
            list[index] = (byte)(LValValue & 0xff);
            list[index + 1] = (byte)((LValValue >> 8) & 0xff);
            index = 36;
            ushort HTypeValue = (ushort)(GlobalParameter.Instance.AllEQParam[channels].HType);
            list[index] = (byte)(HTypeValue & 0xff);
            list[index + 1] = (byte)((HTypeValue >> 8) & 0xff);
            index = 38;
            ushort HValValue = (ushort)GlobalParameter.Instance.AllEQParam[channels].H_VAL;
            list[index] = (byte)(HValValue & 0xff);
            list[index + 1] = (byte)((HValValue >> 8) & 0xff);
            // The bypass here keeps both bytes of the converted value.
            int byPassValue = Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass);
            index = 40;
            list[index] = (byte)(byPassValue & 0xff);
            list[index + 1] = (byte)((byPassValue >> 8) & 0xff);
            // Ten bands from GFQT[0..9], with band i starting at 42 + 10·i.
            for (int i = 0; i < 10; i++)
            {
                index = 42 + 10 * i;
                ushort type = (ushort)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T);
                list[index] = (byte)(type & 0xff);
                list[index + 1] = (byte)((type >> 8) & 0xff);
                index = 44 + 10 * i;
                ushort Freq = (ushort)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq);
                list[index] = (byte)(Freq & 0xff);
                list[index + 1] = (byte)((Freq >> 8) & 0xff);
                index = 46 + 10 * i;
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                ushort Gain1 = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[index] = (byte)(Gain1 & 0xff);
                list[index + 1] = (byte)((Gain1 >> 8) & 0xff);
                index = 48 + 10 * i;
                ushort Q = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                list[index] = (byte)(Q & 0xff);
                list[index + 1] = (byte)((Q >> 8) & 0xff);
                index = 50 + 10 * i;
                ushort S = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                list[index] = (byte)(S & 0xff);
                list[index + 1] = (byte)((S >> 8) & 0xff);
            }
        }
        /// <summary>
        /// 显示扩展 数据反序列化
        /// </summary>
        public static void DataDisplayExtensionsInitReverseInit()
        {
            // Written in place at offsets 2–29. Bytes 0–1, 6–7 and 24–25 are not written and keep
            // whatever the buffer already held, and the buffer must be at least 30 bytes long.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.DisplayExtensions];
            int index = 2;
            ushort Aux1Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.Aux1);
            list[index] = (byte)(Aux1Value & 0xff);
            list[index + 1] = (byte)((Aux1Value >> 8) & 0xff);
            index = 4;
            ushort Aux2Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.Aux2);
            list[index] = (byte)(Aux2Value & 0xff);
            list[index + 1] = (byte)((Aux2Value >> 8) & 0xff);
            index = 8;
            // On/off settings are passed through Convert.ToInt16 and only their low byte is kept;
            // the high byte is written as 0. The same applies to the IR remote and Bluetooth
            // switches.
            ushort ModeIs = (ushort)(Convert.ToInt16(GlobalParameter.Instance.DisplayExtensionParameters.ModeFollowMusicInput));
            list[index] = (byte)(ModeIs & 0xff);
            list[index + 1] = (byte)(0 & 0xff);
            index = 10;
            ushort SensitivityValue = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.Sensitivity);
            list[index] = (byte)(SensitivityValue & 0xff);
            list[index + 1] = (byte)((SensitivityValue >> 8) & 0xff);
            index = 12;
            // Bytes 12–21 hold one two-byte field per music input, in the order analog 1, analog
            // 2, optical, Bluetooth, USB.
            ushort m1Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog1);
            list[index] = (byte)(m1Value & 0xff);
            list[index + 1] = (byte)((m1Value >> 8) & 0xff);
            index = 14;
            ushort m2Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicInputAnalog2);
            list[index] = (byte)(m2Value & 0xff);
            list[index + 1] = (byte)((m2Value >> 8) & 0xff);
            index = 16;
            ushort m3Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicInputOptical);
            list[index] = (byte)(m3Value & 0xff);
            list[index + 1] = (byte)((m3Value >> 8) & 0xff);
            index = 18;
            ushort m4Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicInputBluetooth);
            list[index] = (byte)(m4Value & 0xff);
            list[index + 1] = (byte)((m4Value >> 8) & 0xff);
            index = 20;
            ushort m5Value = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicInputUSB);
            list[index] = (byte)(m5Value & 0xff);
            list[index + 1] = (byte)((m5Value >> 8) & 0xff);
            index = 22;
            ushort IRisTrue = (ushort)(Convert.ToInt16(GlobalParameter.Instance.DisplayExtensionParameters.IRRemoteEnable));
            list[index] = (byte)(IRisTrue & 0xff);
            list[index + 1] = (byte)(0 & 0xff);
            index = 26;
            // The music priority setting is sent as a raw ushort at 26–27.
            ushort MusicPriorityValue = (ushort)(GlobalParameter.Instance.DisplayExtensionParameters.MusicPriority);
            list[index] = (byte)(MusicPriorityValue & 0xff);
            list[index + 1] = (byte)((MusicPriorityValue >> 8) & 0xff);
            index = 28;
            ushort BluetoothSignalSwitch = (ushort)(Convert.ToInt16(GlobalParameter.Instance.DisplayExtensionParameters.BluetoothSignalSwitch));
            list[index] = (byte)(BluetoothSignalSwitch & 0xff);
            list[index + 1] = (byte)(0 & 0xff);
        }

        /// <summary>
        /// 音频录制评分 数据反序列化
        /// </summary>
        public static void DataRecordingScoringReverseInit()
        {
            // Reads the output parameters stored under the RecordingScoring key. Bytes 0–19 use
            // the same five volume/phase pairs as ReverseDataOutPutInit.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.RecordingScoring];
            var channels = AudioChannels.RecordingScoring;
            int index = 0;
            ushort MusicVolumeValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].MusicVolume);
            list[index] = (byte)(MusicVolumeValue & 0xff);
            list[index + 1] = (byte)((MusicVolumeValue >> 8) & 0xff);
            index = 2;
            ushort MusicPhaseValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].MusicPhase);
            list[index] = (byte)(MusicPhaseValue & 0xff);
            list[index + 1] = (byte)((MusicPhaseValue >> 8) & 0xff);
            index = 4;
            ushort DirectSoundVolumeValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].DirectSoundVolume);
            list[index] = (byte)(DirectSoundVolumeValue & 0xff);
            list[index + 1] = (byte)((DirectSoundVolumeValue >> 8) & 0xff);
            index = 6;
            ushort DirectSoundPhaseValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].DirectSoundPhase);
            list[index] = (byte)(DirectSoundPhaseValue & 0xff);
            list[index + 1] = (byte)((DirectSoundPhaseValue >> 8) & 0xff);
            index = 8;
            ushort EchoAVolumeValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].EchoAVolume);
            list[index] = (byte)(EchoAVolumeValue & 0xff);
            list[index + 1] = (byte)((EchoAVolumeValue >> 8) & 0xff);
            index = 10;
            ushort EchoAPhaseValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].EchoAPhase);
            list[index] = (byte)(EchoAPhaseValue & 0xff);
            list[index + 1] = (byte)((EchoAPhaseValue >> 8) & 0xff);
            index = 12;
            ushort EchoBVolumeValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].EchoBVolume);
            list[index] = (byte)(EchoBVolumeValue & 0xff);
            list[index + 1] = (byte)((EchoBVolumeValue >> 8) & 0xff);
            index = 14;
            ushort EchoBPhaseValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].EchoBPhase);
            list[index] = (byte)(EchoBPhaseValue & 0xff);
            list[index + 1] = (byte)((EchoBPhaseValue >> 8) & 0xff);
            index = 16;
            ushort ReverbVolumeValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].ReverbVolume);
            list[index] = (byte)(ReverbVolumeValue & 0xff);
            list[index + 1] = (byte)((ReverbVolumeValue >> 8) & 0xff);
            index = 18;
            ushort ReverbPhaseValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].ReverbPhase);
            list[index] = (byte)(ReverbPhaseValue & 0xff);
            list[index + 1] = (byte)((ReverbPhaseValue >> 8) & 0xff);
            //以上是组1
            index = 20;
            // After the mix group come separate left and right mute fields at 20–23, in place of
            // the single mute and limiter fields of the output layout.
            ushort LMuteValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].LMute);
            list[index] = (byte)(LMuteValue & 0xff);
            list[index + 1] = (byte)((LMuteValue >> 8) & 0xff);
            index = 22;
            ushort RMuteValue = (ushort)(GlobalParameter.Instance.OutPutParameters[channels].RMute);
            list[index] = (byte)(RMuteValue & 0xff);
            list[index + 1] = (byte)((RMuteValue >> 8) & 0xff);
            index = 24;
            // The low-cut and high-cut types and values take bytes 24–31.
            ushort LType = (ushort)(GlobalParameter.Instance.AllEQParam[channels].LType);//左声道低音滤波类型
            list[index] = (byte)(LType & 0xff);
            list[index + 1] = (byte)((LType >> 8) & 0xff);
            index = 26;
            int L_VAL = GlobalParameter.Instance.AllEQParam[channels].L_VAL;
            list[index] = (byte)(L_VAL & 0xff);
            list[index + 1] = (byte)((L_VAL >> 8) & 0xff);
            index = 28;
            ushort HType = (ushort)(GlobalParameter.Instance.AllEQParam[channels].HType);
            list[index] = (byte)(HType & 0xff);
            list[index + 1] = (byte)((HType >> 8) & 0xff);
            index = 30;
            int H_VAL = GlobalParameter.Instance.AllEQParam[channels].H_VAL;
            list[index] = (byte)(H_VAL & 0xff);
            list[index + 1] = (byte)((H_VAL >> 8) & 0xff);
            // Only the low byte of the bypass value is kept at 32. Byte 33 is always written as 0.
            ushort ByBass = (ushort)(Convert.ToInt16(GlobalParameter.Instance.AllEQParam[channels].ByBass));//BYPASS
            index = 32;
            list[index] = (byte)(ByBass & 0xff);
            list[index + 1] = (byte)0;//长度为2，高字节固定为0
            // Three bands from GFQT[0..2], at 34 + 10·i, ending at byte 63, so the buffer needs at
            // least 64 bytes.
            for (int i = 0; i < 3; i++)
            {
                index = 34 + 10 * i;
                ushort PEQ_TData = (ushort)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].PEQ_T);
                list[index] = (byte)(PEQ_TData & 0xff);
                list[index + 1] = (byte)((PEQ_TData >> 8) & 0xff);
                index = 36 + 10 * i;
                ushort freqData = (ushort)(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Freq);
                list[index] = (byte)(freqData & 0xff);
                list[index + 1] = (byte)((freqData >> 8) & 0xff);
                index = 38 + 10 * i;
                double Gain = GlobalParameter.Instance.AllEQParam[channels].GFQT[i].Gain + 24;
                ushort Gain1 = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[index] = (byte)(Gain1 & 0xff);
                list[index + 1] = (byte)((Gain1 >> 8) & 0xff);
                index = 40 + 10 * i;
                ushort Q = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].QValue, 1) * 10.0F);
                list[index] = (byte)(Q & 0xff);
                list[index + 1] = (byte)((Q >> 8) & 0xff);
                index = 42 + 10 * i;
                ushort S = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[channels].GFQT[i].SValue, 1) * 10.0F);
                list[index] = (byte)(S & 0xff);
                list[index + 1] = (byte)((S >> 8) & 0xff);
            }

        }

        /// <summary>
        /// 音乐低中高提升 数据反序列化
        /// </summary>
        public static void DataBassMidHighBoostReverseInit()
        {
            // Combines two EQ sources into one buffer: the music boost bands come from the
            // LowMidHighBoost entry and the microphone boost bands from MicLowMidHighBoost. All of
            // it is written in place up to byte 85, so the buffer must be at least 86 bytes long.
            var list = GlobalParameter.Instance.ChannelData[AudioChannels.LowMidHighBoost];
            var musicChannel = AudioChannels.LowMidHighBoost;
            var micChannel = AudioChannels.MicLowMidHighBoost;
            int index = 0;
            // The gain step is sent as a raw ushort at bytes 0–1.
            ushort GainStep = (ushort)(GlobalParameter.Instance.BassMidHighBoostParameters.GainStep);
            list[index] = (byte)(GainStep & 0xff);
            list[index + 1] = (byte)((GainStep >> 8) & 0xff);
            index = 2;
            // The three music bands take 2–31, with band i starting at 2 + 10·i.
            for (int i = 0; i < 3; i++)
            {
                index = 2 + 10 * (i);

                ushort PEQ_TData = (ushort)(GlobalParameter.Instance.AllEQParam[musicChannel].GFQT[i].PEQ_T);
                list[index] = (byte)(PEQ_TData & 0xff);
                list[index + 1] = (byte)((PEQ_TData >> 8) & 0xff);
                index = 4 + 10 * (i);
                ushort freqData = (ushort)(GlobalParameter.Instance.AllEQParam[musicChannel].GFQT[i].Freq);
                list[index] = (byte)(freqData & 0xff);
                list[index + 1] = (byte)((freqData >> 8) & 0xff);
                index = 6 + 10 * (i);
                double Gain = GlobalParameter.Instance.AllEQParam[musicChannel].GFQT[i].Gain + 24;
                ushort Gain1 = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[index] = (byte)(Gain1 & 0xff);
                list[index + 1] = (byte)((Gain1 >> 8) & 0xff);
                index = 8 + 10 * (i);
                ushort Q = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[musicChannel].GFQT[i].QValue, 1) * 10.0F);
                list[index] = (byte)(Q & 0xff);
                list[index + 1] = (byte)((Q >> 8) & 0xff);
                index = 10 + 10 * (i);
                ushort S = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[musicChannel].GFQT[i].SValue, 1) * 10.0F);
                list[index] = (byte)(S & 0xff);
                list[index + 1] = (byte)((S >> 8) & 0xff);
            }
            // The three microphone bands follow at 32–61, with band i starting at 32 + 10·i, read
            // from the microphone boost EQ.
            for (int i = 0; i < 3; i++)
            {
                index = 32 + 10 * (i);

                ushort PEQ_TData = (ushort)(GlobalParameter.Instance.AllEQParam[micChannel].GFQT[i].PEQ_T);
                list[index] = (byte)(PEQ_TData & 0xff);
                list[index + 1] = (byte)((PEQ_TData >> 8) & 0xff);
                index = 34 + 10 * (i);
                ushort freqData = (ushort)(GlobalParameter.Instance.AllEQParam[micChannel].GFQT[i].Freq);
                list[index] = (byte)(freqData & 0xff);
                list[index + 1] = (byte)((freqData >> 8) & 0xff);
                index = 36 + 10 * (i);
                double Gain = GlobalParameter.Instance.AllEQParam[micChannel].GFQT[i].Gain + 24;
                ushort Gain1 = (ushort)Math.Round((float)Math.Round(Gain, 1) / 0.2);//[-24,24]-->[0,240]
                list[index] = (byte)(Gain1 & 0xff);
                list[index + 1] = (byte)((Gain1 >> 8) & 0xff);
                index = 38 + 10 * (i);
                ushort Q = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[micChannel].GFQT[i].QValue, 1) * 10.0F);
                list[index] = (byte)(Q & 0xff);
                list[index + 1] = (byte)((Q >> 8) & 0xff);
                index = 40 + 10 * (i);
                ushort S = (ushort)Math.Round(Math.Round(GlobalParameter.Instance.AllEQParam[micChannel].GFQT[i].SValue, 1) * 10.0F);
                list[index] = (byte)(S & 0xff);
                list[index + 1] = (byte)((S >> 8) & 0xff);
            }
            index = 62;
            // The twelve limit fields at 62–85 use the band-gain mapping. Example: a maximum gain
            // of 12 dB becomes 36 / 0.2 and is sent as 180.
            ushort MusicLowBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxGain + 24d, 1) / 0.2);//[-24,24]-->[0,240]
            list[index] = (byte)(MusicLowBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MusicLowBoostMaxGain >> 8) & 0xff);
            index = 64;
            // Attenuation limits use the same +24 / 0.2 mapping. An attenuation of -12 dB is sent
            // as 60.
            ushort MusicLowBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicLowBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MusicLowBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MusicLowBoostMaxAttenuation >> 8) & 0xff);
            index = 66;
            ushort MusicMidBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxGain + 24d, 1) / 0.2);
            list[index] = (byte)(MusicMidBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MusicMidBoostMaxGain >> 8) & 0xff);
            index = 68;
            ushort MusicMidBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicMidBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MusicMidBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MusicMidBoostMaxAttenuation >> 8) & 0xff);
            index = 70;
            ushort MusicHighBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxGain + 24d, 1) / 0.2);
            list[index] = (byte)(MusicHighBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MusicHighBoostMaxGain >> 8) & 0xff);
            index = 72;
            ushort MusicHighBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MusicHighBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MusicHighBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MusicHighBoostMaxAttenuation >> 8) & 0xff);
            index = 74;
            // The microphone limits repeat the music order (low, mid, high; gain then attenuation)
            // at 74–85.
            ushort MicLowBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxGain + 24d, 1) / 0.2);
            list[index] = (byte)(MicLowBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MicLowBoostMaxGain >> 8) & 0xff);
            index = 76;
            ushort MicLowBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicLowBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MicLowBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MicLowBoostMaxAttenuation >> 8) & 0xff);
            index = 78;
            ushort MicMidBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxGain + 24d, 1) / 0.2);
            list[index] = (byte)(MicMidBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MicMidBoostMaxGain >> 8) & 0xff);
            index = 80;
            ushort MicMidBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicMidBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MicMidBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MicMidBoostMaxAttenuation >> 8) & 0xff);
            index = 82;
            ushort MicHighBoostMaxGain = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxGain + 24d, 1) / 0.2);
            list[index] = (byte)(MicHighBoostMaxGain & 0xff);
            list[index + 1] = (byte)((MicHighBoostMaxGain >> 8) & 0xff);
            index = 84;
            ushort MicHighBoostMaxAttenuation = (ushort)Math.Round((float)Math.Round(GlobalParameter.Instance.BassMidHighBoostParameters.MicHighBoostMaxAttenuation + 24d, 1) / 0.2);
            list[index] = (byte)(MicHighBoostMaxAttenuation & 0xff);
            list[index + 1] = (byte)((MicHighBoostMaxAttenuation >> 8) & 0xff);
        }
    }
}
