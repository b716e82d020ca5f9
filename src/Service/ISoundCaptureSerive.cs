/*
 * Contract for a named sound-capture service with start, stop, pause and restart calls plus state
 * flags.
 */
namespace BlankApp.Service;

public interface ISoundCaptureSerive
{
    string ModuleName { get; set; }

    bool IsStart { get; set; }

    bool IsPause { get; set; }

    void Start();

    void Stop();

    void Pause();

    void ReStart();
}
