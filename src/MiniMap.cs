/*
 * Draws a scaled-down picture of the level: a colored rectangle for each tile, with the exit
 * marked, plus markers for the granny and each player. The tile rectangles and colors are worked
 * out once in the constructor from the level's tile grid, so later tile changes are not shown. The
 * character markers are recomputed on every Draw from current positions. Draw adds sprites to the
 * game's shared SpriteBatch and leaves Begin and End to the caller.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
namespace OctogenarianVIP
{
    class MiniMap : DrawableGameComponent
    {
        //just some colors for everything
        private static readonly Color COLOR_BG = Color.Transparent;
        private static readonly Color COLOR_PASSABLE = Color.LightGray;
        private static readonly Color COLOR_IMPASSABLE = Color.Black;
        private static readonly Color COLOR_PLATFORM = Color.Red;
        private static readonly Color COLOR_GRANNY = Color.Yellow;
        private static readonly Color COLOR_PLAYER = Color.Green;
        private static readonly Color COLOR_EXIT = Color.Blue;

        //declare lots of variables
        private Granny granny;
        private List<Player> players = new List<Player>();
        /// <summary>
        /// Indexed [column, row]: dimension 0 runs across the level and dimension 1 down it, and
        /// both draw grids use the same layout.
        /// </summary>
        private Tile[,] tileGrid;
        private Rectangle[,] tileDrawGrid;
        private Color[,] colorDrawGrid;

        private Rectangle minimapBounds;
        private SpriteBatch spriteBatch;
        private Texture2D textureBlank;
        private Level level;

        private Point exitPoint;
        /// <summary>
        /// Minimap pixels per tile row and per column, kept as exact fractions; the rounded-up
        /// integer sizes below are what each tile rectangle actually uses.
        /// </summary>
        private double rowHeight;
        private double colWidth;
        private int rowIntHeight;
        private int colIntWidth;

        public MiniMap(Game game, Level level, Rectangle bounds)
            : base(game) 
        {
            //get level's tiles
            this.level = level;
            tileGrid = level.TileGrid;
            // Keeps the level's granny and player list, whose Position and Bounds are read at draw
            // time.
            granny = level.granny;
            players = level.PlayerList;
            //save sizes of things
            minimapBounds = bounds;
            // One blank texture, tinted by each draw's color, serves for every rectangle.
            textureBlank = this.Game.Content.Load<Texture2D>("Textures\\General\\blank");
            exitPoint = level.exitTilePoint;

            //declare size
            int rows = tileGrid.GetLength(1);
            int cols = tileGrid.GetLength(0);

            //get pixelworth of each tile
            rowHeight = ((double)minimapBounds.Height / rows);
            colWidth = ((double)minimapBounds.Width / cols);
            // Example: a 200-pixel-wide map over 60 columns gives colWidth 3.33 and colIntWidth 4;
            // column 6 starts at 20 and column 7 at Round(23.33) = 23, so at 4 pixels wide they
            // overlap by one pixel instead of leaving a gap.
            rowIntHeight = (int)(Math.Ceiling(rowHeight));
            colIntWidth = (int)(Math.Ceiling(colWidth));

            //declare grids
            tileDrawGrid = new Rectangle[cols, rows];
            colorDrawGrid = new Color[cols, rows];

            //for the whole minimap, 
            for (int row = 0; row < tileGrid.GetLength(1); row++)
            {
                //for the whole level
                for (int col = 0; col < tileGrid.GetLength(0); col++)
                {
                    Color color = Color.Transparent;
                    //declare bounds of the minimap tile
                    tileDrawGrid[col, row] =
                        new Rectangle(
                        minimapBounds.X + (int)(Math.Round(col * colWidth)),
                        minimapBounds.Y + (int)(Math.Round(row * rowHeight)),
                        colIntWidth,
                        rowIntHeight);

                    //check what collider tile type is there and create colors
                    if (col == exitPoint.X && row == exitPoint.Y)
                    {
                        color = COLOR_EXIT;
                    }
                    else
                    {
                        switch (tileGrid[col, row].Collision)
                        {
                            case TileCollision.Impassable:
                                color = COLOR_IMPASSABLE;
                                break;
                            case TileCollision.Platform:
                                color = COLOR_PLATFORM;
                                break;
                            case TileCollision.Passable:
                                color = COLOR_PASSABLE;
                                break;
                            // Any other collision value stays invisible.
                            default:
                                color = Color.Transparent;
                                break;
                        }
                    }
                    colorDrawGrid[col, row] = color;
                }
            }
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            // in case someone changes it, get current one
            spriteBatch = Game.Services.GetService(typeof(SpriteBatch))
                as SpriteBatch;

            //draw the blank minimap background
            spriteBatch.Draw(textureBlank, minimapBounds, COLOR_BG);

            //draw in all the colors
            for(int row = 0; row < tileGrid.GetLength(1); row++)
            {
                for (int col = 0; col < tileGrid.GetLength(0); col++)
                {
                    spriteBatch.Draw(textureBlank,
                        tileDrawGrid[col, row], colorDrawGrid[col, row]);
                }
            }

            //draw in the granny
            double sizeXScaleFactor = colWidth / Tile.Width;
            double sizeYScaleFactor = rowHeight / Tile.Height;
            int characterX = (int)
                (granny.Bounds.Width * sizeXScaleFactor);
            int characterY = (int)
                (granny.Bounds.Height * sizeYScaleFactor);
            int spriteX = (int)(granny.Position.X * sizeXScaleFactor);
            int spriteY = (int)(granny.Position.Y * sizeYScaleFactor);

            Rectangle grannyRect = new Rectangle(
                minimapBounds.X + spriteX,
                minimapBounds.Y + spriteY,
                characterX,
                characterY);
            spriteBatch.Draw(textureBlank,
                grannyRect, COLOR_GRANNY);

            //draw in the players
            foreach (Player player in players)
            {
                characterX = (int)
                    (player.Bounds.Width * sizeXScaleFactor);
                characterY = (int)
                    (player.Bounds.Height * sizeYScaleFactor);
                spriteX = (int)(player.Position.X * sizeXScaleFactor);
                spriteY = (int)(player.Position.Y * sizeYScaleFactor);

                Rectangle playerRect = new Rectangle(
                    minimapBounds.X + spriteX,
                    minimapBounds.Y + spriteY,
                    characterX,
                    characterY);
                spriteBatch.Draw(textureBlank,
                    playerRect, COLOR_PLAYER);
            }
        }

        /// <summary>
        /// Nothing is kept between frames except what Draw reads fresh from the characters.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
        }
    }
}
