/*
 * Tests of movement, collision, damage, granny's following, enemy targeting, projectiles and the
 * HUD, each run on a level loaded through a fixture shared by the "Game" collection, whose tests
 * xUnit runs one at a time. Each test drives the game a given number of frames with fixture.Run
 * and feeds pad or keyboard state through TestInput. Input that a test presses is set back to
 * neutral in a finally block, so a failing assertion does not leave a button held for the next
 * test. Tests that need two players set Game.PlayerIndexList before loading the level and restore
 * the single-player list afterwards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using OctogenarianVIP;
using Xunit;

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// Characters, projectiles and tiles on levels loaded from the shipped content. In layout_01
    /// (80 px tiles) the floor top is at Y 640, the platform spans X 800-1040 with its top at Y 480,
    /// and a wall block spans X 1280-1360, Y 560-640.
    /// </summary>
    [Collection("Game")]
    public class EntityTests
    {
        private readonly GameFixture fixture;

        public EntityTests(GameFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so this Reset runs before every test.
            fixture.Reset();
        }

        /// <summary>
        /// level_00 as a playable level: no enemies, input read.
        /// </summary>
        private Level Quiet()
        {
            return fixture.Game.LoadLevel("level_00");
        }

        [Fact]
        public void CharactersFallOntoTheFloorAndStayThere()
        {
            Level level = Quiet();
            Player player = level.PlayerList[0];
            player.Position = new Vector2(80, 100);
            level.granny.Position = new Vector2(300, 0);

            fixture.Run(level, 60);
            // The expected Y is the floor top less 144 for the player and 162 for granny; 60
            // frames are enough for both to fall from their starting heights and come to rest.
            Assert.Equal(new Vector2(80, 640 - 144), player.Position);
            Assert.Equal(new Vector2(300, 640 - 162), level.granny.Position);
            // Five more frames must leave the position unchanged and the vertical velocity at
            // zero, so the player stays on the floor rather than bouncing or sinking.
            fixture.Run(level, 5);
            Assert.Equal(new Vector2(80, 640 - 144), player.Position);
            Assert.Equal(0, player.Velocity.Y);

            // With the floor tiles under him gone he lands on the level floor, and jumps from it.
            level.TileGrid[1, 8] = level.TileGrid[2, 8] = new Tile(null, TileCollision.Passable);
            // Row 8 spans Y 640-720 and columns 1-2 span X 80-240, so with those tiles passable
            // the player at X 80 drops to Y 720 less 144.
            fixture.Run(level, 30);
            Assert.Equal(new Vector2(80, 720 - 144), player.Position);
            try
            {
                TestInput.Pad(Vector2.Zero, Buttons.A);
                fixture.Run(level, 5);
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
            }
            // Y grows downward, so a smaller Y means the player rose.
            Assert.True(player.Position.Y < 720 - 144, "the jump left the level floor");
        }

        [Fact]
        public void TheLeftStickWalksThePlayerUntilAWallStopsHim()
        {
            Level level = fixture.Game.LoadNewLevel();
            Player player = level.PlayerList[0];
            player.Position = new Vector2(1000, 640 - 144);
            try
            {
                TestInput.Pad(new Vector2(1, 0));
                fixture.Run(level, 10);
                // Ten frames of full right stick must move him from X 1000 to somewhere in
                // 1020-1170, still short of the wall.
                Assert.InRange(player.Position.X, 1020, 1170);
                fixture.Run(level, 50);
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
            }
            // He stops at X 1180, 100 short of the wall's left edge at 1280, and stays on the
            // floor.
            Assert.Equal(new Vector2(1280 - 100, 640 - 144), player.Position);
        }

        [Fact]
        public void APlatformIsPassedFromBelowAndLandedOnFromAbove()
        {
            Level level = Quiet();
            Player player = level.PlayerList[0];
            fixture.Run(level, 1);
            // X 860 is under the platform, which spans X 800-1040.
            player.Position = new Vector2(860, 640 - 144);
            fixture.Run(level, 2);
            float highest = player.Position.Y;
            try
            {
                // A is held for the first 15 of 75 frames and then released; the highest point is
                // tracked with Math.Min because a higher position has a smaller Y.
                for (int i = 0; i < 75; i++)
                {
                    if (i < 15)
                        TestInput.Pad(Vector2.Zero, Buttons.A);
                    else
                        TestInput.Pad(Vector2.Zero);
                    fixture.Run(level, 1);
                    highest = Math.Min(highest, player.Position.Y);
                }
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
            }
            // Y plus 144 is the height compared against the platform top at 480; being above it
            // shows the jump rose through the platform.
            Assert.True(highest + 144 < 480, "the jump rose through the platform");
            // He ends on the platform top: 480 - 144 = 336.
            Assert.Equal(480 - 144, player.Position.Y);
        }

        [Fact]
        public void AttacksLandOncePerInvulnerableSpellAndZeroHealthKills()
        {
            Level level = Quiet();
            Player player = level.PlayerList[0];

            player.ApplyAttack(30);
            // The second attack falls within the first one's invulnerable spell and does not land,
            // so health is 100 - 30 = 70; after 61 frames a third attack lands, leaving 40.
            player.ApplyAttack(30);
            Assert.Equal(70, player.Health);
            fixture.Run(level, 61);
            player.ApplyAttack(30);
            Assert.Equal(40, player.Health);

            fixture.Run(level, 61);
            // An attack larger than the remaining health leaves health at 0, and one frame later
            // the player is no longer alive.
            player.ApplyAttack(1000);
            fixture.Run(level, 1);
            Assert.Equal(0, player.Health);
            Assert.False(player.isAlive);
        }

        [Fact]
        public void GrannyFollowsTheBeckonerAndIsLostIdleOrDead()
        {
            fixture.Game.PlayerIndexList = new List<PlayerIndex> { PlayerIndex.One, PlayerIndex.Two };
            Level level = Quiet();
            Player one = level.PlayerList[0];
            Granny granny = level.granny;
            try
            {
                // Pressing X for one frame makes player one granny's leader; a later beckon by
                // player two returns true yet leaves player one as leader.
                TestInput.Pad(Vector2.Zero, Buttons.X);
                fixture.Run(level, 1);
                Assert.Same(one, granny.Leader);
                Assert.Equal(GrannyStatus.FOLLOW, granny.Status);
                Assert.True(granny.beckon(level.PlayerList[1]));
                Assert.Same(one, granny.Leader);

                // Player one moves 700 to the right of granny, and after one frame with X released
                // she is lost.
                one.Position = new Vector2(granny.Position.X + 700, one.Position.Y);
                TestInput.Pad(Vector2.Zero);
                fixture.Run(level, 1);
                Assert.Equal(GrannyStatus.LOST, granny.Status);

                // A fresh X press while lost clears her leader and sets her idle.
                TestInput.Pad(Vector2.Zero, Buttons.X);
                fixture.Run(level, 1);
                Assert.Null(granny.Leader);
                Assert.Equal(GrannyStatus.IDLE, granny.Status);
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
                fixture.Game.PlayerIndexList = new List<PlayerIndex> { PlayerIndex.One };
            }

            granny.ApplyAttack(1000);
            fixture.Run(level, 1);
            Assert.Equal(GrannyStatus.DEAD, granny.Status);
            Assert.False(granny.isAlive);
        }

        /// <summary>
        /// level_00 with players one and two and granny standing on the floor at the given X.
        /// </summary>
        private Level TwoPlayers(int one, int two, int granny)
        {
            // The list only matters while the level is loaded, so it is restored at once; the
            // level keeps its two players.
            fixture.Game.PlayerIndexList = new List<PlayerIndex> { PlayerIndex.One, PlayerIndex.Two };
            Level level = Quiet();
            fixture.Game.PlayerIndexList = new List<PlayerIndex> { PlayerIndex.One };
            level.PlayerList[0].Position = new Vector2(one, 640 - 144);
            level.PlayerList[1].Position = new Vector2(two, 640 - 144);
            level.granny.Position = new Vector2(granny, 640 - 162);
            // One frame applies the positions before the test inspects the level.
            fixture.Run(level, 1);
            return level;
        }

        [Fact]
        public void AnEnemyTargetsTheNearestAndThrowsOnItsCooldown()
        {
            Level level = TwoPlayers(250, 650, 1100);
            Player near = level.PlayerList[1];
            EnemyTemplate template = fixture.Game.EnemyTemplates["Basic"];
            // The enemy is not added to the level; its Level and bounds are set by hand before
            // GetTarget is asked.
            Enemy enemy = new Enemy(fixture.Game, new Vector2(500, 640 - 128), 40, 0, template);
            enemy.setTemplate(template);
            enemy.Level = level;
            enemy.UpdateBounds(level.LevelViewBounds);
            // At X 500 the enemy is 250 from player one at 250 and 150 from player two at 650, so
            // player two is the nearest; at X 900 granny at 1100 is 200 away against player two's
            // 250.
            Assert.Same(near, enemy.GetTarget());
            enemy.Position = new Vector2(900, 640 - 128);
            enemy.UpdateBounds(level.LevelViewBounds);
            Assert.Same(level.granny, enemy.GetTarget());

            enemy.Position = new Vector2(500, 640 - 128);
            enemy.Update(fixture.NextFrame(), level.LevelViewBounds, level);
            Assert.Equal(enemy.THROW_COOLDOWN_CONST, enemy.throwCooldown);
            // The loop runs for as many frames as the cooldown lasts, rounded up; each pass
            // updates the level and then the enemy, so its thrown projectile can travel and hit
            // while the cooldown stays below full.
            double frames = enemy.THROW_COOLDOWN_CONST.Ticks / (double)GameFixture.FrameTime.Ticks;
            for (int i = 0; i < Math.Ceiling(frames); i++)
            {
                level.Update(fixture.NextFrame());
                enemy.Update(fixture.NextFrame(), level.LevelViewBounds, level);
                Assert.True(enemy.throwCooldown < enemy.THROW_COOLDOWN_CONST);
            }
            Assert.True(near.Health < 100, "the thrown projectile hit the nearest player");
            enemy.Update(fixture.NextFrame(), level.LevelViewBounds, level);
            // One more update after the cooldown runs out restarts it at full.
            Assert.Equal(enemy.THROW_COOLDOWN_CONST, enemy.throwCooldown);
        }

        [Fact]
        public void AProjectileAPlayerIsTouchingMissesGrannyAndEachColliderIsListedOnce()
        {
            // Player one and granny share X 300, and the projectile starts at X 320, overlapping
            // both.
            Level level = TwoPlayers(300, 1000, 300);
            Player shield = level.PlayerList[0], away = level.PlayerList[1];
            Projectile projectile = new Projectile(fixture.Game, shield, level, new Vector2(320, 560), 40, 0,
                fixture.Game.EnemyTemplates["Basic"].projectile);
            level.AddEnemyProjectile(projectile);

            fixture.Run(level, 1);
            Assert.True(shield.Health < 100, "the projectile hit the player touching it");
            // Granny keeps her full 200 health although she touches the projectile too.
            Assert.Equal(200, level.granny.Health);

            Dictionary<Collideable, Collideable> collisions = Helper.findCollisions(
                new List<Collideable> { projectile }, new List<Collideable> { shield, level.granny, away });
            // Helper.findCollisions returns a single entry for the one projectile even though it
            // touches player one and granny, and pairs it with granny.
            Assert.Same(level.granny, Assert.Single(collisions).Value);
        }

        [Fact]
        public void AProjectileStopsAtAWallAndFinishesAfterItsFlicker()
        {
            Level level = Quiet();
            ProjectileTemplate pebble = fixture.Game.EnemyTemplates["Basic"].projectile;
            // Thrown right from X 1200, this projectile meets the wall block at X 1280.
            Projectile projectile = new Projectile(fixture.Game, level.granny, level,
                new Vector2(1200, 590), 40, 0, pebble);
            projectile.Throw(new Vector2(1, 0));
            level.AddEnemyProjectile(projectile);
            // Thrown from under the platform, inside its row: it flies on.
            Projectile underPlatform = new Projectile(fixture.Game, level.granny, level,
                new Vector2(850, 500), 40, 0, pebble);
            underPlatform.Throw(new Vector2(1, 0));
            level.AddEnemyProjectile(underPlatform);

            fixture.Run(level, 1);
            // One frame later the projectile thrown at Y 500, within the platform's row of Y
            // 480-560, still has velocity.
            Assert.NotEqual(Vector2.Zero, underPlatform.Velocity);
            for (int i = 0; i < 60 && projectile.Velocity != Vector2.Zero; i++)
                fixture.Run(level, 1);
            Vector2 stopped = projectile.Position;
            Assert.Equal(Vector2.Zero, projectile.Velocity);
            // It stops between 1256 and 1279, against the wall's left edge.
            Assert.InRange(stopped.X, 1280 - 24, 1279);
            // It then stays in place without finishing for 55 frames and finishes within 10 more.
            fixture.Run(level, 55);
            Assert.Equal(stopped, projectile.Position);
            Assert.False(projectile.Finished);
            fixture.Run(level, 10);
            Assert.True(projectile.Finished);
        }

        /// <summary>
        /// Counts the minimap's light grey cells in the bottom-right corner of the drawn level.
        /// </summary>
        private int MinimapPixels(Level level)
        {
            GraphicsDevice device = fixture.Game.GraphicsDevice;
            SpriteBatch spriteBatch = (SpriteBatch)fixture.Game.Services.GetService(typeof(SpriteBatch));
            using (RenderTarget2D target = new RenderTarget2D(device, 1280, 720))
            {
                device.SetRenderTarget(target);
                spriteBatch.Begin();
                level.Draw(fixture.NextFrame());
                spriteBatch.End();
                device.SetRenderTarget(null);
                Color[] pixels = new Color[300 * 100];
                // The 300 by 100 region at (980, 620) is the bottom-right corner of the 1280 by
                // 720 target.
                target.GetData(0, new Rectangle(980, 620, 300, 100), pixels, 0, pixels.Length);
                return Array.FindAll(pixels, c => c == Color.LightGray).Length;
            }
        }

        [Fact]
        public void BackAndCToggleTheHud()
        {
            Level level = fixture.Game.LoadNewLevel();
            // More than 1000 light grey pixels means the minimap is drawn.
            Assert.True(MinimapPixels(level) > 1000);
            try
            {
                // Holding Back for two frames hides the HUD; releasing it and pressing C shows it
                // again.
                TestInput.Pad(Vector2.Zero, Buttons.Back);
                fixture.Run(level, 2);
                Assert.Equal(0, MinimapPixels(level));
                TestInput.Pad(Vector2.Zero);
                TestInput.Keys(Keys.C);
                fixture.Run(level, 2);
                Assert.True(MinimapPixels(level) > 1000);
            }
            finally
            {
                TestInput.Pad(Vector2.Zero);
                // Calling Keys with no arguments releases every key.
                TestInput.Keys();
            }
        }
    }
}
