/*
 * Shares a fixed pool of cues for one sound among the entities nearest the camera. Each frame,
 * ResetSoundPositions empties the slots, CheckEntity is called once per entity to fill them, and
 * Play updates and starts or stops each slot's cue. lastIndexes records each entity's slot from
 * the last Play, so the next Play can put that entity back on the same cue. Pause pauses the cues
 * of occupied slots.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace LSystemSpace
{
    public class SoundCollection
    {
        public Entity[] closestEntities;
        /// <summary>
        /// This maps each entity to the slot it held at the end of the last Play. It is rebuilt on
        /// every Play call.
        /// </summary>
        public Dictionary<Entity, int> lastIndexes;
        /// <summary>
        /// These values are squared distances to the camera.
        /// </summary>
        public float[] distances;
        public float[] volumes;
        public Cue[] sounds;
        public AudioEmitter[] emitters;
        public int numSounds;
        public SoundBank soundBank;

        public bool useScale;
        public bool healthVolume;
        public bool speedLowPass;
        public bool opacityVolume;

        public SoundCollection(
            string cueName,
            SoundBank soundBank,
            int numSounds,
            bool useScale,
            bool healthVolume,
            bool opacityVolume,
            bool speedLowPass) 
        {
            this.useScale = useScale;
            this.numSounds = numSounds;
            this.soundBank = soundBank;
            this.healthVolume = healthVolume;
            this.speedLowPass = speedLowPass;
            this.opacityVolume = opacityVolume;

            sounds = new Cue[numSounds];
            emitters = new AudioEmitter[numSounds];
            closestEntities = new Entity[numSounds];
            distances = new float[numSounds];
            volumes = new float[numSounds];
            lastIndexes = new Dictionary<Entity, int>();

            for (int i = 0; i < numSounds; i++)
            {
                sounds[i] = soundBank.GetCue(cueName);
                emitters[i] = new AudioEmitter();
            }
        }

        public void ResetSoundPositions() 
        {
            
            for (int i = 0; i < numSounds; i++) 
            {
                closestEntities[i] = null;
            }
        }

        /// <summary>
        /// An entity takes the first empty slot. Once all slots are full, it replaces the farthest
        /// one, but only if it is strictly closer. With slots at 400 and 900, an entity at 100
        /// replaces the 900 slot. Each entity must be checked at most once per frame, or it could
        /// fill two slots and the Add in Play would throw.
        /// </summary>
        public void CheckEntity(Entity entity) 
        {
            float distance = Vector3.DistanceSquared(entity.Position, LSystemGame.instance.camera.pos);
            int maxDistanceIndex = 0;
            float maxDistance = 0;
            for (int i = 0; i < numSounds; i++) 
            {
                if (closestEntities[i] == null)
                {
                    closestEntities[i] = entity;
                    distances[i] = distance;

                    // With healthVolume set, volume is the avatar's warningAlpha or the entity's
                    // health fraction. With opacityVolume set, it is alpha/255. Without either
                    // flag, volume keeps its old value and Play never sends it.
                    if (healthVolume)
                    {
                        if (entity.whichEntity == Entity.AVATAR)
                        {
                            volumes[i] = (entity as Avatar).warningAlpha;
                        }
                        else
                        {
                            if (!LSystemGame.instance.multiplayerMode)
                            {
                                volumes[i] = (entity as StrongEntity).health / (entity as StrongEntity).maxHealth;
                            }
                            else 
                            {
                                volumes[i] = (entity as StrongEntity).fHealth.ToFloat() / (entity as StrongEntity).maxHealth;
                            }
                        }
                    }
                    else if (opacityVolume)
                    {
                        volumes[i] = (float)entity.vertex.Color.A / 255;
                    }
                    return;
                }
                else 
                {
                    if (distances[i] > maxDistance)
                    {
                        maxDistance = distances[i];
                        maxDistanceIndex = i;
                    }
                }
            }

            if (distance < maxDistance) 
            {
                distances[maxDistanceIndex] = distance;
                closestEntities[maxDistanceIndex] = entity;

                if (healthVolume && entity.whichEntity == Entity.AVATAR)
                {
                    volumes[maxDistanceIndex] = (entity as Avatar).warningAlpha;
                }
                else if (healthVolume)
                {
                    if (!LSystemGame.instance.multiplayerMode)
                    {
                        volumes[maxDistanceIndex] = (entity as StrongEntity).health / (entity as StrongEntity).maxHealth;
                    }
                    else
                    {
                        volumes[maxDistanceIndex] = (entity as StrongEntity).fHealth.ToFloat() / (entity as StrongEntity).maxHealth;
                    }
                }
                else if (opacityVolume)
                {
                    volumes[maxDistanceIndex] = (float)entity.vertex.Color.A / 255;
                }
            }
        }

        public void Play() 
        {
            for (int i = 0; i < numSounds; i++)
            {
                // A slot holding an entity that sat in a different slot last frame is swapped with
                // that slot. The i-- then re-examines slot i with the entity that arrived there.
                // For example, if A was in slot 1 and is now in slot 0, A returns to slot 1.
                if (closestEntities[i] != null && lastIndexes.ContainsKey(closestEntities[i]) && i != lastIndexes[closestEntities[i]])
                {
                    int swapIndex = lastIndexes[closestEntities[i]];
                    Entity swapEntity = closestEntities[i];
                    float swapDistance = distances[i];
                    float swapVolume = volumes[i];

                    closestEntities[i] = closestEntities[swapIndex];
                    distances[i] = distances[swapIndex];
                    volumes[i] = volumes[swapIndex];

                    closestEntities[swapIndex] = swapEntity;
                    distances[swapIndex] = swapDistance;
                    volumes[swapIndex] = swapVolume;

                    i--;
                }
            }

            for (int i = 0; i < numSounds; i++)
            {
                if (closestEntities[i] != null )
                {
                    // A stopped cue is replaced with a fresh cue of the same name from the bank,
                    // and the old one is disposed.
                    if (sounds[i].IsStopped)
                    {
                        Cue stoppedCue = sounds[i];
                        sounds[i] = soundBank.GetCue(stoppedCue.Name);
                        stoppedCue.Dispose();
                    }

                    emitters[i].Position = closestEntities[i].Position;

                    // Only dynamic entities set the emitter velocity. For other entities, the
                    // emitter keeps whatever velocity it last had.
                    if (closestEntities[i] as DynamicEntity != null)
                    {
                        emitters[i].Velocity = (closestEntities[i] as DynamicEntity).velocity;
                    }

                    sounds[i].Apply3D(SoundManager.Instance.listener, emitters[i]);

                    if (useScale)
                    {
                        sounds[i].SetVariable("Note", closestEntities[i].note);
                    }

                    if (healthVolume || opacityVolume)
                    {
                        sounds[i].SetVariable("Health", volumes[i]);
                    }

                    if (speedLowPass)
                    {
                        // The Speed variable always comes from the avatar's speed, not from the
                        // entity in the slot.
                        sounds[i].SetVariable("Speed", LSystemGame.instance.avatar.velocity.Length());
                    }

                    if (sounds[i].IsPrepared)
                    {
                        sounds[i].Play();
                    }
                    else if (sounds[i].IsPaused)
                    {
                        sounds[i].Resume();
                    }
                }
                else
                {
                    // An empty slot's cue is stopped as authored, and the next Play that fills the
                    // slot replaces it.
                    if (sounds[i].IsPlaying)
                    {
                        sounds[i].Stop(AudioStopOptions.AsAuthored);
                    }
                }
            }

            lastIndexes.Clear();
            for (int i = 0; i < numSounds; i++)
            {
                if (closestEntities[i] != null)
                {
                    lastIndexes.Add(closestEntities[i], i);
                }
            }
        }

        public void Pause() 
        {
            for (int i = 0; i < numSounds; i++)
            {
                if (closestEntities[i] != null && sounds[i].IsPlaying)
                {
                    sounds[i].Pause();
                }
            }
        }
    }
}
