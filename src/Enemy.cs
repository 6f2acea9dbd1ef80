/*
 * Describes enemy types as plain records of stats and sprites, and runs an enemy that chases,
 * jumps toward and throws at whichever player, or the granny, is nearest. The constructor loads
 * only the idle and run animations and sizes the health meter, while setTemplate copies the stats,
 * so an enemy needs both to be fully set up. Each Update picks a target and turns the gap to it
 * into movement and a throw direction. It then hands off to the shared Primate physics, animation
 * and timers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
namespace OctogenarianVIP
{
    /// <summary>
    /// Holds every setting for one enemy type; of its five sprite records, the Enemy constructor
    /// reads only idle and run.
    /// </summary>
    struct EnemyTemplate
    {
        public string name;
        public int health;
        public int energy;
        public int strength;
        public int jumppower;
        public float speed;
        public int maxspeed;
        public string weapon;
        public SpriteTemplate idle;
        public SpriteTemplate attack;
        public SpriteTemplate damage;
        public SpriteTemplate run;
        public SpriteTemplate jump;
        public ProjectileTemplate projectile;

        public EnemyTemplate(
            string name,
            int health,
            int energy,
            int strength,
            int jumppower,
            float speed,
            int maxspeed,
            string weapon,
            ProjectileTemplate projectile,
            SpriteTemplate idle,
            SpriteTemplate attack,
            SpriteTemplate damage,
            SpriteTemplate run,
            SpriteTemplate jump)
        {
            this.name = name;
            this.health = health;
            this.energy = energy;
            this.strength = strength;
            this.jumppower = jumppower;
            this.speed = speed;
            this.maxspeed = maxspeed;
            this.weapon = weapon;
            this.projectile = projectile;
            this.idle = idle;
            this.attack = attack;
            this.damage = damage;
            this.run = run;
            this.jump = jump;
        }
    }
    class Enemy : Primate
    {
        public Enemy(Game game, Vector2 position,
            double gravity, double inertia, EnemyTemplate template)
            : base(game, position, template.health, template.energy,
                gravity, inertia)
        {
            //import stuff
            SpriteTemplate sprite = template.idle;
            animIdle = new AnimatedSprite(
                this.Game.Content.Load<Texture2D>("Textures\\" +
                sprite.textureName),
                sprite.offsetX, sprite.offsetY, sprite.width,
                sprite.height, sprite.frames);

            sprite = template.run;
            animRunning = new AnimatedSprite(
                this.Game.Content.Load<Texture2D>("Textures\\" +
                sprite.textureName),
                sprite.offsetX, sprite.offsetY, sprite.width,
                sprite.height, sprite.frames);
            currAnim = animIdle;

            Rectangle bounds = currAnim.GetDrawRect();
            // The meter spans the idle frame's width and starts at its draw rectangle, and
            // maxHealth here is the template health that the base constructor stored.
            healthMeter = new StatMeter(game, 0, maxHealth, health,
                bounds.Width, 10, bounds.X, bounds.Y);
        }

        public void setTemplate(EnemyTemplate template)
        {
            health = template.health;
            maxHealth = template.health;
            energy = template.energy;
            maxEnergy = template.energy;
            name = template.name;
            moveSpeed = template.speed;
            MAX_MOVE_SPEED = template.maxspeed;
            jumpSpeed = template.jumppower;
            projTemplate = template.projectile;
        }
        public void Update(GameTime gameTime, Rectangle screenRect, Level level)
        {
            this.level = level;
            // A dead enemy skips targeting and physics; HandleDeath only runs the death countdown.
            if (health <= 0)
            {
                HandleDeath(gameTime);
                return;
            }

            Collideable target = GetTarget();

            float xChange = target.Position.X - position.X;
            // Comparing bottoms means a target standing on a higher ledge gives a negative
            // yChange, even when the two sprites differ in height.
            float yChange = (target.Bounds.Bottom) - Bounds.Bottom;
            // The throw direction keeps the raw gap, taken before the checks below zero the
            // horizontal part.
            Vector2 projectileAcc = new Vector2(xChange, yChange);

            // Example: a target 5 pixels away gives xChange 0 (inside the 10-pixel tolerance), one
            // 500 away keeps 500, and one 700 away gives 0 because it is past the 600-pixel range,
            // so the enemy stops walking.
            if ((xChange <= MOVEMENT_TOLERANCE &&
                xChange >= -MOVEMENT_TOLERANCE)
                || (xChange > MAX_TARGET_DISTANCE
                || xChange < -MAX_TARGET_DISTANCE))
            {
                xChange = 0;
            }

            movement = new Vector2(xChange, yChange);

            // A throw needs the cooldown spent and a nonzero gap; each throw restarts the
            // 1.8-second cooldown, which otherwise counts down by the frame's elapsed time.
            if (throwCooldown.TotalMilliseconds <= 0
                && projectileAcc != Vector2.Zero)
            {
                Projectile p =
                    new Projectile(this.Game, this, level, position,
                    gravity, inertia, projTemplate);
                p.Throw(projectileAcc);
                level.AddEnemyProjectile(p);
                throwCooldown = THROW_COOLDOWN_CONST;
            }
            else if (throwCooldown.TotalMilliseconds > 0)
            {
                throwCooldown = throwCooldown.Subtract(
                    gameTime.ElapsedGameTime);
            }

            // The enemy keeps jumping while the target's feet are higher; once they are level or
            // lower, StopJump ends the upward boost early, so the height of the jump follows how
            // long the target stays above.
            if (movement.Y < 0 && isJumping == false
                && xChange < MAX_TARGET_DISTANCE
                && xChange > -MAX_TARGET_DISTANCE)
            {
                DoJump();
            }
            else if (movement.Y >= 0 || xChange > MAX_TARGET_DISTANCE 
                || xChange < -MAX_TARGET_DISTANCE)
            {
                StopJump();
            }

            // Primate.Update is not virtual; this method hides it, and the explicit base call runs
            // the shared physics, tile collisions and meter placement.
            base.Update(gameTime, screenRect, level);

            UpdateAnim(gameTime, screenRect);
            UpdateTimers(gameTime);
        }

        public Collideable GetTarget()
        {
            // Keeps the nearest player found so far, then lets the granny compete; the list must
            // hold at least one player, because the final comparison reads the current target's
            // bounds.
            List<Player> players = level.PlayerList;
            Primate target = null;
            foreach (Player p in players)
            {
                if (target != null)
                {
                    target = somebodysCloser(p, target);
                }
                else
                {
                    target = p;
                }
            }
            target = somebodysCloser(level.granny, target);
            return target;
        }
        private Primate somebodysCloser(Primate p1, Primate p2)
        {
            double dist1 = Helper.findRectDistance(Bounds, p1.Bounds);
            double dist2 = Helper.findRectDistance(Bounds, p2.Bounds);
            // Ties go to p1, so a granny exactly as far away as the nearest player wins over that
            // player.
            if (dist1 <= dist2)
            {
                return p1;
            }
            return p2;
        }
    }
}
