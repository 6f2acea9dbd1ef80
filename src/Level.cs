using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
using System.Xml;

namespace OctogenarianVIP
{
    /// <summary>
    /// Manages all the entities and logic involved with game play.
    /// </summary>
    public class Level : GameComponent
    {
        #region Constants

        /// <summary>
        /// Layout files are looked up here by the "layoutfile" name from the level XML, with ".txt"
        /// appended in LoadTiles.
        /// </summary>
        private readonly String DIR_LEVEL_LAYOUTS = "Content\\Levels\\TileLayouts\\";
        private readonly String DIR_TILES = "Tiles\\";
        /// <summary>
        /// Enemy files are looked up here by the "enemylayoutfile" name from the level XML, with
        /// ".xml" appended in LoadEnemies.
        /// </summary>
        private readonly String DIR_ENEMY_LAYOUTS = "Content\\Levels\\EnemyLayouts\\";
        /// <summary>
        /// Marks that no exit tile has been read yet. LoadExitTile compares against it to allow
        /// only one exit per level.
        /// </summary>
        private static readonly Point InvalidPosition = new Point(-1, -1);
        private const int EntityLayer = 2;

        const string TEXT_WINNING = "WINNING, DUH!";
        const string TEXT_LOSING = "YOU LOSE!";
        const string TEXT_GRANNY_DIED = "GRANNY HAS BEEN KILLED!";
        const string TEXT_ALL_DEAD = "ALL PLAYERS HAVE BEEN KILLED!";

        #endregion

        #region Fields

        /// <summary>
        /// Stays at InvalidPosition when the layout has no 'X' tile. GetTileBounds then yields a
        /// rectangle outside the grid, so the exit test can never pass.
        /// </summary>
        internal Point exitTilePoint = InvalidPosition;

        private List<Player> playerList = new List<Player>();

        /// <summary>
        /// Level editor needs to access the contents of the list in package from level editor.
        /// </summary>
        internal List<Player> PlayerList
        {
            get { return playerList; }
        }

        List<Enemy> enemyList = new List<Enemy>(); 
        List<Projectile> playerProjList = new List<Projectile>();
        List<Projectile> enemyProjList = new List<Projectile>();
        List<Tile> tileList = new List<Tile>();
        List<Cookie> cookieList = new List<Cookie>();
        List<Pop> popList = new List<Pop>();

        protected Tile[,] tileGrid;
        public Rectangle levelViewBounds;
        private String backgroundPrim = "";
        private String backgroundSec = "";
        private String backgroundDir = "Textures/Background/";
        public String title = "";
        private String levelSong = "";
        private String layoutFile = "";
        private String enemyLayoutFile = "";

        private Vector2 start;

        private TimeSpan timeRemaining;
        /// <summary>
        /// Delay between reaching a win or loss and raising LevelFinished. It only counts down
        /// while decisionPoint is set.
        /// </summary>
        private TimeSpan endGameTimer = new TimeSpan(0, 0, 0, 3);
        /// <summary>
        /// How long the level title stays on screen. Draw counts it down, not Update.
        /// </summary>
        private TimeSpan introTextTimer = new TimeSpan(0, 0, 0, 3);

        private short tileWidth = -1;
        private short tileHeight = -1;
        private short pointsPerSecond = -1;

        /// <summary>
        /// The fixed seed makes random tile variants come out the same on every load of a layout,
        /// as long as tiles are read in the same order.
        /// </summary>
        private Random random = new Random(23425);
        
        private Boolean displayMap = true;
        
        /// <summary>
        /// Whether or not the level is being used for a cut scene
        /// </summary>
        protected Boolean isCutScene;

        /// <summary>
        /// Never assigned, so these stay 0. Any "enemy" element overwrites them.
        /// </summary>
        private readonly int ENEMY_DEF_X;
        private readonly int ENEMY_DEF_Y;
        readonly String ENEMY_DEF_TYPE = "Basic";

        readonly int ENEMY_DEF_HEALTH = 100;
        readonly int ENEMY_DEF_ENERGY = 100;

        /// <summary>
        /// String containing text that will be drawn in the decision point
        /// </summary>
        private String decisionText = "";

        internal Granny granny;

        #region Getters and Setters

        /// <summary>
        /// Returns the <see cref="Level.tileGrid">tileGrid</see>
        /// </summary>
        internal Tile[,] TileGrid
        {
            get { return tileGrid; }
        }

        internal bool IsCutScene
        {
            get { return isCutScene; }
            set { isCutScene = value; }
        }

        /// <summary>
        /// Gets the time remaining.
        /// </summary>
        public TimeSpan TimeRemaining
        {
            get { return timeRemaining; }
        }

        public Boolean IsLoading
        {
            get { return loadingLevel; }
        }

        /// <summary>
        /// Width of level measured in tiles.
        /// </summary>
        public int TileGridWidth
        {
            get { return tileGrid.GetLength(0); }
        }

        /// <summary>
        /// Height of the level counted in tiles.
        /// </summary>
        public int TileGridHeight
        {
            get { return tileGrid.GetLength(1); }
        }

        public Rectangle LevelViewBounds
        {
            get { return levelViewBounds; }
        }

        public Rectangle LevelBounds
        {
            get { return levelBounds; }
        }

        public Boolean WinningDuh
        {
            get { return winningDuh; }
        }

        /// <summary>
        /// True if end game timer is at 0
        /// </summary>
        public Boolean LevelFinished
        {
            get { return levelFinished; }
        }

        #endregion

        #endregion

        #region Initialization

        /// <summary>
        /// Constructs a new level.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="fileStream">A stream containing the tile data.</param>
        public Level(OctogenarianVIPGame game, Stream fileStream, String levelFile, List<PlayerIndex> playerIndexList)
            : this(game, fileStream, levelFile, playerIndexList, false) { }

        /// <summary>
        /// Constructs a new level.
        /// </summary>
        /// <param name="game"></param>
        /// <param name="fileStream">A stream containing the tile data.</param>
        /// <param name="isCutScene">Whether or not the level is being used for a cut scene</param>
        public Level(OctogenarianVIPGame game, Stream fileStream, String levelFile, List<PlayerIndex> playerIndexList, Boolean isCutScene)
            : base(game)
        {
            // Stored in the typed field so templates and the music manager can be reached without
            // casting Game.
            this.game = game;
            this.IsCutScene = isCutScene;

            // Assigns the view of the Level to the current screen size
            levelViewBounds = new Rectangle(0, 0, game.GraphicsDevice.Viewport.Width, game.GraphicsDevice.Viewport.Height);

            // Reported through IsLoading until the constructor reaches its end.
            loadingLevel = true; // It's true by default

           
            // Load the level.
            LoadLevel(fileStream, levelFile);

            // Granny must exist before InitPlayers, because each player stores a reference to her.
            InitGranny();
            
            // Initialize the player type (named playerTemplate) here.
            InitPlayers(playerIndexList);

            // Also sets Tile's size, which LoadEnemies uses to turn tile coordinates into
            // positions.
            LoadTiles();
            
            // Setup background.
            InitBackground();

            // Needs tileGrid from LoadTiles. For example, 100 by 15 tiles of 32 by 32 pixels gives
            // a 3200 by 480 level.
            levelBounds = new Rectangle(0, 0, TileGridWidth * tileWidth, TileGridHeight * tileHeight);
            
            LoadEnemies();

            // Load background music if this is not a cut scene
            if (!IsCutScene)
            {
                game.musicManager.loadGameplaySong(levelSong);
            }

            // Fonts must be loaded before the first Draw, which measures the title with them.
            titleFont = this.Game.Content.Load<SpriteFont>(@"Fonts\leveltitle");
            decisionFont = this.Game.Content.Load<SpriteFont>(@"Fonts\decision");

            loadingLevel = false;

            // Only initialize when not in cut scene so that it won't be initialized during the level editor
            if (!IsCutScene)
            {
                // The HUD exists only outside cut scenes. Draw and Update skip it while it is
                // null.
                HUD = new HUDManager(game, this);
            }
        }

        protected void InitBackground()
        {
            bg = new Background(Game, backgroundDir + backgroundPrim, backgroundDir + backgroundSec);
        }

        protected void InitPlayers(List<PlayerIndex> playerIndexList)
        {
            // One Player is made per index, in list order, whether or not a gamer is signed in on
            // that index.
            foreach (PlayerIndex i in playerIndexList)
            {
                SignedInGamer gamer = null;

                // Any failure here leaves gamer null, and the player is still created. The sign-in
                // prompt is shown only when the Guide is not already visible.
                try
                {
                    gamer = SignedInGamer.SignedInGamers[i];

                    if (gamer == null && !Guide.IsVisible)
                    {
                        Guide.ShowSignIn(4, false);
                        gamer = SignedInGamer.SignedInGamers[i];
                    }
                }
                catch (Exception)
                {
                }

                // Gravity and inertia come from the "movement" element that LoadLevel read.
                Player player = new Player(Game, Vector2.Zero, Primate.DEFAULT_MAX_HEALTH, Primate.DEFAULT_MAX_ENERGY, gravity,
                                           inertia, gamer, i);
                // Create new players from the template to take in new creatures.
                player.setTemplate(game.playerTemplate);

                player.CurrGranny = granny;
                playerList.Add(player);
            }
        }

        protected void InitGranny()
        {
            // Uses the gravity and inertia from LoadLevel, so it has to follow that call.
            granny = new Granny(Game, Vector2.Zero, Primate.DEFAULT_MAX_HEALTH, Primate.DEFAULT_MAX_ENERGY, gravity, inertia);
            // Initialize granny with a template
            granny.setTemplate(game.grannyTemplate);
        }

        /// <summary>
        /// Loads a tile map from a file. The first line of the file defines the schema to use.
        /// </summary>
        /// <param name="fileStream">A stream containing the tile map.</param>
        public void LoadLevel(Stream fileStream, String levelFile)
        {
            // Reads the level description XML. Elements the switch does not name are ignored.
            XmlReader reader = XmlReader.Create(fileStream);

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            switch (reader.Name)
                            {
                                case "title":
                                    // Steps into the element's text node. An empty element would
                                    // leave the title as the value of whatever node is read next.
                                    reader.Read();
                                    title = reader.Value;
                                    break;
                                case "song":
                                    reader.Read();
                                    levelSong = reader.Value;
                                    break;
                                case "enemylayoutfile":
                                    reader.Read();
                                    enemyLayoutFile = reader.Value;
                                    break;
                                case "layoutfile":
                                    reader.Read();
                                    layoutFile = reader.Value;
                                    break;
                                case "background":
                                    // GetAttribute returns null for a missing attribute, so a
                                    // missing background name reaches InitBackground as null.
                                    backgroundPrim = reader.GetAttribute("primary");
                                    backgroundSec = reader.GetAttribute("secondary");
                                    break;
                                case "tiles":
                                    // Convert.ToInt16 turns a missing (null) attribute into 0,
                                    // which would make tiles and levelBounds zero-sized.
                                    tileWidth = Convert.ToInt16(reader.GetAttribute("width"));
                                    tileHeight = Convert.ToInt16(reader.GetAttribute("height"));
                                    break;
                                case "pointspersecond":
                                    reader.Read();
                                    pointsPerSecond = Convert.ToInt16(reader.Value);
                                    break;
                                case "movement":
                                    // A missing attribute converts to 0.0.
                                    gravity = Convert.ToDouble(reader.GetAttribute("gravity"));
                                    inertia = Convert.ToDouble(reader.GetAttribute("inertia"));
                                    break;

                            }
                        }
                        break;
                }
            }
        }

        public void LoadEnemies()
        {
            // Must run after LoadTiles, since enemy positions are scaled by Tile.Width and
            // Tile.Height, which LoadTiles sets.
            using Stream fileStream = TitleContainer.OpenStream(DIR_ENEMY_LAYOUTS + enemyLayoutFile + ".xml");

            using XmlReader reader = XmlReader.Create(fileStream);

            while (reader.Read())
            {
                // These defaults are reset on every node read. They only matter for nodes that are
                // not an "enemy" element.
                String type = ENEMY_DEF_TYPE;
                int tileX = ENEMY_DEF_X;
                int tileY = ENEMY_DEF_Y;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            switch (reader.Name)
                            {
                                case "enemylist":
                                    break;
                                case "enemy":
                                    type = reader.GetAttribute("name");
                                    tileX = Convert.ToInt16(reader.GetAttribute("xTile"));
                                    tileY = Convert.ToInt16(reader.GetAttribute("yTile"));
                                    EnemyTemplate template;
                                    // For an unknown name, TryGetValue leaves template null, and
                                    // that null is passed on to Enemy.
                                    game.EnemyTemplates.TryGetValue(type, out template);
                                    Enemy enemy;
                                    // Converts tile coordinates to world pixels. For example, tile
                                    // (5, 3) with 32 by 32 tiles becomes (160, 96).
                                    enemy = new Enemy(this.Game, new Vector2(tileX * Tile.Width, tileY * Tile.Height), gravity,
                                        inertia, template);
                                    enemy.setTemplate(template); // Initialize enemy with a template.
                                    enemyList.Add(enemy);
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Draws a level.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            // The background is drawn first, so everything after it appears on top.
            bg.Draw(gameTime);            

            // Draw only issues calls; Begin and End on this SpriteBatch must be handled by the
            // caller.
            spriteBatch = Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;

            // Draw the tiles.
            for (int y = 0; y < TileGridHeight; ++y)
            {
                for (int x = 0; x < TileGridWidth; ++x)
                {
                    // If there is a visible tile in that position
                    Texture2D texture = tileGrid[x, y].Texture;
                    if (texture != null)
                    {
                        // Draw it in screen space.
                        Rectangle tilePos = new Rectangle((int)(x * Tile.Size.X - levelViewBounds.X), (int)(y * Tile.Size.Y - levelViewBounds.Y), Tile.Width, Tile.Height);
                        spriteBatch.Draw(texture, tilePos, Color.White);
                    }
                }
            }

            // Draw order sets layering: players, then enemies, granny, projectiles and
            // collectibles, and finally the text and HUD on top.
            foreach (Player player in playerList)
            {
                player.Draw(gameTime);
            }

            foreach (Enemy enemy in enemyList)
            {
                enemy.Draw(gameTime);
            }

            granny.Draw(gameTime);

            foreach (Projectile p in playerProjList)
            {
                p.Draw(gameTime);
            }

            foreach (Projectile p in enemyProjList)
            {
                p.Draw(gameTime);
            }

            foreach (Cookie cookie in cookieList)
            {
                cookie.Draw(gameTime);
            }

            foreach (Pop pop in popList)
            {
                pop.Draw(gameTime);
            }

            // Draw Intro text when level starts.
            Viewport viewport = Game.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            if (introTextTimer.TotalMilliseconds > 0)
            {
                // Counts down per drawn frame. The title therefore disappears after about three
                // seconds of drawing, not of updating.
                introTextTimer = introTextTimer.Subtract(gameTime.ElapsedGameTime);
                Vector2 titleSize = titleFont.MeasureString(title);
                Vector2 titlePosition = (viewportSize - titleSize) / 2;
                // Centred horizontally only; the Y position is fixed near the top of the screen.
                titlePosition.Y = 50f;

                spriteBatch.DrawString(titleFont, title, titlePosition, Color.Red);
            }

            if (decisionPoint) // If level has reached decision point, draw text that says you won or lose
            {
                Vector2 decisionStringSize = decisionFont.MeasureString(decisionText);
                Vector2 decisionStringPosition = (viewportSize - decisionStringSize) / 2;
                decisionStringPosition.Y = 50f;
                spriteBatch.DrawString(decisionFont, decisionText, decisionStringPosition, Color.Red);
            }

            // Toggled by toggleHud. It is also skipped in cut scenes, where HUD is null.
            if (HUD != null && displayMap)
            {
                HUD.Draw(gameTime);
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Updates all objects in the world.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // If level has not reached decision point, update entities as usual
            if (!decisionPoint)
            {
                // Update Background Music
                if (!IsCutScene)
                {
                    game.musicManager.playGameplaySong(SongType.Gameplay);
                }

                              
                // Update all entities.
                foreach (Player player in playerList)
                {
                    // Players update before camera movement. The scroll below reacts to this
                    // frame's new positions.
                    player.Update(gameTime, levelViewBounds, this);
                }

                // Dead enemies are collected first and removed after the loop, because changing a
                // List inside its own foreach throws.
                List<Enemy> enemyListSubSet = new List<Enemy>();
                foreach (Enemy enemy in enemyList)
                {
                    enemy.Update(gameTime, levelViewBounds, this);

                    // Remove dead enemies from enemyList when they finish dying
                    if (!enemy.isAlive && enemy.dyingTimer.TotalMilliseconds <= 0)
                    {
                        enemyListSubSet.Add(enemy);
                    }
                }
                // Remove dead enemies from enemyList when they finish dying
                foreach (Enemy dyingEnemy in enemyListSubSet)
                {
                    enemyList.Remove(dyingEnemy);
                }

                granny.Update(gameTime, levelViewBounds, this);

                // One buffer serves both projectile lists. It is cleared between them so player
                // projectiles are not removed from the enemy list.
                List<Projectile> projectileListSubSet = new List<Projectile>();

                foreach (Projectile p in playerProjList)
                {
                    p.Update(gameTime, levelViewBounds, this);

                    // When projectiles are finished being used, remove them from the list (when? (recentPosition - startPos == range || projectile isn't visible))
                    if (p.Finished)
                    {
                        projectileListSubSet.Add(p);
                    }
                }

                foreach (Projectile p in projectileListSubSet)
                {
                    playerProjList.Remove(p);
                }

                projectileListSubSet.Clear();

                foreach (Projectile proj in enemyProjList)
                {
                    proj.Update(gameTime, levelViewBounds, this);

                    // When projectiles are finished being used, remove them from the list (when? (recentPosition - startPos == range || projectile isn't visible))
                    if (proj.Finished)
                    {
                        projectileListSubSet.Add(proj);
                    }
                }

                foreach (Projectile p in projectileListSubSet)
                {
                    enemyProjList.Remove(p);
                }

                foreach (Cookie cookie in cookieList)
                {
                    cookie.Update(gameTime);
                }

                foreach (Pop pop in popList)
                {
                    pop.Update(gameTime);
                }

                Boolean moveScreen_left = false;
                Boolean moveScreen_top = false;

                Boolean moveScreen_right = false;
                Boolean moveScreen_bottom = false;

                // Figure out screen movement.
                Viewport currentView = Game.GraphicsDevice.Viewport;

                float popupSpeedLeft = 0;
                float popupSpeedTop = 0;
                float popupSpeedRight = 0;
                float popupSpeedBottom = 0;


                List<Collideable> collideableList = new List<Collideable>();
                foreach (Player player in playerList)
                {
                    collideableList.Add(player);
                }
                // In cut scenes there may be no players steering, so granny is added to the
                // characters the camera follows.
                if (IsCutScene) collideableList.Add(granny);


                // If granny has a leader, he should always be in her sights.
                Player leader = granny.Leader;
                if (leader != null)
                {
                    foreach (Player player in playerList)
                    {
                        // Players flagged NoPlaceLikeHome that are entirely outside the view are
                        // moved onto the leader, so the camera never has to choose between them.
                        if (player != leader && player.NoPlaceLikeHome)
                        {
                            Rectangle bounds = player.Bounds;
                            if (bounds.Right <= levelViewBounds.Left ||
                                bounds.Left >= levelViewBounds.Right ||
                                bounds.Top >= levelViewBounds.Bottom ||
                                bounds.Bottom <= levelViewBounds.Top)
                            {
                                player.Position = leader.Position;
                            }
                        }
                    }
                }

                
                Boolean leaderMoveL = false;
                Boolean leaderMoveR = false;
                Boolean leaderMoveU = false;
                Boolean leaderMoveD = false;

                foreach (Collideable c in collideableList)
                {
                    Boolean isLeader = (c == granny.Leader);
                    Boolean hasLeader = (leader != null);
                    Rectangle cBounds = c.Bounds;

                    // Scrolling starts once a character's X is within four of its own widths of
                    // the right edge. For a 32-pixel-wide character, that is 128 pixels from the
                    // edge.
                    if (c.Position.X >= levelViewBounds.Right - cBounds.Width * 4)
                    {
                        if (isLeader) leaderMoveR = true;
                        moveScreen_right = true;

                        float speedRight = c.Velocity.X;
                        // Count the dude's width NOT to pop up screen if he has just stepped into new screen.
                        if (c.Position.X >= levelViewBounds.Right)
                        {
                            if (!hasLeader || isLeader)
                            {
                                // Overshoot past the edge is turned into a speed that moveScreen
                                // multiplies back by the same elapsed time. For example, 10 pixels
                                // over at 1/60 s becomes 600 px/s, which is 10 pixels of scroll in
                                // one frame.
                                speedRight += (c.Position.X + cBounds.Width - levelViewBounds.Right) / (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        // Autoscroll is too fast for a character with another character off screen to the left.
                        if (speedRight > popupSpeedRight)
                        {
                            // The speed with the largest magnitude wins. A follower only counts
                            // while within one view width of the leader, so the camera is not
                            // dragged away from the leader.
                            if (!hasLeader || isLeader || Math.Abs(c.Bounds.Right - leader.Bounds.Left) <= levelViewBounds.Width)
                            {
                                popupSpeedRight = speedRight;
                            }
                        }
                    }

                    if (c.Position.X <= levelViewBounds.Left + cBounds.Width * 4)
                    {
                        if (isLeader) leaderMoveL = true;
                        moveScreen_left = true;

                        float speedLeft = c.Velocity.X;
                        // Count the dude's width NOT to pop up screen if he has just stepped to left.
                        if (c.Position.X <= levelViewBounds.Left)
                        {
                            if (!hasLeader || isLeader)
                            {
                                // The result is negative: the overshoot to the left becomes a
                                // leftward speed.
                                speedLeft += (c.Position.X - levelViewBounds.Left) / (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        // Autoscroll is too fast for a character with another character off screen to the left.
                        if (speedLeft < popupSpeedLeft)
                        {
                            if (!hasLeader || isLeader || Math.Abs(leader.Bounds.Right - c.Bounds.Left) <= levelViewBounds.Width)
                            {
                                popupSpeedLeft = speedLeft;
                            }
                        }
                    }

                    // Vertical thresholds are two character heights, tighter than the four widths
                    // used horizontally.
                    if (c.Position.Y <= levelViewBounds.Top + cBounds.Height * 2)
                    {
                        if (isLeader) leaderMoveU = true;
                        moveScreen_top = true;

                        float speedTop = c.Velocity.Y;
                        // Autoscroll is too fast for a character with another character off screen to the left.
                        if (c.Position.Y <= levelViewBounds.Top)
                        {
                            if (!hasLeader || isLeader)
                            {
                                speedTop += (c.Position.Y - levelViewBounds.Top) / (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        // Autoscroll is too fast for a character with another character off screen to the left.
                        if (speedTop < popupSpeedTop)
                        {
                            if (!hasLeader || isLeader || Math.Abs(leader.Bounds.Bottom - c.Bounds.Top) <= levelViewBounds.Height)
                            {
                                popupSpeedTop = speedTop;
                            }
                        }
                    }

                    if (c.Position.Y >= levelViewBounds.Bottom - cBounds.Height * 2)
                    {
                        if (isLeader) leaderMoveD = true;
                        moveScreen_bottom = true;

                        float speedBottom = c.Velocity.Y;
                        // Count the dude's width NOT to pop up screen if he has just stepped to left.
                        if (c.Position.Y >= levelViewBounds.Bottom)
                        {
                            if (!hasLeader || isLeader)
                            {
                                speedBottom += (c.Position.Y + cBounds.Height - levelViewBounds.Bottom) / (float)gameTime.ElapsedGameTime.TotalSeconds;
                            }
                        }
                        // Autoscroll is too fast for a character with another character off screen to the left.
                        if (speedBottom > popupSpeedBottom)
                        {
                            // Same rule as the other edges: a follower more than a view height
                            // from the leader does not set the downward speed.
                            if (hasLeader && !isLeader && Math.Abs(c.Bounds.Bottom - leader.Bounds.Top) > levelViewBounds.Height)
                            {
                                continue;
                            }
                            popupSpeedBottom = speedBottom;
                        }
                    }
                } // End of for-each


                // Move screen not up and left simultaneously
                // (else it'll jump in screen and pop up where it shouldn't be popped up).
                // Left/Right is dominating here because it's commonly used in games.
                float popupSpeed = 0;
                int popupDir = 0;
                // When characters sit at both edges, the side the leader is pushing toward wins,
                // with left tested first. No side is chosen once the view already touches that
                // level edge.
                if (moveScreen_left && (!moveScreen_right || leaderMoveL) && levelViewBounds.Left > levelBounds.Left)
                {
                    popupSpeed = popupSpeedLeft;
                    popupDir = -1;
                }
                else if (moveScreen_right && (!moveScreen_left || leaderMoveR) && levelViewBounds.Right < levelBounds.Right)
                {
                    popupSpeed = popupSpeedRight;
                    popupDir = 1;
                }
                float popupSpeedVertical = 0;
                int popupDirVertical = 0;
                if (moveScreen_top && (!moveScreen_bottom || leaderMoveU) && levelViewBounds.Top > levelBounds.Top)
                {
                    popupSpeedVertical = popupSpeedTop;
                    popupDirVertical = -1;
                }
                else if (moveScreen_bottom && (!moveScreen_top || leaderMoveD) && levelViewBounds.Bottom < levelBounds.Bottom)
                {
                    popupSpeedVertical = popupSpeedBottom;
                    popupDirVertical = 1;
                }

                // Position viewpoint after moving screen
                moveScreen(gameTime, popupDir, popupDirVertical, popupSpeed, popupSpeedVertical);

                // Recalculate bounds of all main characters (that could have shifted if screen has moved).
                // Also update their previousBottom coordinate.
                foreach (Player player in playerList)
                {
                    // Bounds are relative to the view, so they must be rebuilt after the view
                    // moves. The previous bottom is then stored for the next frame's collision
                    // checks.
                    player.UpdateBounds(levelViewBounds);
                    player.previousBottom = player.Bounds.Bottom;
                }

                foreach (Enemy enemy in enemyList)
                {
                    enemy.UpdateBounds(levelViewBounds);
                    enemy.previousBottom = enemy.Bounds.Bottom;
                }

                granny.UpdateBounds(levelViewBounds);
                granny.previousBottom = granny.Bounds.Bottom;

                foreach (Player p in playerList)
                {
                    // Kill or KO enemies that are in attack range if player is attacking
                    if (p.IsAttacking)
                    {
                        // Every enemy overlapping an attacking player takes that player's
                        // strength, once per frame, for as long as the attack lasts.
                        foreach (Enemy enemy in enemyList)
                        {
                            if (Helper.collides(p, enemy))
                            {
                                enemy.ApplyAttack(p.Strength);
                            }
                        }
                    }

                    foreach (Projectile proj in enemyProjList)
                    {
                        if (Helper.collides(p, proj))
                        {
                            p.ApplyAttack(proj.strength);
                        }
                    }
                }

                // Granny is hit once a frame, and only by projectiles no player is touching.
                foreach (Projectile proj in enemyProjList)
                {
                    if (Helper.collides(granny, proj) && !playerList.Exists(p => Helper.collides(p, proj)))
                    {
                        granny.ApplyAttack(proj.strength);
                    }
                }


                // Tile bounds are relative to the view, so the exit centre is recomputed after the
                // camera has moved this frame.
                Point exitTileBoundsCenter = GetTileBounds(exitTilePoint.X, exitTilePoint.Y).Center;


                // level end test
                if (granny.isAlive)
                {
                    if (granny.Bounds.Contains(exitTileBoundsCenter))
                    {
                        // Latched: once set it is never cleared, so leaving the exit afterwards
                        // does not undo it.
                        isGrannyAtExit = true;
                    }
                }
                // Reset every frame. It becomes true if at least one player is alive.
                arePlayersAlive = false;
                foreach (Player player in playerList)
                {
                    if (player.isAlive)
                    {
                        arePlayersAlive = true;
                        break;
                    }
                }

                // if not a cutscene and the end of the lvel has been reached without dying
                if (!IsCutScene)
                {
                    // The win is tested before the loss, so reaching the exit with a living player
                    // wins on that frame.
                    if (isGrannyAtExit && arePlayersAlive)
                    {
                        winningDuh = true;
                        decisionPoint = true;    // Decision point comes here when level ends
                        decisionText = TEXT_WINNING;
                        game.musicManager.playGameplaySong(SongType.Winning);
                    }
                    else if (!arePlayersAlive || !granny.isAlive) // If players or granny are dead, level ends and you lose
                    {
                        winningDuh = false;
                        decisionPoint = true;
                        // A dead granny takes priority over the players' message when both apply.
                        if (!granny.isAlive)
                        {
                            decisionText = TEXT_GRANNY_DIED;
                        }
                        else if (!arePlayersAlive) 
                        {
                            decisionText = TEXT_ALL_DEAD;
                        }
                        else
                        {
                            decisionText = TEXT_LOSING;
                        }
                        game.musicManager.playGameplaySong(SongType.Losing);
                    }

                    if (HUD != null)
                        HUD.Update(gameTime);
                }


            }
            else // If a decision point is reached
            {
                // After a decision, entities are frozen and only this timer advances. Three
                // seconds later LevelFinished becomes true.
                endGameTimer = endGameTimer.Subtract(gameTime.ElapsedGameTime);
                if (endGameTimer.TotalMilliseconds <= 0)
                {
                    levelFinished = true;
                }
            }
        }

        /// <summary>
        /// Moves the <see cref="Level.levelViewBounds">view port</see> based on the direction and speed indicated.
        /// </summary>
        /// <param name="gameTime">The elapsed game time.</param>
        /// <param name="horizontalDir">An integer indicating the horizontal direction to pan.</param>
        /// <param name="verticalDir">An integer indicating the vertical direction to pan.</param>
        /// <param name="horizontalSpeed">The speed at which to pan horizontally.</param>
        /// <param name="verticalSpeed">The speed at which to vertically.</param>
        private void moveScreen(GameTime gameTime, int horizontalDir, int verticalDir, float horizontalSpeed, float verticalSpeed)
        {
            // Use MathHelper Clamp to ensure verticalDir and horizontalDir are either -1, 0 or 1
            horizontalDir = MathHelper.Clamp(horizontalDir, -1, 1);
            // Any larger value is reduced to one step, so only the sign of the direction matters.
            verticalDir = MathHelper.Clamp(verticalDir, -1, 1);

            int popupSpeed;

            // Check horizontal
            if (horizontalSpeed > 0 && horizontalDir > 0 || horizontalSpeed < 0 && horizontalDir < 0)
            {
                if (horizontalSpeed > 0) //Player moving to right, so move screen right a bit
                {
                    // Rounding away from zero makes any nonzero speed move at least one pixel. For
                    // example, 30 px/s at 1/60 s is 0.5, which becomes 1.
                    popupSpeed = (int)Math.Ceiling(horizontalSpeed * gameTime.ElapsedGameTime.TotalSeconds);
                } 
                else // Player moving to left, so move screen left a bit
                {
                    popupSpeed = (int)Math.Floor(horizontalSpeed * gameTime.ElapsedGameTime.TotalSeconds);
                }

                if (popupSpeed < 0) // Move screen left
                {
                    // If it has reached end of the level, set X to the left end of screen
                    if (levelViewBounds.Left + popupSpeed <= levelBounds.Left) 
                    {
                        // Clamped so the view never shows anything left of the level.
                        levelViewBounds.X = levelBounds.Left;
                    }
                    else
                    {
                        levelViewBounds.X += popupSpeed;
                    }            
                }
                else if (popupSpeed > 0) // Move screen right
                {
                    // If it has reached end of the level, set X to the right end of the screen so the right most tile is positioned against the right of the screen
                    if (levelViewBounds.Right + popupSpeed >= levelBounds.Right)
                    {
                        // Clamped so the right edge of the view lines up with the level's right
                        // edge.
                        levelViewBounds.X = levelBounds.Right - levelViewBounds.Width;
                    }
                    else
                    {
                        levelViewBounds.X += popupSpeed;
                    }
                }

                // The background gets only the direction, and only on frames that passed the
                // horizontal check.
                bg.Update(horizontalDir);
            }


            // Check vertical
            if (verticalSpeed > 0 && verticalDir > 0 || verticalSpeed < 0 && verticalDir < 0)
            {
                if (verticalSpeed > 0) // Player moving down, move screen down
                {
                    // Same rounding and clamping as the horizontal case, applied to Y. The
                    // background is not told about vertical scrolling.
                    popupSpeed = (int)Math.Ceiling(verticalSpeed * gameTime.ElapsedGameTime.TotalSeconds);
                }
                else // player moving up, so move screen up
                {
                    popupSpeed = (int)Math.Floor(verticalSpeed * gameTime.ElapsedGameTime.TotalSeconds);
                }

                if (popupSpeed < 0)
                {
                    if (levelViewBounds.Top + popupSpeed <= levelBounds.Top)
                    {
                        levelViewBounds.Y = levelBounds.Top;
                    }
                    else
                    {
                        levelViewBounds.Y += popupSpeed;
                    }
                }
                else if (popupSpeed > 0)
                {
                    if (levelViewBounds.Bottom + popupSpeed >= levelBounds.Bottom)
                    {
                        levelViewBounds.Y = levelBounds.Bottom - levelViewBounds.Height;
                    }
                    else
                    {
                        levelViewBounds.Y += popupSpeed;
                    }
                }
            }
        }

        #endregion

        #region Tile Loading and Setup

        /// <summary>
        /// Loads tiles and calculates the width and height of the level.
        /// </summary>
        public void LoadTiles()
        {

            // Load the level and ensure all of the lines are the same length.
            int width;
            // Each text line is one row of tiles, and each character is one tile.
            List<string> lines = new List<string>();
            String layoutFilePath = DIR_LEVEL_LAYOUTS + layoutFile + ".txt";
            using (Stream fileStream = TitleContainer.OpenStream(layoutFilePath))
            using (StreamReader reader = new StreamReader(fileStream))
            {
                string line = reader.ReadLine();
                width = line.Length;
                while (line != null)
                {
                    lines.Add(line);
                    // Every row must match the first row's length, or loading stops with the row
                    // number.
                    if (line.Length != width)
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", lines.Count));
                    line = reader.ReadLine();
                }
            }

            // Allocate the tile grid.
            tileGrid = new Tile[width, lines.Count];

            // Loop over every tile position,
            Tile.setSize(tileWidth, tileHeight);
            for (int y = 0; y < TileGridHeight; y++)
            {
                for (int x = 0; x < TileGridWidth; x++)
                {
                    // Rows are indexed by y, but the grid is indexed [x, y], so the grid is
                    // column-major relative to the file.
                    char tileType = lines[y][x];

                    tileGrid[x, y] = LoadTile(tileType, x, y);
                }
            }
        }

        /// <summary>
        /// Loads an individual tile's appearance and collision type.
        /// </summary>
        /// <param name="tileType">The tile type character.</param>
        /// <param name="x">The x location of this tile in tile space.</param>
        /// <param name="y">The y location of this tile in tile space.</param>
        /// <returns>The loaded tile.</returns>
        private Tile LoadTile(char tileType, int x, int y)
        {

            switch (tileType)
            {
                // Blank space
                case '.':
                    return new Tile(null, TileCollision.Passable);

                // Exit
                case 'X':
                    return LoadExitTile(x, y);

                // Platform blocks
                case '-':
                    string plat = "Platforms/plat";
                    // Next's upper bound is exclusive, so this picks plat1 to plat8.
                    plat += random.Next(1, 9);
                    return LoadTile(plat, TileCollision.Platform);
                case '~':
                    // Variety tiles are numbered from 0. A count of 2 picks BlockB0 or BlockB1.
                    return LoadVarietyTile("BlockB", 2, TileCollision.Platform);

                // Passable block
                case ':':
                    return LoadVarietyTile("BlockB", 2, TileCollision.Passable);

                // Player 1 start point
                case '1':
                    return LoadStartTile(x, y);

                // Impassable block
                case '#':
                    return LoadVarietyTile("BlockA", 7, TileCollision.Impassable);

                // Cube
                case 'F':
                    string cube = "Cubes/cube";
                    // Picks cube1 to cube13.
                    cube += random.Next(1, 14);
                    return LoadTile(cube, TileCollision.Impassable);

                // Unknown tile type character
                default:
                    // Any character not listed above stops the load, reporting its tile
                    // coordinates.
                    throw new NotSupportedException(String.Format("Unsupported tile type character '{0}' at position {1}, {2}.", tileType, x, y));
            }
        }

        /// <summary>
        /// Creates a new tile with the collision detection attribute passed in
        /// </summary>
        /// <param name="name"></param>
        /// <param name="collision"></param>
        /// <returns></returns>
        private Tile LoadTile(string name, TileCollision collision)
        {
            return new Tile(Game.Content.Load<Texture2D>(DIR_TILES + name), collision);
        }

        /// <summary>
        /// Instantiates a tile using 'LoadTile' function parameters and chooses random file name for the tile using 'random'
        /// </summary>
        /// <param name="baseName"></param>
        /// <param name="variationCount"></param>
        /// <param name="collision"></param>
        /// <returns></returns>
        private Tile LoadVarietyTile(String baseName, int variationCount, TileCollision collision)
        {
            // Next(n) returns 0 to n-1, matching texture names that start at index 0.
            int index = random.Next(variationCount);
            return LoadTile(baseName + index, collision);
        }

        /// <summary>
        /// Instantiates a start tile for the level using x and y coordinates
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private Tile LoadStartTile(int x, int y)
        {
            Rectangle startT = GetTileBounds(x, y);

            // Kept in pixels, relative to the view at load time.
            this.start = new Vector2(startT.X, startT.Y);

            // Gets player's starting position
            foreach (Player player in playerList)
            {
                // Aligns the character's bottom with the tile's bottom. With a 32-pixel tile at Y
                // = 64 and a 48-pixel-tall character, the character's Y is 48.
                player.Position = new Vector2(startT.X, startT.Y + startT.Height - player.Bounds.Height);
                player.UpdateBounds(levelViewBounds);
            }

            granny.Position = new Vector2(startT.X, startT.Y + startT.Height - granny.Bounds.Height);
            granny.UpdateBounds(levelViewBounds);

            // The start tile is invisible and passable once entities are placed.
            return new Tile(null, TileCollision.Passable);
        }

        /// <summary>
        /// Instantiates an exit tile for the end of the level
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private Tile LoadExitTile(int x, int y)
        {
            // A second 'X' in the layout stops loading.
            if (exitTilePoint != InvalidPosition)
                throw new NotSupportedException("A level may only have one exit.");

            exitTilePoint = new Point(x, y);
            return LoadTile("dentures", TileCollision.Passable);
        }

        /// <summary>
        /// Returns the collision type at the passed x and y, or if it's impassable if x and y are not within the tileGrid 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        internal TileCollision GetCollision(int x, int y)
        {
            // Outside the sides, the grid counts as a wall, so characters cannot leave
            // horizontally.
            if (x < 0 || x >= TileGridWidth)
                return TileCollision.Impassable;
            // Above and below the grid counts as open space, so characters can jump above the top
            // or fall out the bottom.
            if (y < 0 || y >= TileGridHeight)
                return TileCollision.Passable;

            return tileGrid[x, y].Collision;
        }

        /// <summary>
        /// Gets the bounds of the tile at grid location
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Rectangle GetTileBounds(int x, int y)
        {
            // Result is relative to the current view, not the level. For example, tile (3, 2) with
            // 32-pixel tiles and the view at (50, 0) gives (46, 64, 32, 32).
            return new Rectangle(x * Tile.Width - levelViewBounds.Left, y * Tile.Height - levelViewBounds.Top, Tile.Width, Tile.Height);
        }
        #endregion

        #region Collision Check and Response

        /// <summary>
        /// Called when a cookie is collected.
        /// </summary>
        /// <param name="cookie">The cookie that was collected.</param>
        /// <param name="collectedBy">The player who collected this cookie.</param>
        private void OnCookieCollect(Cookie cookie, Player collectedBy)
        {
            // Every cookie is worth the same Item.PointValue.
            collectedBy.Score += Item.PointValue;  // Increase the player's score
            cookie.OnCollected(collectedBy); // Play the collected sound effect from Item
        }

        private void OnPopCollect(Pop pop, Player collectedBy)
        {
            collectedBy.Score += Item.PointValue;
            pop.OnCollected(collectedBy);
        }

        #endregion

        /// <summary>
        /// Add a declared projectile (by an enemy) to a list.
        /// This list will be used to calculate whether the projectile has hit any player/granny during Update() by the level.
        /// Using the same method to add projectiles for both player and granny.
        /// </summary>
        /// <param name="proj"></param>
        internal void AddEnemyProjectile(Projectile proj)
        {
            // Enemy projectiles are tested each Update against every player, and against granny
            // when no player is touching them.
            enemyProjList.Add(proj);
        }

        /// <summary>
        /// Toggles the drawing of the HUD, disabling displayMap deactivates the draw method in HUDManager
        /// </summary>
        public void toggleHud()
        {
            // Only controls drawing. The HUD keeps updating while hidden.
            displayMap = !displayMap;
        }

        #region Game Elements

        private SpriteBatch spriteBatch;
        private SpriteFont titleFont;
        private SpriteFont decisionFont;

        private bool loadingLevel;

        private bool isGrannyAtExit = false;
        private bool winningDuh;
		
		/// <summary>
		/// True if the end game timer has run out
		/// </summary>
        private Boolean levelFinished;
		
		/// <summary>
		/// True if the level has hit a decision point (whether it's the winning state or losing state.
		/// </summary>
        private Boolean decisionPoint;

        /// <summary>
        /// Starts true so no loss is reported before the first Update has checked the players.
        /// </summary>
        private bool arePlayersAlive = true;

        private Background bg;
        private double gravity;
        private double inertia;

        private Rectangle levelBounds;   
            
        // Used to stored the game instance for use in the derived Class.
        private OctogenarianVIPGame game;

        // Manages the level's music.
        private Song music;

        private HUDManager HUD;

        #endregion
    }
}
