/*
 * Lazily created singleton that loads the XACT audio engine with its sound and wave banks, then
 * plays one-shot 3D cues, UI cues, sound collections and music. If loading throws
 * InvalidOperationException, failed is set and every playback, pause and volume method returns at
 * once, so audio goes silent. Update must run each frame: it moves the listener to the camera,
 * refreshes or removes the tracked 3D cues, plays each collection, feeds the camera distance to
 * the music and advances the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace LSystemSpace
{
    public class SoundManager
    {

        private static SoundManager instance = null;
        /// <summary>
        /// Returns null until CreateInstance has been called.
        /// </summary>
        public static SoundManager Instance
        {
            get
            {
                return instance;
            }
        }

        public static SoundManager CreateInstance()
        {
            if (instance == null)
            {
                instance = new SoundManager();
            }
            return instance;
        }

        public SoundCollection friendlyProjectileSounds;
        public SoundCollection enemyProjectileSounds;
        public SoundCollection energyNodeSounds;
        public SoundCollection blackHoleSounds;
        public SoundCollection avatarSounds;
        public SoundCollection warningSounds;
        public SoundCollection missileLauncherSounds;
        public SoundCollection missileSounds;
        /// <summary>
        /// Holds the eight collections above; Update, Pause and ResetSoundPositions walk them in
        /// this order.
        /// </summary>
        public List<SoundCollection> soundCollections;
        public AudioListener listener;
        AudioEngine engine;
        public SoundBank soundBank;
        WaveBank waveBank;
        public Cue music;
        public string currentSong = "";
        /// <summary>
        /// One-shot cues started by PlaySound and PlayNoteSound, kept so that Update can keep their
        /// 3D positions current and drop them once they are disposed.
        /// </summary>
        List<SoundInfo> sounds3D;
        /// <summary>
        /// Set when the constructor's try block throws InvalidOperationException; every method that
        /// touches audio checks it first.
        /// </summary>
        bool failed = false;

        private SoundManager()
        {
            try
            {
                engine = new AudioEngine("Content\\Audio\\lsystemsounds.xgs");
                soundBank = new SoundBank(engine, "Content\\Audio\\Sound Bank.xsb");
                waveBank = new WaveBank(engine, "Content\\Audio\\Wave Bank.xwb");

                friendlyProjectileSounds = new SoundCollection("friendlyprojectile", soundBank, 8, true, false,
                    true, false);
                enemyProjectileSounds = new SoundCollection("enemyprojectile", soundBank, 8, true, false,
                    true, false);
                energyNodeSounds = new SoundCollection("energynode", soundBank, 4, false, false, false, false);
                blackHoleSounds = new SoundCollection("blackhole", soundBank, 4, false, true, false, false);
                avatarSounds = new SoundCollection("avatar", soundBank, 1, false, false, false, true);
                warningSounds = new SoundCollection("defenderwarning", soundBank, 1, false, true, false, false);
                missileLauncherSounds = new SoundCollection("missilelauncher", soundBank, 2, false, true, false, false);
                missileSounds = new SoundCollection("missile", soundBank, 2, false, false, false, false);
                soundCollections = new List<SoundCollection>();
                soundCollections.Add(friendlyProjectileSounds);
                soundCollections.Add(enemyProjectileSounds);
                soundCollections.Add(avatarSounds);
                soundCollections.Add(warningSounds);
                soundCollections.Add(blackHoleSounds);
                soundCollections.Add(energyNodeSounds);
                soundCollections.Add(missileLauncherSounds);
                soundCollections.Add(missileSounds);

                sounds3D = new List<SoundInfo>();
                listener = new AudioListener();

                // Applies the saved sound and music volumes from Settings as soon as the engine
                // exists.
                UpdateVolumes();
            }
            catch (InvalidOperationException)
            {
                failed = true;
            }
        }

        public void ResetSoundPositions()
        {
            if (failed)
            {
                return;
            }
            foreach (SoundCollection s in soundCollections)
            {
                s.ResetSoundPositions();
            }
        }

        public void PlayNoteSound(string soundName, Vector3 pos, int note)
        {
            if (failed)
            {
                return;
            }
            SoundInfo ret = new SoundInfo();
            Cue sound = soundBank.GetCue(soundName);
            ret.emitter.Position = pos;
            // The Note variable is set before Apply3D and Play, so the value is in place when the
            // cue starts.
            sound.SetVariable("Note", note);
            sound.Apply3D(listener, ret.emitter);
            sound.Play();
            ret.sound = sound;
            sounds3D.Add(ret);
        }

        public void PlaySound(string soundName, Vector3 pos)
        {
            if (failed)
            {
                return;
            }
            SoundInfo ret = new SoundInfo();
            Cue sound = soundBank.GetCue(soundName);
            ret.emitter.Position = pos;
            sound.Apply3D(listener, ret.emitter);
            sound.Play();
            ret.sound = sound;
            sounds3D.Add(ret);
        }

        public void PlayUISound(string soundName)
        {
            if (failed)
            {
                return;
            }
            // UI cues are neither tracked nor positioned, so Pause and FlushSounds do not touch
            // them.
            Cue sound = soundBank.GetCue(soundName);
            sound.Play();
        }

        public void Update()
        {
            if (failed)
            {
                return;
            }
            listener.Position = LSystemGame.instance.camera.pos;
            // Forward is the camera's Z axis rotated by the camera's rotation matrix.
            listener.Forward = Vector3.Transform(Vector3.UnitZ, LSystemGame.instance.camera.rotationMatrix);
            for (int i = 0; i < sounds3D.Count; i++)
            {
                // A stopped cue is disposed here and then removed by the IsDisposed check below in
                // the same pass.
                if (sounds3D[i].sound.IsStopped)
                {
                    sounds3D[i].sound.Dispose();
                }
                if (sounds3D[i].sound.IsPaused)
                {
                    // Any cue left paused, for example by Pause, is resumed on the next Update.
                    sounds3D[i].sound.Resume();
                }
                if (sounds3D[i].sound.IsDisposed)
                {
                    sounds3D.RemoveAt(i);
                    // Steps back so that the element shifted into slot i by RemoveAt is not
                    // skipped.
                    i--;
                }
                else if (!sounds3D[i].sound.IsStopped)
                {
                    sounds3D[i].sound.Apply3D(listener, sounds3D[i].emitter);
                }
            }

            foreach (SoundCollection sc in soundCollections)
            {
                sc.Play();
            }
            if (LSystemGame.instance.uiMode == LSystemGame.UIMode.InGame ||
                LSystemGame.instance.uiMode == LSystemGame.UIMode.BuildMenu ||
                LSystemGame.instance.uiMode == LSystemGame.UIMode.Cutscene)
            {
                float dist = LSystemGame.instance.camera.distance;
                if (LSystemGame.instance.camera.transition == null || LSystemGame.instance.camera.transition.allowLowPass)
                {
                    // MapRatio is 0 while the camera is within MAX_DISTANCE and rises linearly to
                    // 1 at maxDistanceFromCenter * ZOOMED_OUT_MULTIPLIER, with no clamp above 1;
                    // in these modes, music must already have been set by PlaySong.
                    music.SetVariable("MapRatio", Math.Max(0f, dist - Camera.MAX_DISTANCE) / (LSystemGame.instance.maxDistanceFromCenter * Camera.ZOOMED_OUT_MULTIPLIER - Camera.MAX_DISTANCE));
                }
                else
                {
                    // During a camera transition whose allowLowPass is false, the ratio is held at
                    // 0.
                    music.SetVariable("MapRatio", 0f);
                }
            }
            // XACT applies cue, variable and 3D changes only when AudioEngine.Update is called, so
            // this runs every frame.
            engine.Update();
        }

        public void FlushSounds()
        {
            if (failed)
            {
                return;
            }
            for (int i = 0; i < sounds3D.Count; i++)
            {
                // Disposes each tracked cue that is playing or already disposed; the entries stay
                // in sounds3D until the next Update removes them, and paused cues are left as they
                // are.
                if (sounds3D[i].sound.IsPlaying ||
                    sounds3D[i].sound.IsDisposed)
                {
                    sounds3D[i].sound.Dispose();
                }
            }
        }

        public void Pause()
        {
            if (failed)
            {
                return;
            }
            for (int i = 0; i < sounds3D.Count; i++)
            {
                if (sounds3D[i].sound.IsPlaying)
                {
                    sounds3D[i].sound.Pause();
                }
            }
            foreach (SoundCollection sc in soundCollections)
            {
                sc.Pause();
            }
        }

        /// <summary>
        /// Unlike Pause, this pauses only the collections and leaves the one-shot 3D cues playing.
        /// </summary>
        public void PauseContinuousSounds()
        {
            if (failed)
            {
                return;
            }
            foreach (SoundCollection sc in soundCollections)
            {
                sc.Pause();
            }
        }

        public void UpdateVolumes()
        {
            if (failed)
            {
                return;
            }
            SetSoundVolume(Settings.Instance.SOUND_VOLUME);
            SetMusicVolume(Settings.Instance.MUSIC_VOLUME);
        }
        public void SetSoundVolume(float f)
        {
            if (failed)
            {
                return;
            }
            // Volume is set per XACT category; this one is named Default, while SetMusicVolume
            // uses Music.
            engine.GetCategory("Default").SetVolume(f);
        }

        public void SetMusicVolume(float f)
        {
            if (failed)
            {
                return;
            }
            engine.GetCategory("Music").SetVolume(f);
        }

        public void PlaySong(string songName)
        {
            if (failed)
            {
                return;
            }
            // Asking again for the current song name does nothing, so the song does not restart.
            if (currentSong != songName)
            {
                music = soundBank.GetCue(songName);
                music.Play();
                currentSong = songName;
            }
        }
    }
}
