// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
// Not a rebuilt XACT engine: nothing is heard and no audio file is read; cues and categories keep
// their state. A cue has no sound data to run out of, so once played it ends after
// Cue.NominalLength of playing time (counted by AudioEngine.Update) unless stopped earlier.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored
    }

    public class AudioEngine
    {
        readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();
        internal readonly List<Cue> playing = new List<Cue>();
        readonly Stopwatch clock = Stopwatch.StartNew();
        TimeSpan lastUpdate;

        public AudioEngine(string settingsFile)
        {
        }

        public void Update()
        {
            TimeSpan now = clock.Elapsed;
            TimeSpan elapsed = now - lastUpdate;
            lastUpdate = now;
            foreach (Cue cue in playing.ToArray())
            {
                cue.Advance(elapsed);
            }
        }

        public AudioCategory GetCategory(string name)
        {
            if (!categories.TryGetValue(name, out AudioCategory category))
            {
                categories[name] = category = new AudioCategory(1);
            }
            return category;
        }
    }

    public struct AudioCategory
    {
        readonly Volume volume;

        internal AudioCategory(float volume)
        {
            this.volume = new Volume { value = volume };
        }

        // Copies of a category share its volume, as they stand for the same engine category.
        internal class Volume
        {
            internal float value;
        }

        public void SetVolume(float v)
        {
            volume.value = v;
        }
    }

    // Its waves would only be heard: nothing to keep.
    public class WaveBank
    {
        public WaveBank(AudioEngine e, string f)
        {
        }
    }

    public class SoundBank
    {
        readonly AudioEngine engine;

        public SoundBank(AudioEngine e, string f)
        {
            engine = e;
        }

        public Cue GetCue(string name) => new Cue(engine, name);
    }

    public class Cue : IDisposable
    {
        internal static readonly TimeSpan NominalLength = TimeSpan.FromSeconds(1);
        enum State { Prepared, Playing, Paused, Stopped }

        readonly AudioEngine engine;
        readonly string name;
        readonly Dictionary<string, float> variables = new Dictionary<string, float>();
        State state = State.Prepared;
        TimeSpan played;
        bool disposed;

        internal Cue(AudioEngine engine, string name)
        {
            this.engine = engine;
            this.name = name;
        }

        public string Name => name;
        public bool IsPlaying => state == State.Playing || state == State.Paused;
        public bool IsStopped => state == State.Stopped;
        public bool IsPaused => state == State.Paused;
        public bool IsPrepared => state == State.Prepared;
        public bool IsDisposed => disposed;

        public void Play()
        {
            // A cue plays once: from its prepared state only.
            if (state == State.Prepared && !disposed)
            {
                state = State.Playing;
                engine.playing.Add(this);
            }
        }

        public void Stop(AudioStopOptions o)
        {
            End();
        }

        public void Pause()
        {
            if (state == State.Playing)
            {
                state = State.Paused;
            }
        }

        public void Resume()
        {
            if (state == State.Paused)
            {
                state = State.Playing;
            }
        }

        // No sound is rendered, so there is no position to apply it to.
        public void Apply3D(AudioListener l, AudioEmitter e)
        {
        }

        public void SetVariable(string n, float v)
        {
            variables[n] = v;
        }

        internal void Advance(TimeSpan elapsed)
        {
            if (state == State.Playing)
            {
                played += elapsed;
                if (played >= NominalLength)
                {
                    End();
                }
            }
        }

        void End()
        {
            state = State.Stopped;
            engine.playing.Remove(this);
        }

        public void Dispose()
        {
            End();
            disposed = true;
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
