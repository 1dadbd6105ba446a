using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Per-player state: energy, income and lists of owned entities indexed by entity type.
    /// </summary>
    public class Player
    {
        public float energy;
        public float energyMultiplier = 1.0f;
        public List<Entity>[] entities;
        public List<List<Entity>> turretTargets;
        public List<List<Entity>> defenderTargets;
        public int value;

        public int whichEntityGivesDefeat;
        public LSystemGame parent;
        public string name;
        public string possessiveName;
        public Color color;
        public float income;

        
        const float INCOME_RATE = 1.5f;
        const int ROOT_INCOME = 7;
        const int MAX_INCOME_BEFORE_LOG = 5;

        public Player(float startingEnergy, LSystemGame parent, string name, string possessiveName, Color color)
        {
            // One list per entity type, sized by ENTITY_MAX, so any type constant is a valid
            // index.
            this.entities = new List<Entity>[Entity.ENTITY_MAX];
            this.turretTargets = new List<List<Entity>>();
            this.defenderTargets = new List<List<Entity>>();
            energy = startingEnergy;
            this.name = name;
            this.possessiveName = possessiveName;
            this.color = color;
            this.parent = parent;
            for (int i = 0; i < Entity.ENTITY_MAX; i++)
            {
                entities[i] = new List<Entity>();
            }
        }

        public virtual void Update(float deltaT)//Update player's income
        {
            float root = ROOT_INCOME;
            float maxIncomeBeforeLog = MAX_INCOME_BEFORE_LOG;
            // Income is driven only by how many energy nodes the player owns.
            income = entities[Entity.ENERGY_NODE].Count;
            if (income > maxIncomeBeforeLog)//Log system of income
            {
                // Counts up to 5 pay linearly. From 5 to 7 they also pay linearly, because income
                // < root. From 7 the atan curve takes over: 7 roots give 5 + atan(2/7)*7 ≈ 6.95.
                // Income never exceeds 5 + 7*pi/2 ≈ 16.
                income = (income < root) ? income : (maxIncomeBeforeLog + (float)Math.Atan((income - maxIncomeBeforeLog) / root) * root);
            }
            income *= energyMultiplier;
            income *= Player.INCOME_RATE;
            // Energy grows with frame time, so income is energy per second times 1.5 and the
            // multiplier.
            energy += income * deltaT;
        }

        public virtual bool buildEntity(int whichEntity, Vector3 position)
        {
            if (energy >= Entity.costs[whichEntity])
            {
                // Energy is spent before spawning and is not refunded if spawnEntity returns
                // false; the method still returns true.
                energy -= Entity.costs[whichEntity];

                bool spawned = parent.spawnEntity(this, whichEntity, position, false);

                if (spawned)//Only run effects if it actually spawned
                {
                    Log.instance.AddMessage(new CreatedMessage(whichEntity, 1, this));
                    
                    if (this == parent.players[parent.userPlayerIndex] && !LSystemGame.instance.multiplayerMode)
                        SoundManager.Instance.PlaySound("build", entities[whichEntity][entities[whichEntity].Count - 1].Position);
                }
                return true;

            }
            else
            {
                if (this == parent.players[parent.userPlayerIndex])
                {
                    Log.instance.AddMessage(new NotEnoughEnergyMessage());
                    SoundManager.Instance.PlayUISound("notenoughenergy");
                }
                return false;
            }

        }

        public void SetColor(Color color)//Set the color of all entities to a color
        {
            this.color = color;

            for (int i = 0; i < Entity.ENTITY_MAX; i++)
            {
                // These types are skipped by the generic vertex recolor; only MISSILE_TURRET gets its
                // vortex particles recolored.
                if (i == Entity.MISSILE_TURRET || i == Entity.BLACK_HOLE ||
                    i == Entity.AVATAR || i == Entity.MISSILE)
                {
                    if (i == Entity.MISSILE_TURRET)//Turrets have their own materials/vertex points
                    {
                        // The foreach casts to Turret, so every entity in the MISSILE_TURRET list
                        // must be a Turret.
                        foreach (Turret t in entities[i])
                        {
                            VertexPoint[] turretParticles = t.vortex.particles.particles;
                            for (int j = 0; j < turretParticles.Length; j++)
                            {
                                turretParticles[j].Color = color;
                            }
                        }
                    }
                    continue;
                }

                foreach (Entity entity in entities[i])
                {
                    entity.vertex.Color = color;
                }
            }
        }

        public bool canBuildEntity(int whichEntity)
        {
            return (energy >= Entity.costs[whichEntity]);
        }
    }
}
