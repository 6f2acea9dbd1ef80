/*
 * Checks the shared game's starting state from the fixture: a 1280×720 viewport, exactly one first
 * screen that is an intro screen, a music manager, values read from the player, granny and enemy
 * templates, and the title of level 0.
 */
using System.Linq;
using OctogenarianVIP;
using Xunit;

namespace OctogenarianVIP.Tests
{
    /// <summary>
    /// Tests in the "Game" collection get the same fixture instance.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        private readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void OneFrameLoadsTheTemplatesTheLevelListAndTheIntroScreen()
        {
            OctogenarianVIPGame game = fixture.Game;

            Assert.Equal(1280, game.GraphicsDevice.Viewport.Width);
            Assert.Equal(720, game.GraphicsDevice.Viewport.Height);
            // Assert.Single fails unless exactly one first screen was recorded.
            Assert.IsType<IntroScreen>(Assert.Single(fixture.FirstScreens));
            Assert.NotNull(game.musicManager);
            Assert.Equal(3000, game.playerTemplate.speed);
            Assert.Equal(200, game.grannyTemplate.health);
            Assert.Equal("Pebble", game.EnemyTemplates["Basic"].projectile.name);
            Assert.Equal("Sunday Stroll", game.LoadLevel(0).title);
        }
    }
}
