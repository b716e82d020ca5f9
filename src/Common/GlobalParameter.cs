/*
 * Holds one audio processor's full parameter set in a single shared instance that is created on
 * first use. The constructor builds default EQ point lists and per-channel models keyed by
 * AudioChannels. DataInit then decodes each raw byte buffer in ChannelData into those models, and
 * GetDataInit passes the same channel set to ReverseData. Every decoder reads 16-bit little-endian
 * words at fixed byte offsets and scales them into display units, so every channel buffer must be
 * present and long enough before DataInit runs. SaveDataToJson writes the serializable properties
 * to a preset file, LoadDataFromJson copies them back and then calls GetDataInit, and two
 * FindClosestIndex overloads map a value to the nearest entry of a sorted table.
 */
namespace BlankApp.Common
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System;
    using System.Reflection;
    using BlankApp.Attribute;
    using BlankApp.Enums;
    using BlankApp.helps;
    using BlankApp.Models;
    using System.IO;
    using System.Text.Json;
    using System.Text.Json.Serialization;

    /// <summary>
    /// Presets contain only the public properties that lack JsonIgnore. System.Text.Json skips
    /// public fields by default, so the arrays and flags declared as fields below are never
    /// written, and it does not look at the Serializable attribute.
    /// </summary>
    [Serializable]
    public class GlobalParameter
    {
        public string MachineModel = "K1-VOS";
        /// <summary>
        /// Default centre frequencies for CreateEQParam, which reads the first amountOfDot entries
        /// by position. The two mic EQs take all 20, so removing an entry makes the constructor
        /// throw IndexOutOfRangeException.
        /// </summary>
        public int[] frequencies = new int[]
        {
            20,31,50,80,125,198,315,490,721,1240,1920,3050,4940,6230,8160,9890,12000,14500,17600,22000
        };
        /// <summary>
        /// Same values as frequencies except the last entry, 20200 in place of 22000.
        /// </summary>
        public int[] frequencies1 = new int[]
        {
            20,31,50,80,125,198,315,490,721,1240,1920,3050,4940,6230,8160,9890,12000,14500,17600,20200
        };

        /// <summary>
        /// Holds exactly 15 entries, one for each point of the two 15-point music channel EQs built
        /// in the constructor.
        /// </summary>
        public int[] Musicfrequencies = new int[]
        {
            20,31,50,80,125,198,315,490,721,1240,1920,3050,4940,7550,12000,
        };


        /// <summary>
        /// Three entries, consumed by every 3-point EQ: the dynamic equalizer, recording scoring
        /// and both low/mid/high boost models.
        /// </summary>
        public int[] DessOrRecfrequencies = new int[]
        {
            28,236,4320
        };

        /// <summary>
        /// Seven entries, matching the 7-point EQs the constructor builds for the three effect
        /// channel keys.
        /// </summary>
        public int[] Effectfrequencies = new int[]
        {
            20,51,135,354,926,2420,6350

        };


        /// <summary>
        /// Five entries, matching the 5-point EQs of the three hidden channels. DataHideInit also
        /// loops exactly five times over them.
        /// </summary>
        public int[] Hidefrequencies = new int[]
        {
            20,75,292,1120,4320
        };

        /// <summary>
        /// Ten entries, shared by all sixteen output EQs (keys 8 to 19 and 32 to 35).
        /// DataOutPutInit fills exactly ten points per channel.
        /// </summary>
        public int[] Ouputfrequencies = new int[]
        {
            20,36,65,116,206,367,655,1170,2080,3700
        };

        /// <summary>
        /// Starts as NoDefine. Because it is a field, it is not stored in presets.
        /// </summary>
        public AudioChannels OutputCopyToEQ = AudioChannels.NoDefine;
        /// <summary>
        /// Backing field for Instance. It stays null until the first read of that property.
        /// </summary>
        private static GlobalParameter instance;
        public double PcDownLoadProgres;
        /// <summary>
        /// Backing field for PassWord. Its property is JsonIgnore, so the value never reaches a
        /// preset file.
        /// </summary>
        private string passWord;
        /// <summary>
        /// These flags and counters are runtime state only. None of them is saved with a preset.
        /// </summary>
        [JsonIgnore]
        public bool IsLoadMode = false;
        [JsonIgnore]
        public bool IsLoadHideMode = false;
        [JsonIgnore]
        public bool IsLoadPC = false;
        [JsonIgnore]
        public int LoadPCNum = 0;
        [JsonIgnore]
        public int CurrentLoadPcNumber = 0;
        [JsonIgnore]
        public bool IsLoadHidePC = false;
        [JsonIgnore]
        public int IsShowRecordingScoringView = 0;
        [JsonIgnore]
        public int IsShowPhase = 0;
        [JsonIgnore]
        public int IsShowHiddenView = 0;
        /// <summary>
        /// Taken from NLogConfig.ManagerCode each time an instance is built, including the
        /// temporary instance JsonSerializer creates in LoadDataFromJson.
        /// </summary>
        [JsonIgnore]
        public string HideModeString { get; set; } = NLogConfig.ManagerCode;
        /// <summary>
        /// Every collection is created before the EQ loops so the Add calls below have targets.
        /// Dictionary.Add throws ArgumentException on a repeated key, so the numeric key ranges
        /// (0–1, 3–4, 5–7, 8–19, 22–24, 32–35) and the named channels DynamicEqualizer,
        /// RecordingScoring, LowMidHighBoost and MicLowMidHighBoost must all be distinct enum
        /// values. Otherwise constructing the class, and therefore the first read of Instance,
        /// fails.
        /// </summary>
        public GlobalParameter()
        {
            MusicInputNum = 3;
            DisplayExtensionParameters = new DisplayExtensionModel();
            ChannelData = new Dictionary<AudioChannels, List<byte>>();
            AllEQParam = new Dictionary<AudioChannels, EQModel>();
            NoiseGatings = new ObservableCollection<NoiseGatingModel>();
            ModeItemSource = new ObservableCollection<string>();
            HideModeItemSource = new ObservableCollection<string>();
            OutPutParameters = new Dictionary<AudioChannels, OutPutModel>();
            SysVolumeParameters = new SysVolumeModel();
            BassMidHighBoostParameters = new BassMidHighBoostModel();
            MusicParameters = new MusicModel();
            // DataDynamicEqualizerInit indexes these as bands 0 to 2, so exactly three models are
            // needed here.
            DynamicEqualizationParameters = new ObservableCollection<DynamicEqualizationModel>()
            {
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),
                new DynamicEqualizationModel(),
            };
            // Slot 0 is filled for MIC1 and slot 1 for any other channel passed to DataMicInit.
            MicrophoneParameters = new ObservableCollection<MicrophoneModel>()
            {
                new MicrophoneModel(),
                new MicrophoneModel(),
            };
            // DataEchoInit writes slot 0 for ECHOA and slot 1 otherwise, so both entries must
            // exist.
            Effect1Parameters = new ObservableCollection<ECHOModel>()
            {
                new ECHOModel(),
                new ECHOModel(),

            };
            // DataReverbInit fills only index 0. The second model keeps its default values after
            // decoding.
            Effect2Parameters = new ObservableCollection<ReverbModel>()
            {

                new ReverbModel(),
                new ReverbModel(),
            };

            //创建模式数据
            for (int i = 0; i < 20; i++)
            {
                // Fills both lists with the same names, Mode1 through Mode20, as separate
                // collection objects.
                ModeItemSource.Add($"Mode{i + 1}");
                HideModeItemSource.Add($"Mode{i + 1}");
            }

            //创建左右声道数据
            for (int i = 0; i < 2; i++)
            {
                // Keys 0 and 1 (i = 0, 1) get 15-point EQs with type 8 at both ends and edges from
                // 20 to 22000. DataRightMusicInit loops using MusicLeft's point count, so both
                // music EQs must keep the same AmountOfDot.
                EQModel Left_Right = CreateEQParam(15, Musicfrequencies, 8, 8);
                Left_Right.IsDrawHL = true;
                Left_Right.L_VAL = 20;
                Left_Right.H_VAL = 22000;
                AllEQParam.Add((AudioChannels)(byte)(0 + i), Left_Right);
                // One NoiseGatingModel is added per music channel, so the collection ends with two
                // entries.
                NoiseGatings.Add(new NoiseGatingModel());
            }

            //创建动态均衡数据
            EQModel DynamicEqualization = CreateEQParam(3, DessOrRecfrequencies, 0, 0);
            // Created with types 0 and 0 and drawing turned off. L_VAL and H_VAL are not set, so
            // they keep the EQModel defaults.
            DynamicEqualization.IsDrawHL = false;
            AllEQParam.Add(AudioChannels.DynamicEqualizer, DynamicEqualization);

            for (int i = 0; i < 2; i++)
            {
                // Mic EQs go under keys 3 and 4 with 20 points each. DataMicInit later loops over
                // that count to read the 10-byte point records.
                EQModel Mic = CreateEQParam(20, frequencies, 8, 8);
                Mic.IsDrawHL = true;
                Mic.L_VAL = 20;
                Mic.H_VAL = 22000;
                AllEQParam.Add((AudioChannels)(byte)(3 + i), Mic);
            }

            //创建效果器数据
            for (int i = 0; i < 3; i++)
            {
                // The three effect EQs take keys 5, 6 and 7, each with seven points from
                // Effectfrequencies.
                EQModel Effect = CreateEQParam(7, Effectfrequencies, 8, 8);
                Effect.IsDrawHL = true;
                Effect.L_VAL = 20;
                Effect.H_VAL = 22000;
                AllEQParam.Add((AudioChannels)(byte)(5 + i), Effect);
            }

            //创建输出主音数据
            for (int i = 0; i < 12; i++)
            {
                // Keys 8 to 19 each get an EQ and an OutPutModel under the same key.
                // DataOutPutInit indexes both dictionaries with one channel value and throws
                // KeyNotFoundException if either entry is missing.
                EQModel Output = CreateEQParam(10, Ouputfrequencies, 8, 8);
                Output.IsDrawHL = true;
                Output.L_VAL = 20;
                Output.H_VAL = 22000;
                AllEQParam.Add((AudioChannels)(byte)(8 + i), Output);
                OutPutParameters.Add((AudioChannels)(byte)(8 + i), new OutPutModel());
            }

            //创建录音点歌数据
            EQModel Recordingscoring = CreateEQParam(3, DessOrRecfrequencies, 8, 8);
            Recordingscoring.IsDrawHL = true;
            Recordingscoring.L_VAL = 20;
            Recordingscoring.H_VAL = 22000;
            AllEQParam.Add(AudioChannels.RecordingScoring, Recordingscoring);
            OutPutParameters.Add(AudioChannels.RecordingScoring, new OutPutModel());

            //创建低中高
            EQModel HighBoost = CreateEQParam(3, DessOrRecfrequencies, 8, 8);
            HighBoost.IsDrawHL = false;
            AllEQParam.Add(AudioChannels.LowMidHighBoost, HighBoost);


            EQModel MicHighBoost = CreateEQParam(3, DessOrRecfrequencies, 8, 8);
            MicHighBoost.IsDrawHL = false;
            AllEQParam.Add(AudioChannels.MicLowMidHighBoost, MicHighBoost);

            //创建隐藏通道数据
            for (int i = 0; i < 3; i++)
            {
                // Keys 22, 23 and 24 get 5-point EQs with types 0 and no HL drawing, for
                // DataHideInit to fill.
                EQModel Hide = CreateEQParam(5, Hidefrequencies, 0, 0);
                Hide.IsDrawHL = false;
                AllEQParam.Add((AudioChannels)(byte)(22 + i), Hide);
            }
            for (int i = 0; i < 4; i++)
            {
                // Four more output channels at keys 32 to 35, built the same way as keys 8 to 19
                // with both an EQ and an OutPutModel.
                EQModel Output = CreateEQParam(10, Ouputfrequencies, 8, 8);
                Output.IsDrawHL = true;
                Output.L_VAL = 20;
                Output.H_VAL = 22000;
                AllEQParam.Add((AudioChannels)(byte)(32 + i), Output);
                OutPutParameters.Add((AudioChannels)(byte)(32 + i), new OutPutModel());
            }

        }
        /// <summary>
        /// Builds an EQModel whose GFQT holds amountOfDot points numbered from 1. Each point has
        /// gain 0, Q 1 and the frequency at the same position in the given array, so the array must
        /// have at least amountOfDot entries. For example, amountOfDot 3 with DessOrRecfrequencies
        /// gives points 1, 2 and 3 at 28, 236 and 4320. IsDrawHL is always set to true here;
        /// callers that need it off change it afterwards. The parameter named frequencies hides the
        /// field of the same name inside this method.
        /// </summary>
        public EQModel CreateEQParam(int amountOfDot, int[] frequencies, int lType, int hType)
        {
            EQModel Model = new EQModel();
            Model.GFQT = new ItemsChangeObservableCollection<GFQModel>();
            Model.AmountOfDot = amountOfDot;

            Model.LType = lType;
            Model.HType = hType;
            Model.IsDrawHL = true;
            // The loop runs on the AmountOfDot just assigned, so a longer amountOfDot than the
            // array reads past its end and throws.
            for (int i = 0; i < Model.AmountOfDot; i++)
            {
                Model.GFQT.Add(new GFQModel { Gain = 0, QValue = 1, Freq = frequencies[i], Num = i + 1 });
            }
            return Model;
        }

        /// <summary>
        /// A plain pass-through to passWord with no validation. JsonIgnore keeps it out of preset
        /// files.
        /// </summary>
        [JsonIgnore]
        public string PassWord
        {
            get { return passWord; }
            set
            {
                passWord = value;
            }
        }
        /// <summary>
        /// Builds the shared instance on the first read using a simple null check, then returns the
        /// same object every time. Every Data*Init decoder reads Instance.ChannelData rather than
        /// this.ChannelData. Calling DataInit on another GlobalParameter object therefore decodes
        /// the shared instance's buffers into that other object's models.
        /// </summary>
        public static GlobalParameter Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalParameter();
                }
                return instance;
            }
        }
        [JsonIgnore]
        public int PanelLock { get; set; }
        /// <summary>
        /// Raw per-channel byte buffers, empty after construction. Each channel that DataInit
        /// touches must be present with a buffer long enough for its decoder, or DataInit stops
        /// with KeyNotFoundException or ArgumentOutOfRangeException.
        /// </summary>
        [JsonIgnore]
        public Dictionary<AudioChannels, List<byte>> ChannelData { get; set; }
        [JsonIgnore]
        public int CurrentUserMode { get; set; }
        [JsonIgnore]
        public int CurrentHideMode { get; set; }
        /// <summary>
        /// From here on, properties without JsonIgnore are the content that SaveDataToJson writes
        /// and LoadDataFromJson restores.
        /// </summary>
        public MusicModel MusicParameters { get; set; }
        public ObservableCollection<DynamicEqualizationModel> DynamicEqualizationParameters { get; set; }
        public ObservableCollection<MicrophoneModel> MicrophoneParameters { get; set; }
        public ObservableCollection<ECHOModel> Effect1Parameters { get; set; }
        public ObservableCollection<ReverbModel> Effect2Parameters { get; set; }
        public Dictionary<AudioChannels, OutPutModel> OutPutParameters { get; set; }
        public SysVolumeModel SysVolumeParameters { get; set; }
        public DisplayExtensionModel DisplayExtensionParameters { get; set; }
        public BassMidHighBoostModel BassMidHighBoostParameters { get; set; }
        [JsonIgnore]
        public ObservableCollection<string> ModeItemSource { get; set; }
        [JsonIgnore]
        public ObservableCollection<string> HideModeItemSource { get; set; }
        public ObservableCollection<NoiseGatingModel> NoiseGatings { get; set; }
        /// <summary>
        /// LoadDataFromJson overwrites this dictionary entry by entry instead of replacing it. Keys
        /// present only in memory survive a load.
        /// </summary>
        public Dictionary<AudioChannels, EQModel> AllEQParam { get; set; }
        [JsonIgnore]
        public bool LRIndependent { get; set; }
        /// <summary>
        /// These three settings are saved in presets and copied back one by one in
        /// LoadDataFromJson.
        /// </summary>
        public bool SubCenterChannalSettings { get; set; }
        public int SubRouteVolumeSettings { get; set; }
        public int CenterRouteVolumeSettings { get; set; }
        [JsonIgnore]
        public ushort MusicInputNum { get; set; }
        /// <summary>
        /// Decodes every channel buffer into the models in the order listed. A missing ChannelData
        /// key or a short buffer throws partway through, which leaves the channels before it
        /// decoded and the ones after it with their previous values.
        /// </summary>
        public void DataInit()
        {
            DataLeftMusicInit();
            DataRightMusicInit();
            DataDynamicEqualizerInit();
            // Both mics share one decoder. The target slot in MicrophoneParameters is chosen by
            // comparing the channel with MIC1.
            DataMicInit(AudioChannels.MIC1);
            DataMicInit(AudioChannels.MIC2);
            DataEchoInit(AudioChannels.ECHOA);
            DataEchoInit(AudioChannels.ECHOB);
            DataReverbInit();
            // The sixteen output channels all use the same 144-byte layout. The recording scoring
            // channel has its own layout and decoder.
            DataOutPutInit(AudioChannels.MainOutputLeftKaraoke);
            DataOutPutInit(AudioChannels.MainOutputLeftDance);
            DataOutPutInit(AudioChannels.MainOutputRightKaraoke);
            DataOutPutInit(AudioChannels.MainOutputRightDance);
            DataOutPutInit(AudioChannels.SurroundLeftKaraoke);
            DataOutPutInit(AudioChannels.SurroundLeftDance);
            DataOutPutInit(AudioChannels.SurroundRightKaraoke);
            DataOutPutInit(AudioChannels.SurroundRightDance);
            DataOutPutInit(AudioChannels.CenterKaraoke);
            DataOutPutInit(AudioChannels.CenterDance);
            DataOutPutInit(AudioChannels.SubwooferKaraoke);
            DataOutPutInit(AudioChannels.SubwooferDance);
            DataOutPutInit(AudioChannels.Aux1Karaoke);
            DataOutPutInit(AudioChannels.Aux1Dance);
            DataOutPutInit(AudioChannels.Aux2Karaoke);
            DataOutPutInit(AudioChannels.Aux2Dance);
            DataRecordingScoringInit();
            DataBassMidHighBoostInit();
            DataHideInit(AudioChannels.MusicHidden);
            DataHideInit(AudioChannels.MICAHidden);
            DataHideInit(AudioChannels.MICBHidden);
            // Display extensions are read only into DisplayExtensionParameters, so this channel
            // needs a ChannelData entry but no AllEQParam entry.
            DataDisplayExtensionsInit(AudioChannels.DisplayExtensions);
            DataVolInit();
        }

        /// <summary>
        /// Reads eleven consecutive words at offsets 0 to 20 into the volume model without scaling,
        /// so the buffer needs at least 22 bytes.
        /// </summary>
        void DataVolInit()
        {
            List<byte> data = Instance.ChannelData[AudioChannels.VolumeSettings];
            int index = 0;
            ushort value = 0;

            index = 0;
            // Low byte first: data[0] = 0x2C and data[1] = 0x01 combine to 0x012C, which is 300.
            // Every decoder in this class builds its words the same way.
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MicrophoneVolume = value;

            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MusicVolume = value;

            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.SoundEffectVolume = value;

            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MicrophoneMaxVolume = value;

            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MusicMaxVolume = value;

            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.SoundEffectMaxVolume = value;

            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MicrophoneStartupVolume = value;

            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.MusicStartupVolume = value;


            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.SoundEffectStartupVolume = value;

            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.ModeVolumeIndependent = value;

            index = 20;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            SysVolumeParameters.Mute = value;
        }
        /// <summary>
        /// 获取隐藏开关通道数据
        /// </summary>
        /// <param name="audioChannels">通道</param>
        public void DataHideInit(AudioChannels audioChannels)
        {
            // Layout: word 0 holds the bypass flag, followed by five 10-byte point records
            // starting at offset 2. The last record ends at byte 51, so the buffer needs at least
            // 52 bytes.
            List<byte> data = Instance.ChannelData[audioChannels];
            int index = 0;
            int value = 0;
            index = 0;
            value = (data[index + 1] << 8) | data[index];
            // Any non-zero word counts as bypass on. Only an exact 0 turns it off.
            AllEQParam[audioChannels].ByBass = value == 0 ? false : true;
            for (int i = 0; i < 5; i++)
            {
                // Each point record is five words: type, frequency, gain, Q and S, at offsets 2,
                // 4, 6, 8 and 10 plus ten times the point index. For example, point 2 reads its
                // frequency from bytes 24 and 25.
                index = 2 + 10 * i;
                AllEQParam[audioChannels].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 4 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Freq = value;
                index = 6 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                // Gain is raw × 0.2 − 24. Raw 120 gives 0, raw 0 gives −24 and raw 240 gives +24,
                // and the same formula appears in every EQ decoder below.
                AllEQParam[audioChannels].GFQT[i].Gain = (float)(Math.Round(value * 0.2, 1) - 24);
                index = 8 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                // Q and S are raw × 0.1 rounded to one decimal. Raw 10 gives 1.0 and raw 25 gives
                // 2.5.
                AllEQParam[audioChannels].GFQT[i].QValue = (float)Math.Round((value * 0.1), 1);
                index = 10 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].SValue = (float)Math.Round((value * 0.1), 1);
            }

        }
        /// <summary>
        /// 获取显示扩展数据
        /// </summary>
        /// <param name="audioChannels">通道</param>
        public void DataDisplayExtensionsInit(AudioChannels audioChannels)
        {
            // Fifteen words at even offsets 0 to 28, so the buffer needs at least 30 bytes. The
            // offsets are read out of order, but each assignment depends only on its own word.
            List<byte> data = Instance.ChannelData[audioChannels];
            ushort index = 0;
            ushort value = 0;
            index = 0;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // The polarity is reversed here: AuxInterface is true when the raw word is 0.
            // ShowChangeBluetoothName and ShowMusicAutoPriorityDisplay follow the same rule, while
            // ModeFollowMusicInput, IRRemoteEnable and BluetoothSignalSwitch are true on any
            // non-zero word.
            DisplayExtensionParameters.AuxInterface = value == 0;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.Aux1 = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.Aux2 = value;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.Sensitivity = value;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.ShowChangeBluetoothName = value == 0;
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.ModeFollowMusicInput = value == 0 ? false : true;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputAnalog1 = value;
            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputAnalog2 = value;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputAnalog1 = value;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputOptical = value;
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputBluetooth = value;
            index = 20;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicInputUSB = value;
            index = 22;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.IRRemoteEnable = value == 0 ? false : true;
            index = 24;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.ShowMusicAutoPriorityDisplay = value == 0;
            index = 26;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.MusicPriority = value;
            index = 28;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            DisplayExtensionParameters.BluetoothSignalSwitch = value == 0 ? false : true;
        }
        /// <summary>
        /// 获取低中高数据
        /// </summary>
        void DataBassMidHighBoostInit()
        {
            // A single buffer, the LowMidHighBoost entry, feeds both the music and the mic boost
            // EQs plus the boost limits. The MicLowMidHighBoost entry of ChannelData is never
            // read. The last word sits at offset 84, so the buffer needs at least 86 bytes.
            List<byte> data = Instance.ChannelData[AudioChannels.LowMidHighBoost];
            AudioChannels MusicChannal = AudioChannels.LowMidHighBoost;
            AudioChannels MicChannal = AudioChannels.MicLowMidHighBoost;
            int index = 0;
            ushort value = 0;
            int intValue = 0;
            index = 0;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Word 0 is the gain step, stored unscaled.
            BassMidHighBoostParameters.GainStep = value;
            for (int i = 0; i < 3; i++)
            {
                // Music boost points use the usual 10-byte record at offsets 2 to 31, the same
                // shape as the hidden channel layout.
                index = 2 + 10 * i;
                AllEQParam[MusicChannal].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 4 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MusicChannal].GFQT[i].Freq = intValue;
                index = 6 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MusicChannal].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 8 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MusicChannal].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 10 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MusicChannal].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
            for (int i = 0; i < 3; i++)
            {
                // Mic boost points reuse the same record shifted by 30 bytes, covering offsets 32
                // to 61.
                index = 32 + 10 * i;
                AllEQParam[MicChannal].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 34 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MicChannal].GFQT[i].Freq = intValue;
                index = 36 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MicChannal].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 38 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MicChannal].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 40 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[MicChannal].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }

            // Twelve limit words at offsets 62 to 84, music first and then mic. All use the EQ
            // gain formula, so raw 0 gives −24 and raw 180 gives +12.
            index = 62;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicLowBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 64;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicLowBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 66;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicMidBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 68;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicMidBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 70;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicHighBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 72;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MusicHighBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);


            index = 74;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicLowBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 76;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicLowBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 78;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicMidBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 80;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicMidBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 82;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicHighBoostMaxGain = (float)(Math.Round(value * 0.2, 1) - 24);
            index = 84;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            BassMidHighBoostParameters.MicHighBoostMaxAttenuation = (float)(Math.Round(value * 0.2, 1) - 24);
        }

        /// <summary>
        /// 获取录音点歌数据
        /// </summary>
        void DataRecordingScoringInit()
        {
            // Layout: twelve output words at offsets 0 to 22, filter types and edges at 24 to 30,
            // bypass at 32, and three point records from 34. The buffer needs at least 64 bytes.
            List<byte> data = Instance.ChannelData[AudioChannels.RecordingScoring];
            int index = 0;
            AudioChannels channel = AudioChannels.RecordingScoring;
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].MusicVolume = value;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].MusicPhase = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].DirectSoundVolume = value;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].DirectSoundPhase = value;
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].EchoAVolume = value;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].EchoAPhase = value;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].EchoBVolume = value;
            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].EchoBPhase = value;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].ReverbVolume = value;
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].ReverbPhase = value;
            index = 20;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Offsets 20 and 22 hold LMute and RMute here. The general output layout in
            // DataOutPutInit uses those offsets for Delay and Mute instead.
            OutPutParameters[channel].LMute = value;
            index = 22;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[channel].RMute = value;
            index = 24;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Filter types are stored as raw integers. The edge values at 26 and 30 are copied
            // unscaled into L_VAL and H_VAL.
            AllEQParam[channel].LType = (int)value;
            index = 26;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[channel].L_VAL = intValue;
            index = 28;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[channel].HType = (int)value;
            index = 30;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[channel].H_VAL = intValue;
            index = 32;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[channel].ByBass = value == 0 ? false : true;
            // Fixed at three points, matching the 3-point EQ the constructor builds for
            // RecordingScoring.
            for (int i = 0; i < 3; i++)
            {
                index = 34 + 10 * i;
                AllEQParam[channel].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 36 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].Freq = intValue;
                index = 38 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 40 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 42 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }


        }

        /// <summary>
        /// 获取输出数据
        /// </summary>
        /// <param name="audioChannels">通道</param>
        void DataOutPutInit(AudioChannels audioChannels)
        {
            // Layout: sixteen output words at offsets 0 to 30, filter types, edges and bypass at
            // 32 to 40, ten point records at 42 to 141, and LimitPower at 142. The buffer needs at
            // least 144 bytes, and the channel must exist in both OutPutParameters and AllEQParam.
            List<byte> data = Instance.ChannelData[audioChannels];
            int index = 0;
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].MusicVolume = value;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].MusicPhase = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].DirectSoundVolume = value;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].DirectSoundPhase = value;
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].EchoAVolume = value;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].EchoAPhase = value;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].EchoBVolume = value;
            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].EchoBPhase = value;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].ReverbVolume = value;
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].ReverbPhase = value;
            index = 20;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].Delay = value;
            index = 22;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].Mute = value;
            index = 24;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // The subtraction happens in int, so there is no unsigned wraparound: raw 0 gives −36
            // and raw 36 gives 0.
            OutPutParameters[audioChannels].LimiterStartupLevel = value - 36;
            index = 26;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].LimiterStartTime = value;
            index = 28;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].LimiterRealseTime = value;
            index = 30;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // The raw word is used as an index into ValuesTab.RadatTab rather than as a number. A
            // value at or beyond the table's length throws IndexOutOfRangeException.
            OutPutParameters[audioChannels].LimiterCompressionRatio = (float)ValuesTab.RadatTab[value];
            // LimitPower sits directly after the tenth point record, which ends at bytes 140 and
            // 141, so it is read out of sequence at 142.
            index = 142;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            OutPutParameters[audioChannels].LimitPower = value;

            index = 32;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].LType = (int)value;
            index = 34;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].L_VAL = intValue;
            index = 36;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].HType = (int)value;
            index = 38;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].H_VAL = intValue;
            index = 40;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].ByBass = value == 0 ? false : true;
            // Fixed at ten, which matches the ten points every output EQ is built with.
            for (int i = 0; i < 10; i++)
            {
                index = 42 + 10 * i;
                AllEQParam[audioChannels].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 44 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Freq = intValue;
                index = 46 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 48 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 50 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
        }
        /// <summary>
        ///获取混响数据
        /// </summary>
        void DataReverbInit()
        {
            // Layout: six reverb words at offsets 0 to 10, filter data at 12 to 18, bypass at 20,
            // and seven point records from 22. The buffer needs at least 92 bytes, and only
            // Effect2Parameters[0] is written.
            List<byte> data = Instance.ChannelData[AudioChannels.REVERB];
            AudioChannels channel = AudioChannels.REVERB;
            int index = 0;
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect2Parameters[0].ReverbVolume = value;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect2Parameters[0].ReverbPhase = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect2Parameters[0].ReverbDirectSound = value;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect2Parameters[0].ReverbDirectSoundPhase = value;
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Pre-delay is raw × 2, computed in int, so raw 25 gives 50.
            Effect2Parameters[0].ReverbPreDelay = value * 2;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Reverb time is raw × 62.5 as a double, so raw 16 gives 1000.
            Effect2Parameters[0].ReverbTime = value * 62.5;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[channel].LType = (int)value;
            index = 14;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[channel].L_VAL = intValue;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[channel].HType = (int)value;
            index = 18;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[channel].H_VAL = intValue;
            index = 20;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[channel].ByBass = value == 0 ? false : true;
            // The loop is fixed at seven, so the REVERB entry in AllEQParam must have at least
            // seven points, or GFQT[i] throws.
            for (int i = 0; i < 7; i++)
            {
                index = 22 + 10 * i;
                AllEQParam[channel].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 24 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].Freq = intValue;
                index = 26 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 28 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 30 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[channel].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
        }

        /// <summary>
        /// 获取ECHO数据
        /// </summary>
        /// <param name="audioChannels">通道</param>
        void DataEchoInit(AudioChannels audioChannels)
        {
            List<byte> data = Instance.ChannelData[audioChannels];
            // ECHOA writes slot 0. Every other channel, in practice ECHOB, writes slot 1.
            int slot = audioChannels == AudioChannels.ECHOA ? 0 : 1;
            int index = 0;
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].EchoVolume = value;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].EchoPhase = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].EchoDirectSound = value;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].EchoDirectSoundPhase = value;
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed in int: raw 0 gives −100, raw 100 gives 0 and raw 150 gives 50.
            Effect1Parameters[slot].EchoPreDelay = value - 100;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Delay time is raw × 2, so raw 300 gives 600.
            Effect1Parameters[slot].EchoDelayTime = value * 2;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].EchoRepeatRatio = value;
            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            Effect1Parameters[slot].RightChannelPreDelay = value;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed in int as well, so raw 0 gives −50.
            Effect1Parameters[slot].RightChannelDelay = value - 50;
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].LType = (int)value;
            index = 20;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].L_VAL = intValue;
            index = 22;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].HType = (int)value;
            index = 24;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].H_VAL = intValue;
            index = 26;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].ByBass = value == 0 ? false : true;
            // The loop count comes from the channel's AmountOfDot, so a buffer for N points needs
            // at least 28 + 10 × N bytes. For example, seven points need 98 bytes.
            for (int i = 0; i < AllEQParam[audioChannels].AmountOfDot; i++)
            {
                index = 28 + 10 * i;
                AllEQParam[audioChannels].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 30 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Freq = intValue;
                index = 32 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 34 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 36 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
        }
        /// <summary>
        /// 获取输入Mic数据
        /// </summary>
        /// <param name="audioChannels">通道</param>
        void DataMicInit(AudioChannels audioChannels)
        {
            int index = 0;
            // Layout: nine mic words at offsets 0 to 16, filter types and edges at 18 to 24,
            // stereo sync at 26, bypass at 28, and point records from 30.
            List<byte> data = Instance.ChannelData[audioChannels];
            int slot = audioChannels == AudioChannels.MIC1 ? 0 : 1;
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            // Gain is raw × 0.5 − 10 with no rounding: raw 0 gives −10, raw 20 gives 0 and raw 41
            // gives 10.5.
            MicrophoneParameters[slot].MicInputGain = (value * 0.5) - 10;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MicrophoneParameters[slot].HowlingSuppression = value;
            // Offset 8 is read before offsets 4 and 6. The order has no effect, because each word
            // goes to its own property.
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MicrophoneParameters[slot].MicrophoneIntoEffectVolume = value;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed in int: raw 90 gives 0 and raw 0 gives −90.
            MicrophoneParameters[slot].NoiseGateThresholdLevel = value - 90;
            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MicrophoneParameters[slot].Phase = value;
            index = 10;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed in int: raw 50 gives 0 and raw 0 gives −50.
            MicrophoneParameters[slot].LimiterStartupLevel = value - 50;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MicrophoneParameters[slot].LimiterStartTime = value;
            index = 14;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MicrophoneParameters[slot].LimiterRealseTime = value;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Like the output limiter, the raw word indexes ValuesTab.RadatTab and must lie inside
            // that table.
            MicrophoneParameters[slot].LimiterCompressionRatio = (float)ValuesTab.RadatTab[value];
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].LType = (int)value;
            index = 20;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].L_VAL = intValue;
            index = 22;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].HType = (int)value;
            index = 24;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[audioChannels].H_VAL = intValue;
            index = 26;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Inverted into an int: raw 0 gives 1 and any non-zero word gives 0.
            MicrophoneParameters[slot].MicStereoSync = value == 0 ? 1 : 0;
            index = 28;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[audioChannels].ByBass = value == 0 ? false : true;
            // Point records start at offset 30, so N points need 30 + 10 × N bytes. The mics' 20
            // points need 230 bytes.
            for (int i = 0; i < AllEQParam[audioChannels].AmountOfDot; i++)
            {
                index = 30 + 10 * i;
                AllEQParam[audioChannels].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 32 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Freq = intValue;
                index = 34 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 36 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 38 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[audioChannels].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
        }
        /// <summary>
        /// 获取动态均衡数据
        /// </summary>
        void DataDynamicEqualizerInit()
        {
            // Three bands of 20 bytes each, starting at offset 2. Word 0 is never read. Band 2's
            // ratio word sits at 60 and 61, so the buffer needs at least 62 bytes.
            List<byte> data = Instance.ChannelData[AudioChannels.DynamicEqualizer];
            for (int i = 0; i < 3; i++)
            {
                int index = 2 + 20 * i;
                // Each band holds the enabled flag, an EQ point (type, frequency, gain, Q, S),
                // then startup level, start time, release time and ratio, at offsets 2 to 20 plus
                // 20 × band.
                DynamicEqualizationParameters[i].ChannelEnabled = (data[index + 1] << 8) | data[index];
                index = 4 + 20 * i;
                AllEQParam[AudioChannels.DynamicEqualizer].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 6 + 20 * i;
                int value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.DynamicEqualizer].GFQT[i].Freq = value;
                index = 8 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.DynamicEqualizer].GFQT[i].Gain = (float)(Math.Round(value * 0.2, 1) - 24);
                index = 10 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.DynamicEqualizer].GFQT[i].QValue = (float)Math.Round((value * 0.1), 1);
                index = 12 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.DynamicEqualizer].GFQT[i].SValue = (float)Math.Round((value * 0.1), 1);
                index = 14 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                // Computed in int: raw 60 gives 0 and raw 0 gives −60.
                DynamicEqualizationParameters[i].StartupLevel = value - 60;
                index = 16 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                // A 16-bit word always fits in ushort, so this cast loses nothing.
                DynamicEqualizationParameters[i].StartTime = (ushort)value;
                index = 18 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                DynamicEqualizationParameters[i].RealseTime = (ushort)value;
                index = 20 + 20 * i;
                value = (data[index + 1] << 8) | data[index];
                // The ratio is again a lookup in ValuesTab.RadatTab, so the raw word must be a
                // valid index.
                DynamicEqualizationParameters[i].DynamicRatio = (float)ValuesTab.RadatTab[value];
            }
        }
        /// <summary>
        /// 获取右声道数据
        /// </summary>
        void DataRightMusicInit()
        {
            // The right channel buffer has no header: point records start at offset 0. Fifteen
            // points need 150 bytes. The loop uses MusicLeft's point count, which equals
            // MusicRight's only because the constructor builds both with 15.
            List<byte> data = Instance.ChannelData[AudioChannels.MusicRight];
            for (int i = 0; i < AllEQParam[AudioChannels.MusicLeft].AmountOfDot; i++)
            {
                int index = 0 + 10 * i;
                AllEQParam[AudioChannels.MusicRight].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 2 + 10 * i;
                int value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicRight].GFQT[i].Freq = value;
                index = 4 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicRight].GFQT[i].Gain = (float)(Math.Round(value * 0.2, 1) - 24);
                index = 6 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicRight].GFQT[i].QValue = (float)Math.Round((value * 0.1), 1);
                index = 8 + 10 * i;
                value = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicRight].GFQT[i].SValue = (float)Math.Round((value * 0.1), 1);
            }
        }
        /// <summary>
        /// 获取左声道数据
        /// </summary>
        void DataLeftMusicInit()
        {
            int index = 0;
            List<byte> data = Instance.ChannelData[AudioChannels.MusicLeft];
            index = 0;
            ushort value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed as raw × 0.5, rounded to one decimal, minus 10. Raw 25 gives 12.5 − 10 =
            // 2.5, and raw 0 gives −10.
            MusicParameters.AnalogInput1Volume = (Math.Round(value * 0.5, 1)) - 10;
            index = 2;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MusicParameters.AnalogInput2Volume = (Math.Round(value * 0.5, 1)) - 10;
            index = 4;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MusicParameters.OpticalFiberVolume = (Math.Round(value * 0.5, 1)) - 10;
            // The Bluetooth and USB volumes sit after the trailing block, at offsets 186 and 188,
            // but use the same formula as the other input volumes.
            index = 186;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MusicParameters.BluetoothInputVolume = (Math.Round(value * 0.5, 1)) - 10;
            index = 188;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MusicParameters.USBtoothInputVolume = (Math.Round(value * 0.5, 1)) - 10;

            index = 6;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Computed in int: raw 7 gives 0, raw 0 gives −7 and raw 14 gives +7.
            MusicParameters.PitchShift = (int)(value - 7);
            index = 8;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[AudioChannels.MusicLeft].LType = (int)value;
            index = 10;
            int intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[AudioChannels.MusicLeft].L_VAL = intValue;
            index = 12;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[AudioChannels.MusicLeft].HType = (int)value;
            index = 14;
            intValue = (data[index + 1] << 8) | data[index];
            AllEQParam[AudioChannels.MusicLeft].H_VAL = intValue;
            index = 16;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Inverted: raw 0 gives 1 and any non-zero word gives 0, the same rule as
            // MicStereoSync.
            MusicParameters.MusicStereoSync = value == 0 ? 1 : 0;
            index = 18;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            AllEQParam[AudioChannels.MusicLeft].ByBass = value == 0 ? false : true;
            // Fifteen point records at offsets 20 to 169, each laid out as type, frequency, gain,
            // Q and S.
            for (int i = 0; i < AllEQParam[AudioChannels.MusicLeft].AmountOfDot; i++)
            {
                index = 20 + 10 * i;
                AllEQParam[AudioChannels.MusicLeft].GFQT[i].PEQ_T = (data[index + 1] << 8) | data[index];
                index = 22 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicLeft].GFQT[i].Freq = intValue;
                index = 24 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicLeft].GFQT[i].Gain = (float)(Math.Round(intValue * 0.2, 1) - 24);
                index = 26 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicLeft].GFQT[i].QValue = (float)Math.Round((intValue * 0.1), 1);
                index = 28 + 10 * i;
                intValue = (data[index + 1] << 8) | data[index];
                AllEQParam[AudioChannels.MusicLeft].GFQT[i].SValue = (float)Math.Round((intValue * 0.1), 1);
            }
            // The trailing block runs from 170 to 191, so the left music buffer needs at least 192
            // bytes.
            index = 170;
            MusicParameters.AutoOrManual = (ushort)((data[index + 1] << 8) | data[index]);
            index = 172;
            MusicParameters.SingingOrDancingMode = (ushort)((data[index + 1] << 8) | data[index]);
            index = 174;
            MusicParameters.MusicDelay = (ushort)((data[index + 1] << 8) | data[index]);
            index = 176;
            MusicParameters.MusicInputChoice = (ushort)((data[index + 1] << 8) | data[index]);
            index = 178;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            // Main output and surround stereo sync use the same inverted 0-to-1 rule.
            MusicParameters.MainOutputStereoSync = value == 0 ? 1 : 0;
            index = 180;
            value = (ushort)((data[index + 1] << 8) | data[index]);
            MusicParameters.SurroundSoundStereoSync = value == 0 ? 1 : 0;
            index = 182;
            MusicParameters.MusictoMainOutputHigh_PassType = (ushort)((data[index + 1] << 8) | data[index]);
            index = 184;
            intValue = (data[index + 1] << 8) | data[index];
            MusicParameters.MusictoMainOutputHigh_PassCutoffFrequency = (ushort)intValue;
            index = 190;
            intValue = (data[index + 1] << 8) | data[index];
            MusicParameters.NoiseGateStartLevel = (ushort)intValue;
        }

        /// <summary>
        /// Calls ReverseData for the same channels DataInit covers. The order differs: display
        /// extensions come before the boost and hidden channels, and volume comes last.
        /// </summary>
        public void GetDataInit()
        {
            ReverseData.ReverseDataLeftMusicInit();
            ReverseData.ReverseDDataRightMusicInit();
            ReverseData.ReverseDataDynamicEqualizerInit();
            ReverseData.ReverseDataMicInit(BlankApp.Enums.AudioChannels.MIC1);
            ReverseData.ReverseDataMicInit(BlankApp.Enums.AudioChannels.MIC2);
            ReverseData.ReverseDataEchoInit(BlankApp.Enums.AudioChannels.ECHOA);
            ReverseData.ReverseDataEchoInit(BlankApp.Enums.AudioChannels.ECHOB);
            ReverseData.ReverseDataReverbInit();
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.MainOutputLeftKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.MainOutputLeftDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.MainOutputRightKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.MainOutputRightDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SurroundLeftKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SurroundLeftDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SurroundRightKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SurroundRightDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.CenterKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.CenterDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SubwooferKaraoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.SubwooferDance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.Aux1Karaoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.Aux1Dance);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.Aux2Karaoke);
            ReverseData.ReverseDataOutPutInit(BlankApp.Enums.AudioChannels.Aux2Dance);
            ReverseData.DataRecordingScoringReverseInit();
            ReverseData.DataDisplayExtensionsInitReverseInit();
            ReverseData.DataBassMidHighBoostReverseInit();
            ReverseData.ReverseDataHideInit(BlankApp.Enums.AudioChannels.MusicHidden);
            ReverseData.ReverseDataHideInit(BlankApp.Enums.AudioChannels.MICAHidden);
            ReverseData.ReverseDataHideInit(BlankApp.Enums.AudioChannels.MICBHidden);
            ReverseData.ReverseVolInit();
        }

        #region JSON
        /// <summary>
        /// 复制每个属性，忽略特性DoNotCopy
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public void CopyPropertiesIgnoringAttribute<T>(T source, T destination)
        {
            // Only public properties declared on T are copied; fields are skipped. Each value is
            // assigned as is, so reference-type properties end up shared between source and
            // destination rather than duplicated.
            foreach (var property in typeof(T).GetProperties())
            {
                // Properties carrying DoNotCopyAttribute keep the destination's current value.
                if (property.GetCustomAttribute(typeof(DoNotCopyAttribute)) == null)
                {
                    var value = property.GetValue(source);
                    property.SetValue(destination, value);
                }
            }
        }
        public void SaveDataToJson(string fileName)
        {
            // Uses default options, so the output holds only the public instance properties
            // without JsonIgnore, written compactly.
            string json = System.Text.Json.JsonSerializer.Serialize(this);
            // The file goes to the Mode folder beside the program, where the settings page lists
            // and loads presets, with the ".h1dat" extension added. The Mode folder must exist, or
            // WriteAllText throws DirectoryNotFoundException. An existing file of the same name is
            // overwritten.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mode", fileName + ".h1dat"), json);
        }
        /// <summary>
        /// fileName is used as given, as a full or working-directory-relative path, unlike
        /// SaveDataToJson, which builds the path itself. If the file does not exist, nothing
        /// changes and no error is raised.
        /// </summary>
        public void LoadDataFromJson(string fileName)
        {
            if (File.Exists(fileName))
            {
                string json = File.ReadAllText(fileName);
                // Deserialization runs the public constructor first, so every default channel and
                // model exists in config. Properties missing from the file keep those defaults.
                GlobalParameter config = JsonSerializer.Deserialize<GlobalParameter>(json);
                // Entries are copied into the existing dictionary one key at a time. That
                // dictionary object stays the same, and keys absent from the file keep their
                // current values.
                foreach (var item in config.AllEQParam)
                {
                    AllEQParam[item.Key] = item.Value;
                }
                // These assignments replace whole model objects rather than updating them in
                // place. Anything still holding the previous objects keeps seeing the old values.
                // NoiseGatings is not taken from the file here.
                MusicParameters = config.MusicParameters;
                DynamicEqualizationParameters = config.DynamicEqualizationParameters;
                MicrophoneParameters = config.MicrophoneParameters;
                Effect1Parameters = config.Effect1Parameters;
                Effect2Parameters = config.Effect2Parameters;
                OutPutParameters = config.OutPutParameters;
                SysVolumeParameters = config.SysVolumeParameters;
                BassMidHighBoostParameters = config.BassMidHighBoostParameters;
                SubCenterChannalSettings = config.SubCenterChannalSettings;
                CenterRouteVolumeSettings = config.CenterRouteVolumeSettings;
                SubRouteVolumeSettings = config.SubRouteVolumeSettings;
                DisplayExtensionParameters = config.DisplayExtensionParameters;
                // Runs last, so the ReverseData routines see the models loaded from the file.
                GetDataInit();
            }
        }
        #endregion


        /// <summary>
        /// Table holds values scaled by ten and must be sorted ascending for the binary search. The
        /// method returns the index of the entry closest to uiValue, the first index below the
        /// range and the last index above it.
        /// </summary>
        public int FindClosestIndex(float uiValue, int[] Table)
        {
            int result;
            // The scaled value is truncated toward zero, so 3.57 becomes 35 and matches an entry
            // of 35 exactly, even though 3.6 would be nearer.
            int index = Array.BinarySearch(Table, (int)(uiValue * 10));

            if (index < 0)
            {
                // When there is no match, BinarySearch returns the complement of the insertion
                // point. ~index is then the first larger entry, and the entry before it is the
                // next smaller one.
                int lowerIndex = ~index - 1;
                int higherIndex = ~index;
                if (lowerIndex >= 0 && higherIndex < Table.Length)
                {
                    double lowerValue = (Table[lowerIndex] / 10.0);
                    double higherValue = (Table[higherIndex] / 10.0);
                    // A tie goes to the higher index. With the table {10, 20, 35} and uiValue 2.7,
                    // the search finds 27, which is absent. The lower candidate 2.0 is 0.7 away
                    // and the higher 3.5 is 0.8 away, so index 1 is returned.
                    if (Math.Abs(lowerValue - uiValue) < Math.Abs(higherValue - uiValue))
                    {
                        result = lowerIndex;

                    }
                    else
                    {
                        result = higherIndex;

                    }
                }
                else
                {
                    // An insertion point past the end returns the last index, and one before the
                    // start returns 0. An empty table gives higherIndex 0, which equals its
                    // length, so the result is −1.
                    if (higherIndex >= Table.Length)
                    {
                        result = Table.Length - 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            else
            {
                result = index;
            }
            return result;
        }

        /// <summary>
        /// Same search as the overload above, but on unscaled doubles with no truncation. The array
        /// must also be sorted ascending.
        /// </summary>
        public int FindClosestIndex(double uiValue, double[] array)
        {
            int result;
            int index = Array.BinarySearch(array, uiValue);

            if (index < 0)
            {
                int lowerIndex = ~index - 1;
                int higherIndex = ~index;
                if (lowerIndex >= 0 && higherIndex < array.Length)
                {
                    double lowerValue = array[lowerIndex];
                    double higherValue = (array[higherIndex]);
                    // Ties again go to the higher index. For example, {1.0, 2.0, 4.0} with 3.0
                    // sits exactly between 2.0 and 4.0, so index 2 is returned.
                    if (Math.Abs(lowerValue - uiValue) < Math.Abs(higherValue - uiValue))
                    {
                        result = lowerIndex;

                    }
                    else
                    {
                        result = higherIndex;

                    }
                }
                else
                {
                    if (higherIndex >= array.Length)
                    {
                        result = array.Length - 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
            }
            else
            {
                result = index;
            }
            return result;
        }
    }
}
