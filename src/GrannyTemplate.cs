/*
 * Holds the granny's stats as one record, which Granny.setTemplate copies into health, energy,
 * strength, speed, top speed and jump power.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
namespace OctogenarianVIP
{
    struct GrannyTemplate
    {
        public int health;
        public int energy;
        public int strength;
        public float speed;
        public int maxspeed;
        /// <summary>
        /// Stored as float and widened into the granny's double jumpSpeed, where a negative value
        /// pushes upward.
        /// </summary>
        public float jumppower;

        public GrannyTemplate(int health, int energy, int strength,
            float speed, int maxspeed, float jumppower)
        {
            this.health = health;
            this.energy = energy;
            this.strength = strength;
            this.speed = speed;
            this.maxspeed = maxspeed;
            this.jumppower = jumppower;
        }
    }
}
