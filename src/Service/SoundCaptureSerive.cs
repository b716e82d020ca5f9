using BlankApp.Events;

namespace BlankApp.Service;

/// <summary>
/// Live spectrum of what the PC plays, for the EQ charts: loopback capture of the default playback
/// device, mixed to mono, 2048-point Hann-windowed FFT, published as 1050 dB values (value i is
/// i * 21 Hz, 0 dB = a full-scale sine, floor -120 dB) through <see cref="UpdateSoundViewEvent"/>
/// on the capture thread. One instance is shared by all pages; <see cref="ModuleName"/> picks the chart.
/// </summary>
public class SoundCaptureSerive : ISoundCaptureSerive
{
    private const int FftExponent = 11;
    private const int FftLength = 1 << FftExponent;
    private const int BinCount = FftLength / 2;
    // Chartview takes 22050 / Length (integer division) Hz per value: 1050 values make that exactly 21 Hz.
    private const int ChartBins = 1050;
    private const double FloorDb = -120;

    private readonly IEventAggregator aggregator;
    private readonly float[] block = new float[FftLength];
    private readonly float[] window = new float[FftLength];
    private int blockCount;
    private WasapiLoopbackCapture capture;
    private WaveFormat format;

    public SoundCaptureSerive(IEventAggregator aggregator)
    {
        this.aggregator = aggregator;
        for (int i = 0; i < FftLength; i++)
        {
            window[i] = (float)(0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (FftLength - 1)));
        }
    }

    public string ModuleName { get; set; }

    public bool IsStart { get; set; }

    public bool IsPause { get; set; }

    /// <summary>Captures the default playback device; throws when there is none. Already started: keeps running.</summary>
    public void Start()
    {
        if (capture == null)
        {
            var newCapture = new WasapiLoopbackCapture();
            try
            {
                format = newCapture.WaveFormat is WaveFormatExtensible extensible ? extensible.ToStandardWaveFormat() : newCapture.WaveFormat;
                blockCount = 0;
                newCapture.DataAvailable += OnDataAvailable;
                newCapture.StartRecording();
            }
            catch
            {
                newCapture.Dispose();
                throw;
            }
            capture = newCapture;
        }
        IsStart = true;
    }

    /// <summary>Stops and releases the capture and clears both flags.</summary>
    public void Stop()
    {
        var oldCapture = capture;
        capture = null;
        if (oldCapture != null)
        {
            oldCapture.DataAvailable -= OnDataAvailable;
            oldCapture.Dispose();
        }
        IsStart = false;
        IsPause = false;
    }

    /// <summary>Freezes the charts: capture goes on, nothing is published.</summary>
    public void Pause() => IsPause = true;

    /// <summary>Publishes again after <see cref="Pause"/>.</summary>
    public void ReStart() => IsPause = false;

    private void OnDataAvailable(object sender, WaveInEventArgs e)
    {
        int channels = format.Channels;
        int sampleBytes = format.BitsPerSample / 8;
        int frameBytes = sampleBytes * channels;
        bool isFloat = format.Encoding == WaveFormatEncoding.IeeeFloat;
        for (int offset = 0; offset + frameBytes <= e.BytesRecorded; offset += frameBytes)
        {
            float sum = 0;
            for (int c = 0; c < channels; c++)
            {
                sum += ReadSample(e.Buffer, offset + c * sampleBytes, sampleBytes, isFloat);
            }
            block[blockCount++] = sum / channels;
            if (blockCount == FftLength)
            {
                blockCount = 0;
                if (!IsPause)
                {
                    Publish();
                }
            }
        }
    }

    private static float ReadSample(byte[] buffer, int index, int sampleBytes, bool isFloat)
    {
        if (isFloat)
        {
            return BitConverter.ToSingle(buffer, index);
        }
        return sampleBytes switch
        {
            2 => BitConverter.ToInt16(buffer, index) / 32768f,
            3 => ((buffer[index] << 8) | (buffer[index + 1] << 16) | (buffer[index + 2] << 24)) / 2147483648f,
            _ => BitConverter.ToInt32(buffer, index) / 2147483648f,
        };
    }

    private void Publish()
    {
        var fft = new Complex[FftLength];
        for (int i = 0; i < FftLength; i++)
        {
            fft[i].X = block[i] * window[i];
        }
        FastFourierTransform.FFT(true, FftExponent, fft);

        // Value i is taken from the FFT bin nearest to i * 22050 / ChartBins Hz at the device's rate.
        double fftBinsPerChartBin = 22050.0 / ChartBins * FftLength / format.SampleRate;
        var db = new double[ChartBins];
        for (int i = 0; i < ChartBins; i++)
        {
            int k = (int)Math.Round(i * fftBinsPerChartBin);
            // The FFT is scaled by 1/N; x2 for one side, x2 for the Hann window's gain.
            double magnitude = k < BinCount ? 4 * Math.Sqrt(fft[k].X * fft[k].X + fft[k].Y * fft[k].Y) : 0;
            db[i] = magnitude > 0 ? Math.Max(20 * Math.Log10(magnitude), FloorDb) : FloorDb;
        }
        if (ModuleName is string moduleName)
        {
            aggregator.GetEvent<UpdateSoundViewEvent>().Publish(new SoundModel { SoundSources = db, ModuleName = moduleName });
        }
    }
}
