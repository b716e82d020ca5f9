/*
 * Draws an interactive equalizer chart for the bound EQModel: a log frequency axis from 20 Hz, a
 * -24..12 dB axis, the summed response of all bands plus cascaded high- and low-pass stages, band
 * and filter handles, and a blue spectrum layer. OnRender sets the filter stages and computes
 * layout scales. It then draws the grid, which also sets MaxY, and rasterizes the curve and
 * handles into imageControl. Mouse and arrow-key handlers edit the item selected in PEQ_N,
 * hit-testing against rectangles recorded by the previous render. Prism events are acted on only
 * when EQParam.Name contains their module name.
 */
using BlankApp.Common;
using BlankApp.Events;
using BlankApp.Models;

using Prism.Events;
using Prism.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BlankApp.CustomControl
{
    /// <summary>
    /// Chartview.xaml 的交互逻辑
    /// </summary>
    public partial class Chartview : UserControl
    {
        /// <summary>
        /// All four limits are 20 and 22000 Hz. setHLP_VAL clamps L_VAL with the _L pair and H_VAL
        /// with the _H pair, and set_PEQ_F also clamps band frequencies with the _H pair.
        /// </summary>
        private int ViaMin_H = 20;//波形终止位置的最小值
        private int ViaMax_H = 22000;//波形截止位置的最大值
        private int ViaMax_L = 22000;//波形开始位置的最小值
        private int ViaMin_L = 20;//波形开始位置的最大值

        /// <summary>
        /// These start at 5 and InitializePainter overwrites the view values on each OnRender.
        /// startX and startY stay 5 and give the outer offset of the plot area.
        /// </summary>
        private double startX = 5;
        private double startY = 5;
        private double viewX = 5;
        private double viewY = 5;
        /// <summary>
        /// viewtotalW and viewtotalH are the plot size in pixels. DrawGradientStrips treats
        /// viewtotalH still at its initial 5 as meaning no layout has been done yet.
        /// </summary>
        private double viewtotalW = 5;
        private double viewtotalH = 5;
        /// <summary>
        /// Right edge of the plot; ShowChart stops adding curve points once one reaches it.
        /// </summary>
        private double MaxX = 5;

        /// <summary>
        /// signleHeight is pixels per dB and signleWith is pixels per unit of natural log of
        /// frequency, both set by InitializePainter.
        /// </summary>
        private double signleHeight = 5;
        private double signleWith = 5;
        private double Starting = 5;
        /// <summary>
        /// Bottom edge of the plot, set by DrawRect and used by ShowChart for clipping.
        /// </summary>
        private double MaxY = 5;
        /// <summary>
        /// The plot spans maxdb down to mindb, 36 dB in all. Gain edits by mouse and by keys are
        /// kept inside the same -24..12 range.
        /// </summary>
        private short maxdb = 12;//波形图表最大值
        private short mindb = -24;//波形图表最小值
        /// <summary>
        /// Left and right margins in pixels. With DEFINEX counted twice, the plot width is
        /// ActualWidth - 30 - 15 - 10.
        /// </summary>
        private short PIDDINGXL = 30;//波形左侧边距
        private short PIDDINGXR = 15;

        /// <summary>
        /// Top and bottom margins. With DEFINEY counted twice, the plot height is ActualHeight - 10
        /// - 15 - 10.
        /// </summary>
        private short PIDDINGYU = 10;
        private short PIDDINGYD = 15;
        /// <summary>
        /// X0 and Y0 hold, truncated to int, the point where ShowChart began the curve inside the
        /// plot, or -1 before one is found. ShowChart also tests X0 &gt; viewX to tell whether
        /// drawing has started.
        /// </summary>
        public int X0 { get; private set; }
        public int Y0 { get; private set; }
        private short DEFINEX = 5;
        private short DEFINEY = 5;
        private double textSize = 11;
        /// <summary>
        /// Hit boxes of the band handles, 22 by 22 pixels around each one. DrawIcon writes them and
        /// GetEQ reads them on mouse down. DrawIcon writes IconRect[num], so band indices must stay
        /// below 31.
        /// </summary>
        private Rect[] IconRect = new Rect[31];

        /// <summary>
        /// Selected item: -1 for none, 0 to AmountOfDot-1 for a band, 100 for the H handle at L_VAL
        /// and 200 for the L handle at H_VAL. Any change runs OnEQParamPropertyChanged, which
        /// redraws the chart.
        /// </summary>
        public int PEQ_N
        {
            get { return (int)GetValue(PEQ_NProperty); }
            set { SetValue(PEQ_NProperty, value); }
        }

        /// <summary>
        /// The default is 100, so before any click or visibility change the H handle is drawn
        /// selected when IsDrawHL is set.
        /// </summary>
        public static readonly DependencyProperty PEQ_NProperty =
DependencyProperty.Register("PEQ_N", typeof(int), typeof(Chartview), new PropertyMetadata(100, OnEQParamPropertyChanged));


        /// <summary>
        /// Hit boxes of the two filter handles, filled by DrawIcon_HL. Index 0 is the H handle at
        /// L_VAL and index 1 is the L handle at H_VAL.
        /// </summary>
        private Rect[] HL_Rect = new Rect[2];
        /// <summary>
        /// Only its Y is used. InitializePainter sets it to the -21 dB line, where ShowParam writes
        /// the selected item's values.
        /// </summary>
        private Point fontPosition;

        /// <summary>
        /// 记录鼠标左键摁下的位置
        /// </summary>
        private Point pressPoint;

        /// <summary>
        /// 表示鼠标左键是否摁下
        /// </summary>
        private bool press = false;

        private Point releasePoint;

        /// <summary>
        /// 记录主波形的数据点
        /// </summary>
        private List<Point> MainPoint = new List<Point>();

        /// <summary>
        /// Q of each of up to four cascaded second-order stages: high-pass in HType_Q and low-pass
        /// in LType_Q. An entry of 0 turns that stage off in Filter. Filter_Type_Sel fills both
        /// arrays from a type index.
        /// </summary>
        private double[] HType_Q = new double[4];
        private double[] LType_Q = new double[4];

        /// <summary>
        /// 表示是否选中了可拖动的点
        /// </summary>
        private bool move = false;

        /// <summary>
        /// 记录主波形数据点
        /// </summary>
        private List<Point> Mainlist = new List<Point>();

        /// <summary>
        /// 记录相交的icon
        /// </summary>
        private List<int> selectGroup = new List<int>();

        /// <summary>
        /// Resolved from App.DefaultContainer in the constructor, which uses it to subscribe the
        /// four event handlers.
        /// </summary>
        public IEventAggregator Aggregator { get; }

        public EQModel EQParam
        {
            get { return (EQModel)GetValue(EQParamProperty); }
            set { SetValue(EQParamProperty, value); }
        }

        public static readonly DependencyProperty EQParamProperty =
            DependencyProperty.Register("EQParam", typeof(EQModel), typeof(Chartview), new PropertyMetadata(null, OnEQParamPropertyChanged));

        /// <summary>
        /// EQParam and PEQ_N share this callback. A new model or a new selection invalidates the
        /// control so that OnRender redraws it. Focusing the control lets arrow keys reach
        /// Chartview_PreviewKeyDown.
        /// </summary>
        private static void OnEQParamPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chartView = (Chartview)d;
            chartView.InvalidateVisual();
            chartView.Focus();
        }

        /// <summary>
        /// renderTargetBitmap holds the curve and handles shown in imageControl. TargetBitmap holds
        /// the spectrum bars shown in strips. Both are recreated at each draw and sized from the
        /// layout at that time.
        /// </summary>
        private RenderTargetBitmap renderTargetBitmap;
        private RenderTargetBitmap TargetBitmap;

        /// <summary>
        /// Q of the selected band at mouse down. A right drag computes the new Q from this value
        /// plus the total drag distance, so the change does not build up across move events.
        /// </summary>
        private float pressQ = 0.1f;

        public Chartview()
        {
            InitializeComponent();

            this.MouseDown += Chartview_MouseDown;
            this.MouseUp += Chartview_MouseUp;
            this.MouseMove += Chartview_MouseMove;

            // Three of the handlers act only for this chart's module, and the bool overload of
            // ShowSpectrum just shows or hides the strips image. Several charts can therefore
            // share one aggregator.
            Aggregator = App.DefaultContainer.Resolve<IEventAggregator>();
            Aggregator.GetEvent<UpdateSoundViewEvent>().Subscribe(UpdateSoundView);
            Aggregator.GetEvent<ShowSpectrumEvent>().Subscribe(ShowSpectrum);
            // Two events lead to ShowSpectrum. C# picks the overload that matches each event's
            // payload type.
            Aggregator.GetEvent<UpdateChatViewEvent>().Subscribe(ShowSpectrum);
            Aggregator.GetEvent<UpdataFreqOrGainEvent>().Subscribe(UpdataFreqOrGain);
            // PreviewKeyDown arrives before the key reaches child elements, so arrow keys get to
            // setKeyBehavior while focus is anywhere inside this control.
            this.PreviewKeyDown += Chartview_PreviewKeyDown;
            this.IsVisibleChanged += Chartview_IsVisibleChanged;
        }

        private void UpdataFreqOrGain(FreqOrGainModel freqOrGainModel)
        {
            // Events for other modules are ignored, as is any event that arrives before a model is
            // bound.
            if (EQParam == null || !EQParam.Name.Contains(freqOrGainModel.ModuleName))
            {
                return;
            }
            int target_PEQ_N = freqOrGainModel.PEQ_N;
            // Negative indices and indices above AmountOfDot are rejected before setKeyBehavior
            // uses the index into GFQT.
            if(target_PEQ_N > EQParam.AmountOfDot || target_PEQ_N < 0)
            {
                return;
            }
            // The row's band becomes the selected one, which setKeyBehavior then changes.
            PEQ_N = target_PEQ_N;
            // setKeyBehavior marks the forwarded key event handled, just as it does for keys
            // pressed on this control.
            KeyEventArgs e = freqOrGainModel.EventArgs;
            setKeyBehavior(e);

        }

        /// <summary>
        /// Up and Down step the gain by 0.2 dB, rounded to 0.1 and kept within -24..12. Left and
        /// Right step the frequency by 1 Hz through set_PEQ_F, which clamps to 20..22000.
        /// </summary>
        private void setKeyBehavior(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Up:
                    // Example: a gain of 11.9 + 0.2 = 12.1 is capped to 12. At 12 the step is
                    // skipped, but the key still counts as handled. Rounding to one decimal keeps
                    // repeated float steps on tenths.
                    if (EQParam.GFQT[PEQ_N].Gain < 12)
                        EQParam.GFQT[PEQ_N].Gain = (float)Math.Min(12, Math.Round(EQParam.GFQT[PEQ_N].Gain + 0.2, 1));
                    e.Handled = true;
                    break;
                case Key.Down:
                    // Example: a gain of -23.9 - 0.2 = -24.1 is raised to -24.
                    if (EQParam.GFQT[PEQ_N].Gain > -24)
                        EQParam.GFQT[PEQ_N].Gain = (float)Math.Max(-24, Math.Round(EQParam.GFQT[PEQ_N].Gain - 0.2, 1));
                    e.Handled = true;
                    break;
                case Key.Left:
                    if (EQParam.GFQT[PEQ_N].Freq > 20)
                    {
                        // Example: 1000 Hz becomes 999 Hz. At 20 Hz the check above leaves the
                        // value unchanged.
                        int lowerFreq = EQParam.GFQT[PEQ_N].Freq - 1;
                        set_PEQ_F(PEQ_N, lowerFreq);
                    }
                    e.Handled = true;
                    break;
                case Key.Right:
                    if (EQParam.GFQT[PEQ_N].Freq < 22000)
                    {
                        int higherFreq = EQParam.GFQT[PEQ_N].Freq + 1;
                        set_PEQ_F(PEQ_N, higherFreq);
                    }
                    e.Handled = true;
                    break;

            }
        }

        /// <summary>
        /// 控件显示状态改变时触发的事件
        /// </summary>
        /// <param name="sender">触发的对象</param>
        /// <param name="e">改变后的状态值</param>
        private void Chartview_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Showing or hiding the chart drops the selection, and the PEQ_N change redraws it.
            // With PEQ_N at -1, Chartview_PreviewKeyDown ignores keys. Clearing keyboard focus
            // also keeps arrow keys away from this chart.
            PEQ_N = -1;
            Keyboard.ClearFocus();
        }

        private void Chartview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With nothing selected (-1), keys are left unhandled and pass on. A handle selection
            // (100 or 200) also returns here while AmountOfDot is below 100.
            if (PEQ_N > EQParam.AmountOfDot || PEQ_N < 0)
            {
                return;
            }
            setKeyBehavior(e);
        }

        private void ShowSpectrum(string moduleName)
        {
            // Redraws only the chart whose model name contains the given module name. If no model
            // is bound, nothing is redrawn.
            if (EQParam != null && EQParam.Name.Contains(moduleName))
            {
                InvalidateVisual();
            }
        }

        private void ShowSpectrum(bool isShow)
        {
            // Shows or hides the spectrum layer without any module filter. Hiding also drops the
            // bitmap, so after the next show the layer stays empty until DrawGradientStrips
            // supplies new data.
            if (isShow)
            {
                strips.Visibility = Visibility.Visible;
            }
            else
            {
                strips.Visibility = Visibility.Collapsed;
                strips.Source = null;
            }
        }

        private void UpdateSoundView(SoundModel soundModel)
        {
            // InvokeAsync queues the module check and the drawing onto this control's dispatcher.
            // The strips image is therefore changed on its own thread, whichever thread published
            // the event.
            Dispatcher.InvokeAsync(() =>
            {
                if (EQParam!=null&&EQParam.Name.Contains(soundModel.ModuleName))
                {
                    DrawGradientStrips(soundModel.SoundSources);
                }
            });
        }

        private void DrawGradientStrips(double[] spectrumData, int stripCount = 1024, double spacing = 0)
        {
            // viewtotalH still at its initial 5 means OnRender has not laid the chart out yet, so
            // there is no size to draw into.
            if (viewtotalH == 5)
            {
                return;
            }
            //参考坐标系底部Y坐标为viewtotalH
            //计算每个柱子的高度比例
            double DistanceHeightRatio = viewtotalH / (NLogConfig.UpperLimitdB - NLogConfig.LowerLimitingdB);
            //柱子的宽度
            double spectrumWidth = (viewtotalW - spacing * stripCount) / stripCount;
            // Example: 1024 strips with no spacing over a 745-pixel plot give bars about 0.73
            // pixels wide. A width of zero or less draws nothing.
            if (spectrumWidth <=0)
            {
                return;
            }
            // Each entry keeps a bar's left x and its height measured up from the plot bottom. The
            // drawing loop below turns each one into a rectangle.
            Point[] points = new Point[stripCount];
            // Hz per bin: 1024 bins give about 21.53.
            double oneF_RDis = 22050.0 / spectrumData.Length;

            for (int i = 0; i < stripCount; i++)
            {
                //柱子起始位置
                var startF = spectrumWidth * i + spacing * i;
                //柱子结束频点
                var endF = OnGetF_Data(startF + spectrumWidth);
                // Each bar covers the frequencies between its left and right edges, and these are
                // turned into bin indices by rounding. Example with 1024 bins: 1000 Hz / 21.53 =
                // 46.4 gives bin 46 and 1010 Hz gives 46.9, bin 47. The bar then shows the larger
                // of bins 46 and 47.
                var endF_RDis = (int)Math.Round(endF / oneF_RDis);
                var tempStaerF_RDis = (int)Math.Round(OnGetF_Data(startF) / oneF_RDis);
                int DropMaxIndex = tempStaerF_RDis;
                // The peak search starts from the first bin. A bar that covers a single bin shows
                // that bin's value.
                double MaxData = spectrumData[tempStaerF_RDis];

                //取他们之间的最大峰值
                for (int j = tempStaerF_RDis + 1; j <= endF_RDis; j++)
                {
                    if (spectrumData[j] > MaxData)
                    {
                        MaxData = spectrumData[j];
                        DropMaxIndex = j;
                    }
                }

                //绘制线路方法中设定了小于-24dB取-24dB;大于+12dB取12dB
                //这里需要做限制
                var dataHeight = 0.0;
                // Values at or below NLogConfig.LowerLimitingdB give zero height, and values at or
                // above UpperLimitdB fill the plot. Between the limits, height grows linearly: a
                // value halfway between them gives half of viewtotalH.
                if (spectrumData[DropMaxIndex] <= NLogConfig.LowerLimitingdB)
                {
                    dataHeight = 0;
                }
                else if(spectrumData[DropMaxIndex] >= NLogConfig.UpperLimitdB)
                {
                    dataHeight = viewtotalH;
                }
                else
                {
                    dataHeight = (spectrumData[DropMaxIndex] - NLogConfig.LowerLimitingdB) * DistanceHeightRatio;
                }
                points[i] = new Point(startF, dataHeight);
            }
            var stripsVisual = new DrawingVisual();

            using (var dc = stripsVisual.RenderOpen())
            {
                for (int i = 0; i < stripCount; i++)
                {
                    var item = points[i];
                    var tempTItem = item.Y;
                    // A negative height is drawn as zero, since a WPF Rect cannot have a negative
                    // height.
                    if (tempTItem < 0)
                    {
                        tempTItem = 0;
                    }
                    // WPF y grows downward, so the bar's top is at viewtotalH minus its height and
                    // its bottom sits on the plot floor.
                    var stripRect = new Rect(item.X, viewtotalH - tempTItem, spectrumWidth, tempTItem);
                    dc.DrawRectangle(Brushes.Blue, null, stripRect);
                }
            }
            // The bitmap is sized to the plot at 96 DPI, where device-independent units equal
            // pixels. Fractions of a pixel in the size are dropped.
            TargetBitmap = new RenderTargetBitmap((int)viewtotalW, (int)viewtotalH, 96, 96, PixelFormats.Pbgra32);
            TargetBitmap.Render(stripsVisual);
            strips.Source = TargetBitmap;
        }

        /// <summary>
        /// 根据N值计算出频率值
        /// </summary>
        /// <param name="N"></param>
        /// <returns></returns>
        private float N72_F(int N)
        {
            // Maps an index to a frequency on a scale of 72 steps per octave starting at 15.625
            // Hz: floor(N/72) whole octaves plus (N mod 72)/72 of an octave. Example: N = 72 gives
            // 15.625 * 2 = 31.25 Hz, and N = 100 gives 31.25 * 2^(28/72), about 40.9 Hz.
            int t1 = (int)(Math.Floor((double)N / 72));
            // For N from 0 to 71 the octave factor is 1, which matches 2^0.
            if (t1 > 0)
            {
                t1 = (int)Math.Pow(2, t1);
            }
            else
            {
                t1 = 1;
            }
            float n2 = N % 72;
            float F = 15.625f * t1 * (float)Math.Pow(2, n2 / 72);
            // Results at or above 22000 Hz are capped at 22000.
            if (F >= 22000f) return 22000f;
            else
                return F;
        }

        /// <summary>
        /// 计算均衡器所需要的系数
        /// 其中aa0，aa1，aa2是分母的系数
        /// b0，b1，b2为分子的系数。只写一份就行，左右为公用的参数
        /// </summary>
        /// <param name="aa0"></param>
        /// <param name="aa1"></param>
        /// <param name="aa2"></param>
        /// <param name="b0"></param>
        /// <param name="b1"></param>
        /// <param name="b2"></param>
        private void SetCoefficients(double aa0, double aa1, double aa2, double b0, double b1, double b2)
        {
            // Divides every coefficient by aa0, which makes the leading denominator term 1.
            double coefficient_B0 = b0 / aa0;
            double coefficient_B1 = b1 / aa0;
            double coefficient_B2 = b2 / aa0;
            double coefficient_A1 = aa1 / aa0;
            double coefficient_A2 = aa2 / aa0;
        }

        /// <summary>
        /// 计算均衡器滤波（PEQ）的系数
        /// </summary>
        /// <param name="sampleRate">采样频率</param>
        /// <param name="centreFrequency">中心点频率</param>
        /// <param name="q">q值</param>
        /// <param name="dbGain">增益值</param>
        public void SetPeakingEq(
                         float sampleRate,
                         float centreFrequency,
                         float q,
                         float dbGain)
        {
            // w0 is the centre frequency in radians per sample. Example: 1000 Hz at 48000 Hz
            // sampling gives 2π/48, about 0.1309. alpha grows as q falls. a = 10^(dbGain/40) is
            // the square root of the linear gain, so 6 dB gives a of about 1.413.
            double w0 = 2 * Math.PI * centreFrequency / sampleRate;
            double cosw0 = Math.Cos(w0);
            double alpha = Math.Sin(w0) / (2 * q);
            double a = Math.Pow(10, dbGain / 40);

            double b0 = 1 + alpha * a;
            double b1 = -2 * cosw0;
            double b2 = 1 - alpha * a;
            double aa0 = 1 + alpha / a;
            double aa1 = -2 * cosw0;
            double aa2 = 1 - alpha / a;
            SetCoefficients(aa0, aa1, aa2, b0, b1, b2);
        }

        /// <summary>
        /// 获取均衡器滤波（PEQ）的滤波响应
        /// </summary>
        /// <param name="F">输入音频频率</param>
        /// <param name="f0">中心点频率</param>
        /// <param name="Q"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        private double Peaking(double F, double f0, double Q, double A)
        {
            double temp1, tempR;
            // Returns the peaking band's magnitude in dB at frequency F, with w0 the ratio F/f0.
            // At F = f0 the (1 - w0²) terms vanish, the first term reduces to A⁴ and the result is
            // 40·log10(A), the band gain. Example: A = 10^(6/40) gives 6 dB. Far from f0 the ratio
            // tends to 1 and the result to 0 dB.
            double w0 = F / f0;
            tempR = (1 - w0 * w0) * (1 - w0 * w0) + (w0 / (A * Q)) * (w0 / (A * Q));
            temp1 = ((1 - w0 * w0) * (1 - w0 * w0) + (w0 / Q) * (w0 / Q)) / tempR * (((1 - w0 * w0) * (1 - w0 * w0) + (w0 / Q) * (w0 / Q)) / tempR);
            temp1 += (((1 - w0 * w0) * w0 * A / Q - (1 - w0 * w0) * w0 / (A * Q)) / tempR) * (((1 - w0 * w0) * w0 * A / Q - (1 - w0 * w0) * w0 / (A * Q)) / tempR);
            // The square root turns the summed squares into a magnitude, and 20·log10 turns that
            // into dB. The float casts keep only single precision.
            temp1 = (float)Math.Pow(temp1, 0.5);
            temp1 = 20.0f * (float)Math.Log10(temp1);
            return temp1;
        }

        /// <summary>
        /// 获取低阶滤波器（平台）的响应
        /// </summary>
        /// <param name="F">输入音频频率</param>
        /// <param name="f0">控制点频率</param>
        /// <param name="Q"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        private double LowShelf(double F, double f0, double Q, double A)
        {
            double _out;
            // Low-shelf magnitude in dB with w0 = F/f0. Far below f0, w0 is near 0, tempR is 1,
            // tempr1 is A and tempi1 is 0, so the result is 20·log10(A²), the full band gain. Far
            // above f0, A·tempr1 tends to 1 and the result tends to 0 dB.
            double w0 = F / f0;
            double tempR = (1 - A * (w0 * w0)) * (1 - A * (w0 * w0)) + A * ((w0 / Q) * (w0 / Q));
            double tempr1 = (A - (w0 * w0)) * (1 - A * (w0 * w0)) / tempR + A * ((w0 / Q) * (w0 / Q)) / tempR;
            double tempi1 = (1 - A * (w0 * w0) - A + w0 * w0) * (float)Math.Pow(A, 0.5) * w0 / Q / tempR;
            _out = A * tempr1 * (A * tempr1) + A * tempi1 * (A * tempi1);
            _out = (float)Math.Pow(_out, 0.5);
            _out = 20 * (float)Math.Log10(_out);
            return _out;
        }

        /// <summary>
        /// 获取高阶滤波器（平台）的响应
        /// </summary>
        /// <param name="F">输入音频频率</param>
        /// <param name="f0">控制点频率</param>
        /// <param name="Q"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        private double HighShelf(double F, double f0, double Q, double A)
        {
            double _out;
            // Uses the same formula as LowShelf with w0 = f0/F, which mirrors the curve: full band
            // gain far above f0 and 0 dB far below it.
            double w0 = f0 / F;
            double tempR = (1 - A * (w0 * w0)) * (1 - A * (w0 * w0)) + A * ((w0 / Q) * (w0 / Q));
            double tempr1 = (A - (w0 * w0)) * (1 - A * (w0 * w0)) / tempR + A * ((w0 / Q) * (w0 / Q)) / tempR;
            double tempi1 = (1 - A * (w0 * w0) - A + w0 * w0) * (float)Math.Pow(A, 0.5) * w0 / Q / tempR;
            _out = A * tempr1 * (A * tempr1) + A * tempi1 * (A * tempi1);
            _out = (float)Math.Pow(_out, 0.5);
            _out = 20 * (float)Math.Log10(_out);
            return _out;
        }

        /// <summary>
        /// 获取N值对应的频率值
        /// </summary>
        /// <param name="N"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public float N24_F(int N, int num)
        {
            // General form of N72_F, with num steps per octave from 15.625 Hz. Example: N = 30 and
            // num = 24 give one octave (31.25 Hz) times 2^(6/24), about 37.2 Hz. Results are
            // capped at 22000 Hz.
            int t1 = (int)(Math.Floor((double)N / num));
            if (t1 > 0)
            {
                t1 = (int)Math.Pow(2, t1);
            }
            else
            {
                t1 = 1;
            }
            double n2 = N % num;

            double F = 15.625 * t1 * Math.Pow(2, n2 / num);

            if (F >= 22000) return 22000f;
            else
                return (float)F;
        }

        /// <summary>
        /// 根据滑块的值转换为对应的频率值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private double GetFValue(int value)
        {
            // Maps sample index 1..1001 onto a log scale of three decades: F =
            // 20·10^(3·value/1000). Example: value 500 gives 20·10^1.5, about 632 Hz, and value
            // 1000 gives about 20000 Hz. Index 1 is pinned to 20 Hz and index 1001 to 21000 Hz.
            double F = 20;
            if (value == 1)
            {
                return 20;
            }
            else if (value == 1001)
            {
                return 21000;
            }
            else
            {
                double Inf = Math.Log(20);
                // Each index step adds 3·ln(10)/1000 to ln(20). The sum is then raised as a power
                // of 2.71828, which approximates exp.
                F = 3 * Math.Log(10) / 1000 * value + Inf;
                F = Math.Pow(2.71828, F);
            }
            return F;
        }
        /// <summary>
        /// 根据频率值计算滑块的值
        /// </summary>
        /// <param name="originalValue"></param>
        /// <returns></returns>
        private double GetRadioValue(double originalValue)
        {
            double F = 0;
            // Inverse of GetFValue: 1000/(3·ln10)·(ln F - ln 20). Example: 632 Hz gives about 500
            // and 1000 Hz about 566. Inputs at or below 20 Hz give 1, and inputs at or above 22000
            // Hz give 1001.
            if (originalValue <= 20)
            {
                return 1;
            }
            else if (originalValue >= 22000)
            {
                return 1001;
            }
            else
            {
                double Inf = Math.Log(20);
                F = 1000 / (3 * Math.Log(10)) * (Math.Log(originalValue) - Inf);
            } return F;
        }
        private void GetMainLine()
        {
            // Rebuilds the curve points from scratch on every render. Each point is the dB sum of
            // every band's response plus the high- and low-pass stages, placed by DataToPoint. It
            // needs InitializePainter's scales and the stage arrays from setHTY and setLTY, which
            // OnRender sets first.
            Mainlist.Clear();
            double value = 10;
            // Index i runs from 1 to 1001, the whole range GetFValue maps, 20 Hz to 21000 Hz.
            for (int i = 1; i <= 1001; i++)
            {
                var system = 0.0;
                double F = (float)GetFValue(i);
                for (int n = 0; n < EQParam.AmountOfDot; n++)
                {
                    //增益值 
                    value = EQParam.GFQT[n].Gain;
                    //根据公式转换为系数
                    value = (float)Math.Pow(10, value / 40);

                    //滤波器类型为参数滤波器
                    if (1 == EQParam.GFQT[n].PEQ_T)
                    {
                        // When a peaking band's frequency truncates to this sample index, the
                        // sample moves to the band's exact frequency, so the curve reaches the
                        // band's full gain under its handle. Example: a band at 1000 Hz maps to
                        // 566.3, so sample 566 is evaluated at 1000 Hz instead of about 998 Hz.
                        // The moved F is also used for the remaining bands and the filters at this
                        // sample.
                        if ((int)GetRadioValue(EQParam.GFQT[n].Freq) == (i))
                        {
                            F = EQParam.GFQT[n].Freq;
                        }
                        // Band responses are added in dB, which is the same as multiplying their
                        // linear gains in a cascade.
                        system += Peaking(F, EQParam.GFQT[n].Freq, EQParam.GFQT[n].QValue, value);
                    }
                    //滤波器类型为Low Shelf 滤波器
                    else if (2 == EQParam.GFQT[n].PEQ_T)
                        system += LowShelf(F, EQParam.GFQT[n].Freq, EQParam.GFQT[n].QValue, value);
                    //滤波器类型为High Shelf 滤波器
                    else if (3 == EQParam.GFQT[n].PEQ_T)
                    {
                        // PEQ_T values other than 1, 2 or 3 add nothing at this sample.
                        system += HighShelf(F, EQParam.GFQT[n].Freq, EQParam.GFQT[n].QValue, value);
                    }
                }
                //需要计算High Pass和Low Pass
                system += (float)Filter(F);
                //对第一路同一数据
                Mainlist.Add(DataToPoint(F, system));
            }
        }

        /// <summary>
        /// 获取滤波器点阻旗
        /// </summary>
        /// <param name="F"></param>
        /// <returns></returns>
        private double Filter(double F)
        {
            // Adds, in dB, the response of every active stage. High-pass stages use L_VAL as their
            // corner and low-pass stages use H_VAL. A Q of 0 marks a stage as off, so with both
            // arrays all zero the result is 0 dB.
            double result = 0;
            for (int i = 0; i < 4; i++)
            {
                //滤波器类型为bypass时直接返回0
                if (HType_Q[i] != 0)
                {
                    result += General_2nd_Order_HP(F, EQParam.L_VAL, HType_Q[i]);
                }
                if (LType_Q[i] != 0)
                {
                    result += General_2nd_Order_LP(F, EQParam.H_VAL, LType_Q[i]);
                }

            }
            return result;
        }

        /// <summary>
        /// 获取二阶高通滤波器的响应
        /// </summary>
        /// <param name="F">音频频率</param>
        /// <param name="f0">控制点频率</param>
        /// <param name="Q"></param>
        /// <returns></returns>
        private double General_2nd_Order_HP(double F, double f0, double Q)
        {
            double _out;
            // Second-order high-pass magnitude in dB with w0 = f0/F. At F = f0, irtemp = 1/Q² and
            // the magnitude equals Q, so Q = 0.707 gives about -3 dB and Q = 0.5 about -6 dB. Well
            // above f0 the result tends to 0 dB, and well below it the result falls by about 40 dB
            // per decade.
            double w0 = f0 / F;
            double irtemp = (Math.Pow(1.0 - Math.Pow(w0, 2), 2) + Math.Pow(w0 / Q, 2));
            _out = Math.Pow(Math.Pow((1.0 - Math.Pow(w0, 2)) / irtemp, 2) + Math.Pow(w0 / Q / irtemp, 2), 0.5);
            return 20 * Math.Log10(_out);
        }

        /// <summary>
        /// 获取二阶低通滤波器（平台）的响应
        /// </summary>
        /// <param name="F">输入音频频率</param>
        /// <param name="f0">控制点频</param>
        /// <param name="Q"></param>
        /// <returns></returns>
        private double General_2nd_Order_LP(double F, double f0, double Q)
        {
            double _out;
            // Mirror of General_2nd_Order_HP with w0 = F/f0. The result is 0 dB well below f0 and
            // 20·log10(Q) at f0, and it falls by about 40 dB per decade above f0.
            double w0 = F / f0;
            double irtemp = (Math.Pow(1.0 - Math.Pow(w0, 2), 2) + Math.Pow(w0 / Q, 2));
            _out = Math.Pow(Math.Pow((1.0 - Math.Pow(w0, 2)) / irtemp, 2) + Math.Pow(w0 / Q / irtemp, 2), 0.5);
            _out = 20 * Math.Log10(_out);
            return _out;
        }
        private Point DataToPoint(double f, double db)
        {
            // x grows with ln(f/20) at signleWith pixels per unit. 20 Hz sits at viewX, and 20000
            // Hz, three decades up, sits at viewX + viewtotalW - 5.
            double x = (Math.Log(f) - Math.Log(20)) * signleWith + viewX;
            // y counts down from maxdb: 12 dB maps to viewY, 0 dB to viewY + 12·signleHeight and
            // -24 dB to the plot bottom.
            double y = (maxdb - db) * signleHeight + viewY;
            return new Point(x, y);
        }

        /// <summary>
        /// 根据Hight Pass Filter的大小绘制波形
        /// </summary>
        /// <param name="hty"></param>
        private void setHTY(int hty)
        {
            // Sets the high-pass stage Q values from the type index. It then turns all stages off
            // when L_VAL sits at 20 Hz, its lowest value, so that corner shows no roll-off.
            Filter_Type_Sel(hty, 0);
            if (EQParam.L_VAL == 20)
            {
                HType_Q[0] = 0;
                HType_Q[1] = 0;
                HType_Q[2] = 0;
                HType_Q[3] = 0;
            }
        }

        /// <summary>
        /// 根据Low Pass Filter的大小绘制波形
        /// </summary>
        /// <param name="lty"></param>
        private void setLTY(int lty)
        {
            // Does the same for the low-pass stages, which are all turned off when H_VAL is at or
            // above 22000 Hz.
            Filter_Type_Sel(lty, 1);
            if (EQParam.H_VAL >= 22000)
            {
                LType_Q[0] = 0;
                LType_Q[1] = 0;
                LType_Q[2] = 0;
                LType_Q[3] = 0;
            }
        }

        /// <summary>
        /// 设置显示的隔离滤波器
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="LH"></param>
        private void Filter_Type_Sel(int Index, int LH)
        {
            // Index chooses how many stages are active and their Q: 0 none; 1 one at 0.5; 2 one at
            // 0.3; 3 two at 0.5; 4 four at 0.5; 5 and 6 one and two at 0.522; 7, 8 and 9 one, two
            // and four at 0.577; 10, 11 and 12 one, two and four at 0.707. LH 0 writes HType_Q and
            // LH 1 writes LType_Q. Other values leave the arrays as they were.
            if (Index == 0)
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.0;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.0;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (2 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.3;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.3;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (1 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (3 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0.5;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0.5;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (4 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.5;
                    HType_Q[1] = 0.5;
                    HType_Q[2] = 0.5;
                    HType_Q[3] = 0.5;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.5;
                    LType_Q[1] = 0.5;
                    LType_Q[2] = 0.5;
                    LType_Q[3] = 0.5;
                }
            }
            if (5 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.522;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.522;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (6 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.522;
                    HType_Q[1] = 0.522;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.522;
                    LType_Q[1] = 0.522;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (7 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (8 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0.577;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0.577;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (9 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.577;
                    HType_Q[1] = 0.577;
                    HType_Q[2] = 0.577;
                    HType_Q[3] = 0.577;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.577;
                    LType_Q[1] = 0.577;
                    LType_Q[2] = 0.577;
                    LType_Q[3] = 0.577;
                }
            }
            if (10 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0.0;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0.0;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (11 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0.707;
                    HType_Q[2] = 0.0;
                    HType_Q[3] = 0.0;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0.707;
                    LType_Q[2] = 0.0;
                    LType_Q[3] = 0.0;
                }
            }
            if (12 == (Index))
            {
                if (LH == 0)
                {
                    HType_Q[0] = 0.707;
                    HType_Q[1] = 0.707;
                    HType_Q[2] = 0.707;
                    HType_Q[3] = 0.707;
                }
                else if (1 == LH)
                {
                    LType_Q[0] = 0.707;
                    LType_Q[1] = 0.707;
                    LType_Q[2] = 0.707;
                    LType_Q[3] = 0.707;
                }
            }
        }


        /// <summary>
        /// 根据频率值计算对应的坐标边位置
        /// </summary>
        /// <param name="F"></param>
        /// <returns></returns>
        private double OnGetFx(float F)
        {
            // Same mapping as DataToPoint's x. DrawIcon_HL uses it to place the H and L handles.
            return (Math.Log(F) - Math.Log(20)) * signleWith + viewX;
        }

        /// <summary>
        /// 根据坐标边的宽度计算对应的频率值
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        private double OnGetF_Data(double x)
        {
            double F;
            // Inverse of OnGetFx, from pixel x back to frequency, with 2.71828 standing in for e.
            // Example with signleWith 107.1: x = viewX + 419 gives about 1000 Hz.
            F = (x - viewX) / signleWith + Math.Log(20);
            F = (float)Math.Pow(2.71828, F);
            return F;
        }

        /// <summary>
        /// 当鼠标摁下时处理的事件
        /// </summary>
        /// <param name="sender">鼠标（控件）</param>
        /// <param name="e">摁下后鼠标对象的封装对象</param>
        private void Chartview_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Either button starts an interaction: in Chartview_MouseMove the left button drags
            // position and the right button changes Q. Focus is cleared first and set again at the
            // end, so this chart ends up with keyboard focus for arrow-key edits.
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                Keyboard.ClearFocus();
                /****
                 * 鼠标摁下处理的内容
                 * ===============================================
                 */
                press = true;
                pressPoint = e.GetPosition(this);
                // GetEQ tests against the rectangles from the last render, so hits match what is
                // on screen. Setting PEQ_N also redraws through its property callback.
                PEQ_N = GetEQ(pressPoint);
                // With no hit, the selection is cleared and dragging stays disabled.
                if (PEQ_N == -1)
                {
                    InvalidateVisual();
                    move = false;
                    this.Focus();
                    return;//判断如果没有波形点选择，则直接退出
                }
                move = true;
                // Only real bands have a Q. For the handles (100 or 200), pressQ keeps its
                // previous value.
                if (PEQ_N >= 0 && PEQ_N < EQParam.AmountOfDot)
                {
                    pressQ = (float)EQParam.GFQT[PEQ_N].QValue;
                }
                InvalidateVisual();
                this.Focus();
            }
        }

        private void setHLP_VAL(int num, int value)
        {
            // num 0 writes L_VAL and num 1 writes H_VAL, each clamped to 20..22000. Any other num
            // changes nothing.
            if (num == 0)
            {
                if (value > ViaMax_L)
                {
                    EQParam.L_VAL = ViaMax_L;
                    return;
                }
                else if (value < ViaMin_L)
                {
                    EQParam.L_VAL = ViaMin_L;
                    return;
                }
                EQParam.L_VAL = value;
            }
            else if (num == 1)
            {
                if (value > ViaMax_H)
                {
                    EQParam.H_VAL = ViaMax_H;
                    return;
                }
                else if (value < ViaMin_H)
                {
                    EQParam.H_VAL = ViaMin_H;
                    return;
                }
                EQParam.H_VAL = value;
            }
        }

        /// <summary>
        /// 当鼠标动起来后处理的事件
        /// </summary>
        /// <param name="sender">鼠标对象</param>
        /// <param name="e">鼠标的外部封装类</param>
        private void Chartview_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging acts only after a press that hit a band or handle. Chartview_MouseUp clears
            // press, and a press that hits nothing clears move.
            if (!press || !move) return;
            if (PEQ_N == -1) return;  //如果之前没有点击到波形点，则直接退出程序

            Point relPoint = e.GetPosition(this);

            //获取增益值时鼠标左键的状态
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The cursor is a hand for left drags and a cross for right drags.
                // Chartview_MouseUp restores the arrow.
                Cursor = Cursors.Hand;

                //获取滤波器类型时
                if (PEQ_N >= 100)
                {
                    // tempval and ISH pick the corner being dragged. The H handle (100) uses L_VAL
                    // through num 0, and the L handle (200) uses H_VAL through num 1.
                    int tempval = 0;
                    if (PEQ_N == 100)
                        tempval = EQParam.L_VAL;
                    else
                        tempval = EQParam.H_VAL;
                    int ISH;
                    if (PEQ_N == 100)
                        ISH = 0;
                    else
                        ISH = 1;
                    // Left of the plot snaps to 20 Hz and right of it to 22000 Hz. When the corner
                    // is already there, nothing is written.
                    if (relPoint.X <= viewX)
                    {
                        if (tempval == 20) return;
                        setHLP_VAL(ISH, 20);
                        return;
                    }
                    else if (relPoint.X >= viewtotalW + viewX)
                    {
                        if (tempval == 22000) return;
                        setHLP_VAL(ISH, 22000);
                        return;
                    }
                    double Inf = Math.Log(20);
                    // Uses the same pixel-to-frequency mapping as OnGetF_Data. The result is
                    // truncated to whole hertz and then clamped by setHLP_VAL.
                    double F = (relPoint.X - viewX) / signleWith + Inf;
                    F = Math.Pow(2.71828, F);
                    setHLP_VAL(ISH, (int)F);
                }
                else
                {
                    // Gain comes from the vertical position, the inverse of DataToPoint's y: a
                    // pointer at viewY + 12·signleHeight gives 0 dB. A single move sets both the
                    // band's frequency and its gain.
                    double _Gain = (maxdb) - ((relPoint.Y - viewY) / signleHeight);
                    if (relPoint.X <= viewX)
                    {
                        set_PEQ_F(PEQ_N, 20);
                    }
                    else if (relPoint.X >= viewtotalW + viewX)
                    {
                        set_PEQ_F(PEQ_N, 22000);
                    }
                    else
                    {
                        double Inf = Math.Log(20);
                        double F = (relPoint.X - viewX) / signleWith + Inf;
                        F = Math.Pow(2.71828, F);
                        set_PEQ_F(PEQ_N, (int)F);
                    }
                    // Gain is clamped to -24..12 dB and rounded to 0.1 dB, the same range the
                    // arrow keys use.
                    if (_Gain > (maxdb)) EQParam.GFQT[PEQ_N].Gain = 12;
                    else if (_Gain < mindb)
                        EQParam.GFQT[PEQ_N].Gain = -24.0f;
                    else
                        EQParam.GFQT[PEQ_N].Gain = (float)Math.Round(_Gain, 1);
                }
                return;
            }

            //调整PEQ的q值响应
            if ((e.RightButton == MouseButtonState.Pressed) && ((PEQ_N >= 0) && (PEQ_N < EQParam.AmountOfDot)))
            {
                Cursor = Cursors.Cross;
                // The horizontal distance from the press point sets Q, adding 1 for every 10
                // pixels. Example: pressQ 1.0 and 15 pixels to the right give 2.5, while 10 pixels
                // to the left give 0, which is held at 0.4. Moves of one pixel or less leave Q
                // unchanged.
                double deltaX = (relPoint.X - pressPoint.X);
                if (Math.Abs(deltaX) > 1)
                {
                    float newQ = (float)Math.Round((pressQ + deltaX / 10),1);
                    // Q is kept within 0.4..128.
                    if (newQ <= 0.4)
                        EQParam.GFQT[PEQ_N].QValue = 0.4f;
                    else if (newQ > 128)
                        EQParam.GFQT[PEQ_N].QValue = 128;
                    else
                        EQParam.GFQT[PEQ_N].QValue = newQ;
                }

            }
        }

        private void set_PEQ_F(int num, int value)
        {
            // Indices outside 0..AmountOfDot are ignored. The value is clamped to 20..22000 Hz
            // through the _H limits.
            if (num > EQParam.AmountOfDot || num < 0)
            {
                return;
            }
            if (value > ViaMax_H)
            {
                EQParam.GFQT[num].Freq = ViaMax_H;
                return;
            }
            else if (value < ViaMin_H)
            {
                EQParam.GFQT[num].Freq = ViaMin_H;
                return;
            }
            EQParam.GFQT[num].Freq = value;
        }

        /// <summary>
        /// 鼠标正常弹起处理的事件方法
        /// </summary>
        /// <param name="sender">鼠标对象</param>
        /// <param name="e">鼠标按键事件参数</param>
        private void Chartview_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // e.LeftButton gives the button state after the release, so this runs whenever the
            // left button is up, including when only the right button was released. It ends both
            // left and right drags.
            if (e.LeftButton == MouseButtonState.Released)
            {
                Cursor = Cursors.Arrow;
                press = false;

                releasePoint = e.GetPosition(this);  //获取鼠标左键弹起时的坐标位置
            }
        }

        /// <summary>
        /// 自定义界面显示的方法
        /// </summary>
        /// <param name="dc1"></param>
        protected override void OnRender(DrawingContext dc1)
        {
            base.OnRender(dc1);

            // The order matters. fontPosition is reset before InitializePainter sets its Y, and
            // the filter stages must be set before GetMainLine calls Filter. InitializePainter
            // must run before the grid and curve use its scales, and DrawRect sets MaxY for
            // ShowChart's clipping. The grid is drawn straight into dc1, while the curve and
            // handles go through the bitmap in imageControl.
            fontPosition = new Point();

            //绘制隔离滤波器的波形，隔离点的类型，最大值，最小值
            setHTY(EQParam.LType);
            setLTY(EQParam.HType);
            //绘制准备情况，如显示的坐标值，频率值，如12dB等等及初始化窗体的大小
            InitializePainter();
            //绘制矩形框区域
            DrawRect(dc1);

            DrawMainImage();
        }

        /// <summary>
        /// 绘制波形图，即Icon内容
        /// </summary>
        private void DrawMainImage()
        {
            // Before layout, or while the control has no size, there is nothing to draw into.
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;

            }
            // A new bitmap is made on every render, sized to the whole control at 96 DPI.
            renderTargetBitmap = new RenderTargetBitmap((int)ActualWidth, (int)ActualHeight, 96, 96, PixelFormats.Pbgra32);
            var dv = new DrawingVisual();
            using (var dc = dv.RenderOpen())
            {
                //第1步
                GetMainLine();
                // The curve is drawn first and the handles after it, so the handles cover the
                // line.
                ShowChart(dc);
                for (int i = 0; i < EQParam.AmountOfDot; i++)
                {

                    // The selected band is skipped here and drawn last, so it sits on top of
                    // overlapping handles and of the text.
                    if (PEQ_N != i) DrawIcon(dc, i);
                }
                // The selected filter handle (100 or 200) is drawn second, on top of the other,
                // and gets the outline ring.
                if (PEQ_N == 100)
                {
                    DrawIcon_HL(dc, 1, false);
                    DrawIcon_HL(dc, 0, true);
                }
                else if (PEQ_N == 200)
                {
                    DrawIcon_HL(dc, 0, false);
                    DrawIcon_HL(dc, 1, true);
                }
                else
                {
                    DrawIcon_HL(dc, 0, false);
                    DrawIcon_HL(dc, 1, false);
                }
                ShowParam(dc);
                ShowByPass(dc);
                // Draws the selected band with its ring. The values 100 and 200 are handled above,
                // and -1 draws nothing.
                if (PEQ_N < 100 && PEQ_N != -1)
                {
                    DrawIcon(dc, PEQ_N, true);
                }
            }
            renderTargetBitmap.Render(dv);
            // imageControl shows the result. The control's own drawing context holds only the
            // background and grid.
            imageControl.Source = renderTargetBitmap;
        }

        /// <summary>
        /// 显示EQ bypass 的信息框
        /// </summary>
        /// <param name="drawingContext"></param>
        private void ShowByPass(DrawingContext drawingContext)
        {
            // The text appears when the model's ByBass flag is set, and the curve is still drawn
            // underneath it.
            if (EQParam.ByBass)
            {
                // The text is offset from the centre by fixed amounts, and its size is textSize +
                // 50 = 61.
                Point fontPosition = new Point(ActualWidth / 2 - 150, ActualHeight / 2 - 50);
                FormattedText Font1 = new FormattedText("EQ Bypass", System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize + 50, Brushes.White, textSize + 50);
                drawingContext.DrawText(Font1, fontPosition);
            }

        }

        /// <summary>
        /// 点击选中的时候显示增益等参数
        /// </summary>
        /// <param name="drawingContext"></param>
        private void ShowParam(DrawingContext drawingContext)
        {
            // Nothing is shown while no item is selected.
            if (PEQ_N < 0)
            {
                return;
            }

            if (PEQ_N < 100)
            {
                // The text starts at the x of 25 Hz, just right of the left edge, on the -21 dB
                // line set by InitializePainter. Example text: F:1000  G:6  Q:0.7.
                Point fontPosition = new Point((Math.Log(25) - Math.Log(20)) * signleWith + viewX, this.fontPosition.Y);
                FormattedText Font1 = new FormattedText("F:" + EQParam.GFQT[PEQ_N].Freq.ToString() + "  G:" + Math.Round(EQParam.GFQT[PEQ_N].Gain, 1) + "  Q:" + Math.Round(EQParam.GFQT[PEQ_N].QValue, 1), System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize + 10, Brushes.White, textSize + 10);
                drawingContext.DrawText(Font1, fontPosition);
            }
            else
            {
                // Filter handles show only their corner frequency.
                if (PEQ_N == 100)
                {
                    Point fontPosition = new Point((Math.Log(25) - Math.Log(20)) * signleWith + viewX, this.fontPosition.Y);
                    FormattedText Font1 = new FormattedText("F:" + EQParam.L_VAL.ToString(), System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize + 10, Brushes.White, textSize + 10);
                    drawingContext.DrawText(Font1, fontPosition);
                }
                else if (PEQ_N == 200)
                {
                    Point fontPosition = new Point((Math.Log(25) - Math.Log(20)) * signleWith + viewX, this.fontPosition.Y);
                    FormattedText Font1 = new FormattedText("F:" + EQParam.H_VAL.ToString(), System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize + 10, Brushes.White, textSize + 10);
                    drawingContext.DrawText(Font1, fontPosition);
                }
            }

        }



        /// <summary>
        /// 绘制高通和低通滤波器的控制点
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="num"></param>
        /// <param name="select"></param>
        /// <param name="width"></param>
        private void DrawIcon_HL(DrawingContext drawingContext, int num, bool select = false, int width = 2)
        {
            // Drawing is also skipped when the model's IsDrawHL is false. HL_Rect then keeps
            // whatever an earlier draw wrote.
            if (num > EQParam.AmountOfDot || num < 0 || !EQParam.IsDrawHL)
            {
                return;
            }

            // num 0 is the H handle at L_VAL and num 1 is the L handle at H_VAL, matching HL_Rect
            // and GetEQ's 100 and 200.
            float F = num == 0 ? EQParam.L_VAL : EQParam.H_VAL;

            // Handles sit on the 0 dB line, and only their x follows the corner frequency.
            double x = OnGetFx(F);
            //计算y坐标值
            double y = (viewY) + maxdb * signleHeight;
            string H = num == 0 ? "H" : "L";
            // The 22-pixel hit box matches the outer ring's radius of 11.
            HL_Rect[num] = new Rect(x - 11, y - 11, 22, 22);
            if (select)
                drawingContext.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(Color.FromArgb(255, 206, 212, 224)), width), new Point(x, y), 11, 11);
            drawingContext.DrawEllipse(new SolidColorBrush(Color.FromArgb(255, 206, 212, 224)), null, new Point(x, y), 9, 9);

            FormattedText Font1 = new FormattedText(H, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize, Brushes.Black, textSize);
            Font1.TextAlignment = TextAlignment.Center;
            drawingContext.DrawText(Font1, new Point(x, y - 9));
        }
        private int GetEQ(Point point)
        {
            // Collects every band whose box contains the point, in index order, then returns the
            // last one, which has the highest index. A hit on a filter handle replaces all band
            // hits. The L handle (200) wins over the H handle (100) when both contain the point.
            // With no hit the result is -1.
            if (selectGroup.Any()) selectGroup.Clear();
            for (int i = 0; i < EQParam.AmountOfDot; i++)
            {
                if (IconRect[i].Contains(point))
                {

                    selectGroup.Add(i);

                }
            }
            if (HL_Rect[0].Contains(point))
            {
                selectGroup.Clear();
                selectGroup.Add(100);
            }
            if (HL_Rect[1].Contains(point))
            {
                selectGroup.Clear();
                selectGroup.Add(200);
            }
            if (selectGroup.Count <= 0)
            {
                return -1;
            }
            int target = selectGroup.Last();
            selectGroup.RemoveAt(selectGroup.Count - 1);
            return target;
        }
        /// <summary>
        /// 绘制Icons
        /// </summary>
        /// <param name="drawingContext"></param>
        /// <param name="num"></param>
        /// <param name="select"></param>
        /// <param name="width"></param>
        private void DrawIcon(DrawingContext drawingContext, int num, bool select = false, int width = 2)
        {
            // The band handle is placed at (Freq, Gain), mapped the same way as DataToPoint. Its
            // label is the band number counted from 1.
            int value = EQParam.GFQT[num].Freq;
            //计算第num个点的频率值
            double x;//计算x坐标值
            double y = (viewY) + ((maxdb) - EQParam.GFQT[num].Gain) * signleHeight;//计算y坐标值
            x = (Math.Log(value) - Math.Log(20)) * signleWith + viewX;
            // Saved for GetEQ, so a handle can only be clicked where it was last drawn.
            IconRect[num] = new Rect(x - 11, y - 11, 22, 22);
            // A selected handle gets a ring of radius 11, width pixels wide, around the filled
            // circle of radius 9.
            if (select)
                drawingContext.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(Color.FromArgb(255, 206, 212, 224)), width), new Point(x, y), 11, 11);
            drawingContext.DrawEllipse(new SolidColorBrush(Color.FromArgb(255, 206, 212, 224)), null, new Point(x, y), 9, 9);

            FormattedText Fontxx1 = new FormattedText((num + 1).ToString(), System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize, Brushes.Black, textSize);
            Fontxx1.TextAlignment = TextAlignment.Center;
            // With Center alignment the text is centred on x, and y - 9 starts it at the top of
            // the circle.
            drawingContext.DrawText(Fontxx1, new Point(x, y - 9));

        }

        /// <summary>
        /// 绘制波形
        /// </summary>
        /// <param name="drawingContext"></param>
        private void ShowChart(DrawingContext drawingContext)
        {
            // Turns Mainlist into polylines clipped to the plot's vertical range, viewY to MaxY. A
            // stretch that leaves the range ends at the edge it crossed and is written out as its
            // own figure. A stretch that comes back starts on that edge at the x of the last
            // outside point, so parts beyond the box are left out.
            Pen DPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 206, 212, 224)), 2);
            // A frozen pen cannot change, so WPF does not have to watch it for changes.
            DPen.Freeze();
            var streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                //x0表示当前点的x坐标值
                float x0 = -10000;
                // x0 = -10000 means no exit point is remembered. UPDOWN records whether the last
                // outside point was below the plot (true) or above it (false).
                bool UPDOWN = true;
                if (MainPoint.Count > 0) MainPoint.Clear();
                // Until X0 passes viewX, the loop is still searching for the curve's starting
                // point inside the plot.
                X0 = -1;
                Y0 = -1;
                foreach (Point point in Mainlist)
                {
                    // Drawing phase: inside points extend the current figure, and outside points
                    // close it at the edge they crossed.
                    if (X0 > viewX)  //表面当前点（x0，y0)在波形图范围内
                    {
                        if (point.Y < MaxY && point.Y > viewY)
                        {
                            // On the first inside point after leaving, the new figure starts on
                            // the edge at x0 and this point is dropped. The next inside point
                            // continues from there.
                            if (MainPoint.Count == 0 && x0 != -10000)
                            {
                                if (UPDOWN)
                                    MainPoint.Add(new Point(x0, MaxY));
                                else
                                    MainPoint.Add(new Point(x0, viewY));
                                x0 = -10000;
                                continue;
                            }
                            MainPoint.Add(new Point(point.X, point.Y));
                            // A point at or beyond the right edge of the plot ends the scan.
                            if (point.X >= MaxX)
                                break;
                        }
                        else if (point.Y >= MaxY)//在波形下方
                        {
                            // When the curve leaves below, the figure is closed at (x, MaxY) and
                            // written out, and x0 remembers where to re-enter.
                            UPDOWN = true;
                            x0 = (float)point.X;
                            if (MainPoint.Count != 0)
                            {
                                MainPoint.Add(new Point(point.X, MaxY));
                                ctx.BeginFigure(MainPoint[0], false, false);
                                ctx.PolyLineTo(MainPoint, true, false);
                                MainPoint.Clear();
                            }
                        }
                        else if (point.Y <= viewY)//在波形上方
                        {
                            UPDOWN = false;
                            x0 = (float)point.X;
                            if (MainPoint.Count != 0)
                            {
                                MainPoint.Add(new Point(point.X, viewY));
                                ctx.BeginFigure(MainPoint[0], false, false);
                                ctx.PolyLineTo(MainPoint, true, false);
                                MainPoint.Clear();
                            }
                        }
                    }
                    else
                    {
                        // Search phase: outside points only record where the curve is and on which
                        // side.
                        if (point.Y > MaxY)
                        {
                            UPDOWN = true;
                            x0 = (float)point.X;
                        }
                        else if (point.Y < viewY)
                        {
                            UPDOWN = false;
                            x0 = (float)point.X;
                        }
                        else if (x0 != -10000)
                        {
                            // On the first inside point after outside points, the figure starts at
                            // the remembered edge followed by this point, and X0 and Y0 record the
                            // start.
                            if (MainPoint.Count > 0) MainPoint.Clear();
                            if (UPDOWN)
                            {
                                MainPoint.Add(new Point((float)x0, MaxY));
                                MainPoint.Add(new Point(point.X, point.Y));
                            }
                            else
                            {
                                MainPoint.Add(new Point((float)x0, viewY));
                                MainPoint.Add(new Point(point.X, point.Y));
                            }
                            X0 = (int)point.X;
                            Y0 = (int)point.Y;
                            x0 = -10000;
                        }
                        else
                        {
                            // An inside point with no earlier outside point restarts the figure
                            // here. X0 is truncated to int, and viewX is 35, so this restart
                            // repeats until a point reaches x = 36.
                            if (MainPoint.Count > 0) MainPoint.Clear();
                            MainPoint.Add(new Point(point.X, point.Y));
                            X0 = (int)point.X;
                            Y0 = (int)point.Y;
                        }
                    }
                }
                // Writes out the last open figure, which is where the curve ends when it stays
                // inside up to the right edge.
                if (MainPoint.Count > 0)
                {
                    ctx.BeginFigure(MainPoint[0], false, false);
                    ctx.PolyLineTo(MainPoint, true, false);
                }
            }
            // With no brush, the open figures are drawn as lines only.
            drawingContext.DrawGeometry(null, DPen, streamGeometry);
        }

        /// <summary>
        /// 绘制背景状态
        /// </summary>
        /// <param name="dc">绘制内容</param>
        private void DrawRect(DrawingContext dc)
        {
            // Draws the black plot background, the dB grid and labels, and the frequency grid and
            // labels. It also sets MaxY, which ShowChart needs for clipping, so it must run before
            // DrawMainImage.
            int db = maxdb;
            double a = 0;
            Rect backRect = new Rect(viewX, viewY, viewtotalW, viewtotalH);
            dc.DrawRectangle(new SolidColorBrush(Color.FromArgb(255, 1, 1, 1)), null, backRect);
            Pen Pen1 = new Pen(new SolidColorBrush(Color.FromArgb(255, 44, 51, 61)), 2);
            // Steps from 12 down to -24 dB by 3, giving 13 levels and 12 gaps. Labels go on
            // multiples of 6 (12, 6, 0, ..., -24). Lines go on the 11 inner levels, with none at
            // 12 or -24.
            while (db >= mindb)
            {
                FormattedText Fontxx = new FormattedText(db.ToString() + "dB", System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize, new SolidColorBrush(Color.FromArgb(255, 163, 167, 182)), textSize);
                Fontxx.TextAlignment = TextAlignment.Right;
                if (db % 6 == 0)
                {
                    dc.DrawText(Fontxx, new Point(viewX - 5, viewY + a - 8));
                }
                if (db != maxdb && db != mindb)
                    dc.DrawLine(Pen1, new Point(viewX, viewY + a), new Point(viewX + viewtotalW, viewY + a));
                db -= 3;
                // a stops growing after -24, so it ends at 36·signleHeight, which equals
                // viewtotalH.
                if (db >= mindb)
                {
                    a += signleHeight * 3;
                }

            }
            // MaxY is the plot bottom, viewY + viewtotalH.
            MaxY = viewY + a;
            var f = 0.0;
            var n = 0;
            var t = 0;
            var exponent = 0;
            var z = 0;
            // n runs from 2 to 31. n ≤ 10 gives 20..100 Hz in tens, n 11..19 gives 200..1000 Hz in
            // hundreds, and n 21..29 gives 2000..10000 Hz in thousands. n = 20 gives 1100 Hz, n =
            // 30 gives 11000 Hz and n = 31 gives 20000 Hz.
            for (n = 2; n < 32; n++)
            {
                if (n <= 10)
                {
                    f = 10 * n;
                }
                else if (n <= 20)
                {
                    f = 100 * (n - 9);
                }
                else if (n <= 30)
                {
                    f = 1000 * (n - 19);
                }
                else
                {
                    f = 10000 * (n - 29);
                }
                // f becomes the pixel offset from viewX, truncated. Example with signleWith 107.1:
                // 1000 Hz gives (ln 1000 - ln 20)·107.1, about 419.
                f = (int)((Math.Log(f) - Math.Log(20)) * signleWith);
                t = n;
                exponent = 1;
                // This rebuilds the same frequency as a digit t times 10^exponent. For example, n =
                // 11 gives t = 2 and exponent = 2, which is 200 Hz. n = 31 gives t = 2 and exponent = 4,
                // which is 20000 Hz.
                if (t > 10)
                    t += 1;
                while (t > 10)
                {
                    t = t - 10;
                    exponent++;
                }
                string argvalue = "";
                // Only 20, 50, 100, 200 and 500 Hz and 1K, 2K, 5K, 10K and 20K get labels, since t
                // is 2, 5 or 10 at those n.
                if (t == 2 || t == 5 || t == 10)
                {
                    z++;
                    int labelOffset = 8;
                    int labelFreq = t * (int)Math.Pow(10, exponent);
                    // kHz labels drop three zeros. 1K and 10K are shifted left by 5 pixels and the
                    // other labels by 8.
                    if (labelFreq >= 1000)
                    {
                        if (labelFreq == 1000 || labelFreq == 10000) labelOffset = 5;
                        argvalue = (labelFreq / 1000).ToString() + "K";
                    }
                    else
                    {
                        argvalue = (labelFreq).ToString() + "Hz";
                    }
                    FormattedText Font1 = new FormattedText(argvalue, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface("微软雅黑"), textSize, new SolidColorBrush(Color.FromArgb(255, 163, 167, 182)), textSize);
                    dc.DrawText(Font1, new Point(viewX + f - labelOffset, viewY + a + 2));
                }
                // No vertical line is drawn at 20 Hz (n = 2) or 20 kHz. It is also skipped where t
                // = 1 and exponent ≥ 3, which are n = 20 and n = 30.
                if (t * Math.Pow(10, (exponent - 3)) != 20 && n != 2)
                {
                    if (!(1 == t && exponent >= 3))
                    {
                        dc.DrawLine(Pen1, new Point(viewX + f, viewY), new Point(viewX + f, (viewY + a)));
                    }
                }
            }
        }
        /// <summary>
        /// 绘制准备工作
        /// </summary>
        private void InitializePainter()
        {

            // Computes the plot box and scales from the control's size on each render. Example for
            // 800 by 400: viewX 35, viewY 15, viewtotalW 745 and viewtotalH 365. signleHeight is
            // then 365/36, about 10.14 px per dB, and signleWith is 740/6.908, about 107.1 px per
            // unit of ln f.
            viewX = startX + PIDDINGXL;
            viewY = startY + PIDDINGYU;
            viewtotalW = ActualWidth - PIDDINGXL - PIDDINGXR - DEFINEX * 2;
            viewtotalH = ActualHeight - PIDDINGYU - PIDDINGYD - DEFINEY * 2;
            MaxX = viewX + viewtotalW;
            signleHeight = viewtotalH / (Math.Abs(maxdb) + Math.Abs(mindb));
            // Three decades, 20 Hz to 20 kHz, span the width less 5 pixels, since ln(1000) = 3·ln
            // 10.
            signleWith = (viewtotalW - 5) / (3 * Math.Log(10));//对数坐标值
            Starting = maxdb * signleHeight + viewY;
            // This is the -21 dB line, 33 dB below maxdb, where ShowParam writes its text.
            fontPosition.Y = viewY + 33 * signleHeight;
        }
    }
}
