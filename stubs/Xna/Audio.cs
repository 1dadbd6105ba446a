// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored
    }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
        }

        public AudioCategory GetCategory(string name) => default;
    }

    public struct AudioCategory
    {
        public void SetVolume(float v)
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine e, string f)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine e, string f)
        {
        }

        public Cue GetCue(string name) => null;
    }

    public class Cue : IDisposable
    {
        public string Name => null;
        public bool IsPlaying => false;
        public bool IsStopped => false;
        public bool IsPaused => false;
        public bool IsPrepared => false;
        public bool IsDisposed => false;

        public void Play()
        {
        }

        public void Stop(AudioStopOptions o)
        {
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Apply3D(AudioListener l, AudioEmitter e)
        {
        }

        public void SetVariable(string n, float v)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AudioListener
    {
        public AudioListener()
        {
        }

        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; }
    }

    public class AudioEmitter
    {
        public AudioEmitter()
        {
        }

        public Vector3 Position { get; set; }
        public Vector3 Velocity { get; set; }
    }
}
