/*
 * Counts frames and, every 0.1 s of real time, turns them into an FPS sample that updates the
 * current, minimum and running average values; UpdateFPS must be called once per frame for the
 * counts to mean anything.
 */
using UnityEngine;

public class FramesPerSecond
{
    private readonly float _measureInterval = 0.1f;
    private float _accumulatedTime = 0f;
    private int _frames = 0;
    private int _fps = 0;
    private int _minFps = 1000000;
    private float _previousMeasureTime;
    private int _total;
    private int _numberOfMeasures;

    public void UpdateFPS()
    {
        _frames++;

        _accumulatedTime += Time.realtimeSinceStartup - _previousMeasureTime;
        _previousMeasureTime = Time.realtimeSinceStartup;

        if (_accumulatedTime >= _measureInterval)
        {
            // Example: 12 frames over 0.105 s gives (int)114.28 = 114.
            _fps = (int)((float)_frames / _accumulatedTime);

            // Zero samples are skipped here, so the minimum never drops to 0.
            if (_fps < _minFps && _fps != 0)
            {
                _minFps = _fps;
            }

            _total += _fps;
            _numberOfMeasures++;

            _accumulatedTime = 0f;
            _frames = 0;
        }
    }

    public int GetAverageFPS()
    {
        return (int)((float)_total / (float)_numberOfMeasures);
    }

    public int GetFPS()
    {
        return _fps;
    }

    public void ResetFPSCounter()
    {
        _total = 0;
        _numberOfMeasures = 0;
        _minFps = 1000000;
    }

    public int GetMinFPS()
    {
        return _minFps;
    }
}
