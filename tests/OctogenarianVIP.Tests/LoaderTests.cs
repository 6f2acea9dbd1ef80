/*
 * Checks that the game's loader reads the shipped player, granny and enemy templates and the level
 * list, and that a level takes its grid, start, exit and tile kinds from its layout text. The test
 * classes share the one fixture game through the "Game" collection, and the tests that depend on
 * the current level or player list call Reset first. One test swaps the shipped Enemy.xml for a
 * small document, reloads the enemy templates by reflection, then restores the file and removes
 * the added entries. Another builds levels from an in-memory level document naming test layouts,
 * to show which layout faults stop loading.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.Xna.Framework;
using OctogenarianVIP;
using Xunit;

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// Joining the Game collection gives this class the shared GameFixture, and keeps it from
    /// running alongside the other classes that drive the same game.
    /// </summary>
    [Collection("Game")]
    public class LoaderTests
    {
        private readonly GameFixture fixture;

        /// <summary>
        /// xUnit passes in the single fixture instance created for the whole collection.
        /// </summary>
        public LoaderTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TheTemplatesAndTheLevelListHoldTheShippedValuesInFileOrder()
        {
            OctogenarianVIPGame game = fixture.Game;

            Assert.Equal(new PlayerTemplate(100, 100, 30, 3000, 360, -120), game.playerTemplate);
            Assert.Equal(new GrannyTemplate(200, 100, 10, 100, 420, -120), game.grannyTemplate);

            // Exactly two enemy kinds are loaded from the shipped file, which is why the finally
            // block below removes the two entries this test adds.
            Assert.Equal(2, game.EnemyTemplates.Count);
            EnemyTemplate basic = game.EnemyTemplates["Basic"];
            SpriteTemplate still = new SpriteTemplate("Enemies/basic", 0, 0, 96, 128, 1);
            SpriteTemplate pebble = new SpriteTemplate("Projectiles/pebble", 0, 0, 24, 24, 1);
            // The fourth sprite differs from the other four only in its last argument (8 here, 6
            // for Brute); the rest are the same one-frame still.
            Assert.Equal(new EnemyTemplate("Basic", 60, 100, 10, -90, 4, 140, "sling",
                new ProjectileTemplate("Pebble", 600, 360, 3, pebble, pebble, pebble),
                still, still, still, new SpriteTemplate("Enemies/basic", 0, 0, 96, 128, 8), still), basic);
            EnemyTemplate brute = game.EnemyTemplates["Brute"];
            still = new SpriteTemplate("Enemies/brute", 0, 0, 112, 150, 1);
            SpriteTemplate brick = new SpriteTemplate("Projectiles/brick", 0, 0, 40, 24, 1);
            Assert.Equal(new EnemyTemplate("Brute", 120, 100, 20, -80, 3, 100, "bat",
                new ProjectileTemplate("Brick", 480, 300, 5, brick, brick, brick),
                still, still, still, new SpriteTemplate("Enemies/brute", 0, 0, 112, 150, 6), still), brute);

            string[] titles = { "Sunday Stroll", "Bingo Night", "Pharmacy Run", "Bus Stop", "Tea Time", "Garden Party", "Home Again" };
            // LoadLevel takes a zero-based index, so level i must carry the i-th title, which ties
            // the list to file order.
            for (int i = 0; i < titles.Length; i++)
            {
                Assert.Equal(titles[i], game.LoadLevel(i).title);
            }
            // One past the last title throws, so exactly seven levels are listed.
            Assert.Throws<ArgumentOutOfRangeException>(() => game.LoadLevel(titles.Length));

            // An enemy that leaves out fields gets the base stats, not the enemy before it.
            string path = Path.Combine(AppContext.BaseDirectory, "Content", "Stats", "Enemy.xml");
            // The shipped text is kept in memory so the finally block can write it back even when
            // an assertion fails.
            string shipped = File.ReadAllText(path);
            try
            {
                // Full names only its projectile, Pebble; Sparse gives only its health.
                File.WriteAllText(path, "<enemylist><enemy name=\"Full\"><projectile>Pebble</projectile></enemy>"
                    + "<enemy name=\"Sparse\"><health>5</health></enemy></enemylist>");
                // LoadEnemyTemplates is non-public, so it is found by reflection and invoked on
                // the fixture game to reread the file just written.
                typeof(OctogenarianVIPGame).GetMethod("LoadEnemyTemplates", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(game, null);
                // A projectile named in the file must resolve to the same template that Basic's
                // Pebble resolves to.
                Assert.Equal(basic.projectile, game.EnemyTemplates["Full"].projectile);
                // Only the 5 comes from the file; every other argument is the value Sparse must
                // hold when its other elements are absent.
                Assert.Equal(new EnemyTemplate("Sparse", 5, 0, 1, -1, 1, 1, "", new ProjectileTemplate(),
                    new SpriteTemplate(), new SpriteTemplate(), new SpriteTemplate(), new SpriteTemplate(),
                    new SpriteTemplate()), game.EnemyTemplates["Sparse"]);
            }
            finally
            {
                // The file is restored and both added keys are removed even on failure, so later
                // tests see the shipped templates.
                File.WriteAllText(path, shipped);
                game.EnemyTemplates.Remove("Full");
                game.EnemyTemplates.Remove("Sparse");
            }
        }

        [Fact]
        public void ALevelGetsItsGridStartExitAndTilesFromItsLayout()
        {
            // Reset leaves player one as the only entry in the player list, so the level builds
            // exactly one player, which Assert.Single relies on.
            fixture.Reset();
            // level_01 uses layout_01: 48 by 9 tiles, start '1' at (1, 7), exit 'X' at (47, 7).
            Level level = fixture.Game.LoadLevel(0);

            Assert.Equal(48, level.TileGridWidth);
            Assert.Equal(9, level.TileGridHeight);
            Assert.Equal(new Point(47, 7), level.exitTilePoint);
            // The exit tile carries a texture, unlike the plain start tile checked below.
            Assert.NotNull(level.TileGrid[47, 7].Texture);

            Player player = Assert.Single(level.PlayerList);
            foreach (Collideable c in new Collideable[] { player, level.granny })
            {
                // Standing on the start tile: left edges and bottoms line up.
                Assert.Equal(1 * Tile.Width, c.Position.X);
                // Standing on row 7 puts the bottom edge at the top of row 8, (7 + 1) *
                // Tile.Height.
                Assert.Equal(8 * Tile.Height, c.Position.Y + c.Bounds.Height);
            }

            // One tile of each kind the layout holds, and what each lets through.
            Assert.Equal(TileCollision.Passable, level.GetCollision(0, 7));     // '.'
            // An empty tile has no texture, and neither does the start tile.
            Assert.Null(level.TileGrid[0, 7].Texture);
            Assert.Equal(TileCollision.Passable, level.GetCollision(1, 7));     // '1'
            Assert.Null(level.TileGrid[1, 7].Texture);
            Assert.Equal(TileCollision.Passable, level.GetCollision(6, 7));     // ':'
            // This kind lets things through but is still drawn.
            Assert.NotNull(level.TileGrid[6, 7].Texture);
            Assert.Equal(TileCollision.Platform, level.GetCollision(10, 6));    // '-'
            Assert.Equal(TileCollision.Platform, level.GetCollision(24, 6));    // '~'
            Assert.Equal(TileCollision.Impassable, level.GetCollision(16, 7));  // '#'
            Assert.Equal(TileCollision.Impassable, level.GetCollision(32, 7));  // 'F'
            // The exit is passable even though it has a texture.
            Assert.Equal(TileCollision.Passable, level.GetCollision(47, 7));    // 'X'
        }

        [Fact]
        public void LoadingStopsOnUnevenRowsAnUnknownTileAndASecondExit()
        {
            fixture.Reset();

            // Each bad layout goes through the same level document, so only the layout file
            // differs between the three cases.
            Exception uneven = Assert.Throws<Exception>(() => Load("test_uneven"));
            Assert.Contains("line 2 ", uneven.Message);
            NotSupportedException unknown = Assert.Throws<NotSupportedException>(() => Load("test_unknown"));
            // The message quotes the unknown character and the position where it was found.
            Assert.Contains("'?' at position 2, 0", unknown.Message);
            NotSupportedException exits = Assert.Throws<NotSupportedException>(() => Load("test_twoexits"));
            Assert.Contains("one exit", exits.Message);
        }

        /// <summary>
        /// Builds a Level straight from a level document naming the given layout, no enemy layout
        /// and 80 by 80 tiles, with the game's current player list.
        /// </summary>
        private Level Load(string layout)
        {
            string xml = "<level><title>Test</title><layoutfile>" + layout + "</layoutfile>"
                + "<enemylayoutfile>none</enemylayoutfile><tiles width=\"80\" height=\"80\" /></level>";
            // The stream is disposed as soon as the constructor returns, so the Level must have
            // read all it needs by then.
            using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                return new Level(fixture.Game, stream, "test", fixture.Game.PlayerIndexList, true);
        }
    }
}
