/*
 * A plain value bundle of a character's stats. Player.setTemplate copies it onto a player, and its
 * health and energy become both the current values and the maximums.
 */
namespace OctogenarianVIP
{
    struct PlayerTemplate
    {
        public int health;
        public int energy;
        public int strength;
        public float speed;
        public int maxspeed;
        public float jumppower;

        /// <summary>
        /// Constructs a new PlayerTemplate
        /// </summary>
        public PlayerTemplate(int health, int energy, int strength, float speed, int maxspeed, float jumppower)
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
