/*
 * Lays out and runs the in-game heads-up display: a minimap anchored flush to the bottom-right
 * corner of the title-safe area, and a text overlay bound to the level's granny. Each Update and
 * Draw is forwarded to both, map first.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;


namespace OctogenarianVIP
{
    class HUDManager : DrawableGameComponent
    {
        private MiniMap map;
        private GrannyText grannyText;


        public HUDManager(Game game, Level level)
            : base(game)
        {
            //this game component draws the minimap at the bottomright

            //draws inside the title safe area of the window
            Rectangle bounds = Game.GraphicsDevice.Viewport.TitleSafeArea;

            int width, height;

            //finds reduction/enlargment scale factor
            if (level.LevelBounds.Height <= level.LevelBounds.Width)
            {
                // Each side is sized from the level's aspect ratio: the longer side takes a
                // fifteenth of the safe area, but at least 300 pixels. E.g. a safe width of 1152
                // gives 76, which is raised to 300, and a 4000x2000 level then gets height
                // 300*2000/4000 = 150.
                width = Math.Max((int)(bounds.Width / 15f), 300);
                height = width * level.LevelBounds.Height / level.LevelBounds.Width;
            }
            else
            {
                height = Math.Max((int)(bounds.Height / 15f), 300);
                width = height * level.LevelBounds.Width / level.LevelBounds.Height;
            }

            map = new MiniMap(game,level,new Rectangle(bounds.X + bounds.Width - width ,bounds.Y + bounds.Height - height, width, height));
            grannyText = new GrannyText(game, level.granny);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            //draws the minimap
            map.Draw(gameTime);
            //draws the grannytext
            grannyText.Draw(gameTime);

        }

        public override void Update(GameTime gameTime)
        {
            //updates map and text
            map.Update(gameTime);
            grannyText.Update(gameTime);
        }
    
    }
}
