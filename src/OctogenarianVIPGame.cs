/*
 * Starts the game by setting up the graphics device, optional gamer services and the screen
 * manager. It then reads the stat XML files into projectile, granny, enemy and player templates
 * and reads the ordered level list before queuing the intro screen. Its other methods let the rest
 * of the game build a level by list index or by file name, move the shared current level index
 * with LevelCompleted, and ask about the trial limit and the final level. The level list must be
 * read before any load by index, and projectiles are read before enemies because enemy stats name
 * their projectile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.Xml;

namespace OctogenarianVIP
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class OctogenarianVIPGame : Game
    {
        // XNA-related stuff.
        GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in Initialize and registered as a game service, so components can look up and
        /// share this one batch.
        /// </summary>
        SpriteBatch spriteBatch;

        // File path names for different kind of assets.
        public const int MAX_TRIAL_LEVEL = 5;
        /// <summary>
        /// Track names handed to MusicManager, and for the menu also to Content.Load; the menu and
        /// default entries name the same track.
        /// </summary>
        public const string SONG_MENU = "blackbox";
        public const string SONG_DEFAULT = "blackbox";
        public const string SONG_WIN = "todaythentomorrow";
        public const string SONG_LOSE = "thewire";
        /// <summary>
        /// Paths opened through TitleContainer.OpenStream are relative to the title's folder, so
        /// these two carry the Content prefix. The others go to Content.Load, which already
        /// resolves against the RootDirectory "Content".
        /// </summary>
        public const string DIR_LEVELS = "Content\\Levels\\";
        public const string DIR_STATS = "Content\\Stats\\";
        public const string DIR_ENEMIES = "Textures\\Enemies\\";
        public const string DIR_TEXTURES = "Textures\\";
        public const string DIR_MUSIC = "Music\\";
        public const string DIR_FONTS = "Fonts\\";
        public const string DIR_TEXTURE_GENERAL = "Textures\\General\\";

        public const string DIR_GENERAL = "Content\\General\\";

        public const string DIR_SOUND = "Sounds\\";

        // The list of players (room for 4).
        private List<Player> playerList = new List<Player>();

        // The list of levelNames.

        private List<String> levelList = new List<String>();

        // The list of playerIndexes
        private List<PlayerIndex> playerIndexList = new List<PlayerIndex>();

        /// <summary>
        /// Controller slots of the players taking part. Every Level built by LoadLevel is handed
        /// this list, and getFirstSignedInGamer scans it in order.
        /// </summary>
        public List<PlayerIndex> PlayerIndexList {
            get { return playerIndexList; }
            set { playerIndexList = value; }
        }

        /// <summary>
        /// Enemy stats keyed by the name attribute in Enemy.xml and filled by LoadEnemyTemplates.
        /// </summary>
        private Dictionary<String, EnemyTemplate> enemyTemplates = new Dictionary<string,EnemyTemplate>();

        internal Dictionary<String, EnemyTemplate> EnemyTemplates
        {
            get { return enemyTemplates; }
        }

        /// <summary>
        /// Projectile stats keyed by name. This must be filled before enemy templates are read,
        /// because each enemy's projectile element is resolved against it.
        /// </summary>
        private Dictionary<String, ProjectileTemplate> projectileTemplates = new Dictionary<string, ProjectileTemplate>();

        // Stats read from the content files.
        internal PlayerTemplate playerTemplate;
        /// <summary>
        /// Built by LoadGrannyTemplate from Granny.xml, with Primate defaults for any stat the file
        /// omits.
        /// </summary>
        internal GrannyTemplate grannyTemplate;

        // The current level we're on.
        private int currLevelIndex = 1;
        /// <summary>
        /// Holds the Level last built by LoadNewLevel. The index above starts at 1, but LoadContent
        /// resets it to 0.
        /// </summary>
        private Level currLevel;

        /// <summary>
        /// Exposes the zero-based position in the level list, not the Level object.
        /// </summary>
        public int CurrentLevel
        {
            get { return currLevelIndex; }
        }
        // For debugging
        private Vector2 debugVector = new Vector2(60);

        private SpriteFont periclesFont;
        /// <summary>
        /// Added to Components in the constructor, so the base Update and Draw drive every screen
        /// through it.
        /// </summary>
        private ScreenManager screenManager;
        private bool collided;

        //--------in-game music manager-------

        public MusicManager musicManager;

        /// <summary>
        /// Loaded in the constructor, before any other content is loaded.
        /// </summary>
        public Song menuMusic;

        //-----------------------

        public OctogenarianVIPGame()
        {
            graphics = new GraphicsDeviceManager(this);
            // Content.Load names resolve under this root, so DIR_MUSIC + SONG_MENU maps to
            // Content\Music\blackbox.
            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);

            Components.Add(screenManager);

            //initializing background music
            menuMusic = Content.Load<Song>(DIR_MUSIC + SONG_MENU);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Gamer services back the Guide and signed-in gamer lookups. If they are unavailable,
            // the exception is swallowed and the game runs without them. The try blocks around
            // Guide and Gamer calls below keep those calls from ending the game.
            try
            {
                Components.Add(new GamerServicesComponent(this));
            }
            catch (GamerServicesNotAvailableException)
            {
                // Gamer services are optional
            }

            // Setting window size
            graphics.PreferredBackBufferHeight = 720;
            // The 1280x720 back buffer takes effect only once ApplyChanges runs.
            graphics.PreferredBackBufferWidth = 1280;

            graphics.ApplyChanges();

            // Let the players' sprite draw itself
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Registered before base.Initialize, which initializes the components and then calls
            // LoadContent, so anything that fetches the SpriteBatch service during those steps
            // finds it.
            Services.AddService(typeof(SpriteBatch), spriteBatch);

            base.Initialize();
        }

        static readonly string[] preloadAssets =
        {
            "gradient",
        };
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            periclesFont = Content.Load<SpriteFont>(DIR_FONTS + "Pericles");

            //setting initial level
            currLevelIndex = 0;

            //loading enemies
            LoadProjectileTemplates();
            // Projectile templates, read on the line above, must come before enemy templates,
            // since each enemy looks up its projectile by name in projectileTemplates.
            LoadGrannyTemplate();
            LoadEnemyTemplates();
            LoadPlayerTemplate();

            //trying level list
            LoadLevelList();

            //initializing music manager
            musicManager = new MusicManager(this, SONG_MENU, SONG_DEFAULT, SONG_WIN, SONG_LOSE);

            // The intro screen is queued last, once every template, the level list and the music
            // manager are ready.
            screenManager.AddScreen(new IntroScreen(), null);

            base.LoadContent();
        }

        /// <summary>
        /// Builds the level at currLevelIndex. To move on, callers advance the index with
        /// LevelCompleted first; calling again without advancing rebuilds the same level.
        /// </summary>
        public Level LoadNewLevel()
        {
            currLevel = LoadLevel(currLevelIndex);
            return currLevel;
        }


        /// <summary>
        /// Walks playerIndexList in order and returns the first gamer signed in to Live, or null
        /// when there is none. A slot whose lookup throws is skipped rather than ending the search.
        /// E.g. with slots One and Two where only Two is on Live, One is passed over and Two's
        /// gamer is returned.
        /// </summary>
        public SignedInGamer getFirstSignedInGamer()
        {
            SignedInGamer returnGamer = null;

            for (int i = 0; i < playerIndexList.Count && returnGamer == null; i++)
            {
                try
                {
                PlayerIndex pIndex = playerIndexList[i];

                SignedInGamer gamer = Gamer.SignedInGamers[pIndex];

                if (gamer != null && gamer.IsSignedInToLive)
                {
                    returnGamer = gamer;
                    break;
                }
                }
                catch (Exception)
                {
                    //either the array is not valid or you couldn't get the gamer.
                    //in either case the correct action is to ignore and keep going throught the loop
                }
            }

            return returnGamer;
        }

        /// <summary>
        /// Determines if the current level has been compeleted or if the game has been completed, if the game has been completed then we wrap around to level 0
        /// </summary>
        /// <returns>true if the game was completed, false otherwise</returns>
        public Boolean LevelCompleted()
        {

            //did they finish the game?
            Boolean completedGame = false;

            // Increment the level.
            currLevelIndex++;

            // completed the whole game
            if (currLevelIndex >= levelList.Count)
            {
                // Past the last entry the index wraps to 0. With three levels, finishing index 2
                // makes it 3, which is reset to 0 and reported as a completed game.
                currLevelIndex = 0;
                completedGame = true;
            }
            return completedGame;
        }

        /// <summary>
        /// True only in trial mode with the index at MAX_TRIAL_LEVEL (5) or beyond, that is once
        /// indices 0 to 4 lie behind. If querying the Guide throws, as it can without gamer
        /// services, the answer is false.
        /// </summary>
        public Boolean isEndOfTrial()
        {
            Boolean endTrial = false;

            try
            {
                if (Guide.IsTrialMode &&
                        currLevelIndex >= MAX_TRIAL_LEVEL)
                {
                    endTrial = true;
                }
            }
            catch (Exception)
            {
                //no propper guide object, no trial mode monitor
            }

            return endTrial;
        }

        /// <summary>
        /// With six levels this is true at index 5. With an empty list, Count - 1 is -1, which a
        /// non-negative index never equals.
        /// </summary>
        public Boolean isFinalLevel()
        {
            return (currLevelIndex == levelList.Count - 1);
        }


        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {

        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            // Game.Update drives the components, including ScreenManager, so all per-frame game
            // logic runs through the screens.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Cleared to black each frame before the components draw over it.
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }

        #region Loading Methods
        
        /// <summary>
        /// Loads a new level given an index.
        /// </summary>
        /// <param name="levelIndex">An integer level index.</param>
        /// <returns>A Level produced from the file given</returns>
        internal Level LoadLevel(int levelIndex)
        {
            //establishing the level file path
            String levelName = levelList[levelIndex];
            // levelList must already be filled by LoadLevelList, and an index outside it throws. A
            // level named level1 becomes Content\Levels\level1.xml. The stream is disposed as soon
            // as the Level constructor returns, so the level has to read everything it needs from
            // it there.
            String filePath = DIR_LEVELS + levelName + ".xml";

            // Load the level.
            using (Stream fileStream = TitleContainer.OpenStream(filePath))
                return new Level(this, fileStream, filePath, playerIndexList);
        }

        /// <summary>
        /// Loads by file name rather than by list position, so currLevelIndex is left unchanged;
        /// the level is not treated as a cut scene.
        /// </summary>
        internal Level LoadLevel(String levelName) 
        {
            return LoadLevel(levelName, false);
        }
        internal Level LoadLevel(String levelName, bool isCutScene)
        {
            // Uses the same path scheme and stream lifetime as the index overload, and passes the
            // cut-scene flag through to Level.
            String filePath = DIR_LEVELS + levelName + ".xml";

            // Load the level.
            using (Stream fileStream = TitleContainer.OpenStream(filePath))
                return new Level(this, fileStream, filePath, playerIndexList, isCutScene);

        }

        /// <summary>
        /// Reads a list of level names from xml
        /// Always call this before loadLevel
        /// </summary>
        private void LoadLevelList()
        {
            // Appends the text of each level element in document order. A level's position in the
            // file therefore becomes its index for LoadLevel, LevelCompleted and isFinalLevel.
            using (Stream fileStream = TitleContainer.OpenStream(DIR_LEVELS + "LEVEL_LIST.xml"))
                using (XmlReader levelReader = XmlReader.Create(fileStream))
                {
                    while (levelReader.Read())
                    {
                        switch (levelReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                String elementName = levelReader.Name;
                                // Advances from the start tag to its content, so for a level
                                // element the Value read below is the element's text; e.g.
                                // <level>city</level> adds city.
                                levelReader.Read();
                                switch (elementName)
                                {
                                    case "levellist":
                                        break;
                                    case "level":
                                        levelList.Add(levelReader.Value);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
        }

        /// <summary>
        /// Starts from the Primate defaults plus a max speed of 1 and a jump power of -32, then
        /// overrides each stat whose element appears in Player.xml. Unknown elements are ignored,
        /// and the template is built only once the whole file has been read.
        /// </summary>
        public void LoadPlayerTemplate() {
            playerTemplate = new PlayerTemplate();
            //base stats
            int health = Primate.DEFAULT_MAX_HEALTH;
            int energy = Primate.DEFAULT_MAX_ENERGY;
            int strength = Primate.DEFAULT_STRENGTH;
            float speed = Primate.DEFAULT_SPEED;
            int maxspeed = 1;
            int jumppower = -32;
            using (Stream fileStream = TitleContainer.OpenStream(DIR_STATS + "Player.xml"))
                using (XmlReader statReader = XmlReader.Create(fileStream))
                {
                    while (statReader.Read())
                    {
                        switch (statReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (statReader.Name)
                                {
                                    case "player":
                                        break;
                                    case "health":
                                        // Steps from the start tag to its text node, which
                                        // Convert.ToInt16 then parses. A value outside -32768 to
                                        // 32767, or non-numeric text, throws. E.g.
                                        // <health>120</health> sets health to 120.
                                        statReader.Read();
                                        health = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "energy":
                                        statReader.Read();
                                        energy = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "strength":
                                        statReader.Read();
                                        strength = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "speed":
                                        statReader.Read();
                                        // Speed is parsed as a whole number and widened to float.
                                        speed = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "maxspeed":
                                        statReader.Read();
                                        maxspeed = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "jumppower":
                                        statReader.Read();
                                        jumppower = Convert.ToInt16(statReader.Value);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Replaces the placeholder template created at the top of this method with one
                    // holding the merged stats.
                    playerTemplate = new PlayerTemplate(health, energy, strength, speed, maxspeed, jumppower);
                }

        
        }

        /// <summary>
        /// Uses the same parsing scheme as LoadPlayerTemplate, reading Granny.xml under a granny
        /// root, with the same defaults for stats the file leaves out.
        /// </summary>
        private void LoadGrannyTemplate()
        {
            grannyTemplate = new GrannyTemplate();
            //base stats
            int health = Primate.DEFAULT_MAX_HEALTH;
            int energy = Primate.DEFAULT_MAX_ENERGY;
            int strength = Primate.DEFAULT_STRENGTH;
            float speed = Primate.DEFAULT_SPEED;
            int maxspeed = 1;
            int jumppower = -32;
            using (Stream fileStream = TitleContainer.OpenStream(DIR_STATS + "Granny.xml"))
                using (XmlReader statReader = XmlReader.Create(fileStream))
                {
                    while (statReader.Read())
                    {
                        switch (statReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (statReader.Name)
                                {
                                    case "granny":
                                        break;
                                    case "health":
                                        statReader.Read();
                                        health = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "energy":
                                        statReader.Read();
                                        energy = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "strength":
                                        statReader.Read();
                                        strength = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "speed":
                                        statReader.Read();
                                        speed = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "maxspeed":
                                        statReader.Read();
                                        maxspeed = Convert.ToInt16(statReader.Value);
                                        break;
                                    case "jumppower":
                                        statReader.Read();
                                        jumppower = Convert.ToInt16(statReader.Value);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    grannyTemplate = new GrannyTemplate(health, energy, strength, speed, maxspeed, jumppower);
                }
        }

        /// <summary>
        /// Builds one EnemyTemplate for each enemy element in Enemy.xml, named by its name
        /// attribute. Stats start from fixed base values that are reset for every enemy, child
        /// elements override them, and the result is stored in enemyTemplates under that name.
        /// </summary>
        private void LoadEnemyTemplates()
        {
            EnemyTemplate template;
            template = new EnemyTemplate();

            //base stats
            String name = "";
            int health = 0;
            int energy = 0;
            int strength = 1;
            int jumppower = -1;
            float speed = 1;
            int maxspeed = 1;
            String weaponName = "";
            ProjectileTemplate projectile = new ProjectileTemplate();
            SpriteTemplate idleSprite = new SpriteTemplate();
            SpriteTemplate attackSprite = new SpriteTemplate();
            SpriteTemplate damageSprite = new SpriteTemplate();
            SpriteTemplate runSprite = new SpriteTemplate();
            SpriteTemplate jumpSprite = new SpriteTemplate();

            using (Stream fileStream = TitleContainer.OpenStream(DIR_STATS + "Enemy.xml"))
                using (XmlReader statReader = XmlReader.Create(fileStream))
                {
                    // The outer loop only acts on enemy start tags; their children are consumed by
                    // the subtree reader below.
                    while (statReader.Read())
                    {
                        switch (statReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (statReader.Name)
                                {
                                    case "enemylist":
                                        break;
                                    case "enemy":

                                        //reading in name
                                        name = statReader.GetAttribute("name");

                                        // each enemy starts from the base stats, not from the enemy before it
                                        health = 0; energy = 0; strength = 1; jumppower = -1; speed = 1; maxspeed = 1; weaponName = "";
                                        projectile = new ProjectileTemplate();
                                        idleSprite = attackSprite = damageSprite = runSprite = jumpSprite = new SpriteTemplate();

                                        //creating subreader for the enemy subtree
                                        XmlReader enemyReader = statReader.ReadSubtree();

                                        //reading subtree
                                        while(enemyReader.Read()){
                                            // The subtree reader's first node is the enemy element
                                            // itself, whose name matches no case below. Reading
                                            // the subtree to its end moves statReader through the
                                            // same nodes, so the outer loop does not revisit this
                                            // enemy's children.
                                            String currNode = enemyReader.Name;
                                            XmlNodeType type = enemyReader.NodeType;

                                            switch (type)
                                            {
                                                case XmlNodeType.Element:
                                                switch (currNode)
                                                {
                                                    case "health":
                                                        enemyReader.Read();
                                                        health = Convert.ToInt16(enemyReader.Value);
                                                        break;
                                                    case "energy":
                                                        enemyReader.Read();
                                                        energy = Convert.ToInt16(enemyReader.Value);
                                                        break;
                                                    case "strength":
                                                        enemyReader.Read();
                                                        strength = Convert.ToInt16(enemyReader.Value);
                                                        break;
                                                    case "jumppower":
                                                        enemyReader.Read();
                                                        jumppower = Convert.ToInt16(enemyReader.Value);
                                                        break;
                                                    case "speed":
                                                        enemyReader.Read();
                                                        // Enemy speed accepts fractional text such as 1.5,
                                                        // unlike the stats above that are parsed as 16-bit
                                                        // integers.
                                                        speed = (float)Convert.ToDouble(enemyReader.Value);
                                                        break;
                                                    case "maxspeed":
                                                        enemyReader.Read();
                                                        maxspeed = Convert.ToInt16(enemyReader.Value);
                                                        break;
                                                    case "weapon":
                                                        enemyReader.Read();
                                                        weaponName = enemyReader.Value;
                                                        break;
                                                    case "projectile":
                                                        enemyReader.Read();
                                                        String projectileName = enemyReader.Value;
                                                        // Looks the name up among the templates loaded by
                                                        // LoadProjectileTemplates. An unknown name leaves
                                                        // projectile at its type's default instead of
                                                        // throwing.
                                                        projectileTemplates.TryGetValue(projectileName, out projectile);
                                                        break;
                                                    case "idle":
                                                    case "attack":
                                                    case "damage":
                                                    case "run":
                                                    case "jump":
                                                        //reading sprite

                                                        SpriteTemplate tmp = new SpriteTemplate(enemyReader.GetAttribute("texture"), Convert.ToInt16(enemyReader.GetAttribute("offsetX")), Convert.ToInt16(enemyReader.GetAttribute("offsetY")), Convert.ToInt16(enemyReader.GetAttribute("width")), Convert.ToInt16(enemyReader.GetAttribute("height")), Convert.ToInt16(enemyReader.GetAttribute("frames")));

                                                        // The sprite comes from the start tag's attributes.
                                                        // A missing numeric attribute makes
                                                        // Convert.ToInt16(null) give 0, while non-numeric
                                                        // text throws. The tag name then picks which
                                                        // animation slot the sprite fills.
                                                        if (currNode == "idle")
                                                        {
                                                            idleSprite = tmp;
                                                        }
                                                        else if (currNode == "attack")
                                                        {
                                                            attackSprite = tmp;
                                                        }
                                                        else if (currNode == "damage")
                                                        {
                                                            damageSprite = tmp;
                                                        }
                                                        else if (currNode == "run")
                                                        {
                                                            runSprite = tmp;
                                                        }
                                                        else if (currNode == "jump")
                                                        {
                                                            jumpSprite = tmp;
                                                        }
                                                        break;
                                                }
                                                    break;
                                            }
                                        
                                        }

                                        //done reading values, now creating template and storing it
                                        template = new EnemyTemplate(name, health, energy, strength, jumppower, speed, maxspeed, weaponName, projectile, idleSprite, attackSprite, damageSprite, runSprite, jumpSprite);
                                        // Dictionary.Add throws on a repeated enemy name. It also
                                        // throws on a missing name attribute, because GetAttribute
                                        // then returns null.
                                        enemyTemplates.Add(name, template);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
        }
        /// <summary>
        /// Reads Projectile.xml the same way enemies are read. For each projectile element it
        /// resets speed, max speed and strength to 0, reads the idle, flying and hit sprites from
        /// attributes, and stores the template under the name attribute. It runs before
        /// LoadEnemyTemplates so those names can be resolved.
        /// </summary>
        private void LoadProjectileTemplates()
        {
            ProjectileTemplate template;
            template = new ProjectileTemplate();
            //base stats
            String name = "";
            float speed = 0;
            int maxspeed = 0;
            int strength = 0;
            //reading the idle sprite
            SpriteTemplate idleSprite = new SpriteTemplate();
            //reading flying sprite
            SpriteTemplate flyingSprite = new SpriteTemplate();
            //reading hit sprite
            SpriteTemplate hitSprite = new SpriteTemplate();

            using (Stream fileStream = TitleContainer.OpenStream(DIR_STATS + "Projectile.xml"))
                using (XmlReader statReader = XmlReader.Create(fileStream))
                {
                    while (statReader.Read())
                    {
                        switch (statReader.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (statReader.Name)
                                {
                                    case "projectilelist":
                                        break;
                                    case "projectile":

                                        //reading in name
                                        name = statReader.GetAttribute("name");

                                        // each projectile starts from the base stats, not from the projectile before it
                                        speed = 0; maxspeed = 0; strength = 0;
                                        idleSprite = flyingSprite = hitSprite = new SpriteTemplate();

                                        //creating subreader for the projectile subtree
                                        XmlReader projectileReader = statReader.ReadSubtree();

                                        //reading subtree
                                        while (projectileReader.Read())
                                        {
                                            String currNode = projectileReader.Name;
                                            XmlNodeType type = projectileReader.NodeType;

                                            switch (type)
                                            {
                                                case XmlNodeType.Element:
                                                    switch (currNode)
                                                    {

                                                        case "speed":
                                                            projectileReader.Read();
                                                            // Speed accepts fractional text, while strength and
                                                            // max speed are parsed as 16-bit integers.
                                                            speed = (float)Convert.ToDouble(projectileReader.Value);
                                                            break;
                                                        case "strength":
                                                            projectileReader.Read();
                                                            strength = Convert.ToInt16(projectileReader.Value);
                                                            break;
                                                        case "maxspeed":
                                                            projectileReader.Read();
                                                            maxspeed = Convert.ToInt16(projectileReader.Value);
                                                            break;
                                                        case "idle":
                                                        case "flying":
                                                        case "hit":
                                                            //reading sprite

                                                            SpriteTemplate tmp = new SpriteTemplate(projectileReader.GetAttribute("texture"), Convert.ToInt16(projectileReader.GetAttribute("offsetX")), Convert.ToInt16(projectileReader.GetAttribute("offsetY")), Convert.ToInt16(projectileReader.GetAttribute("width")), Convert.ToInt16(projectileReader.GetAttribute("height")), Convert.ToInt16(projectileReader.GetAttribute("frames")));

                                                            // Idle, flying and hit each fill their own slot. Any
                                                            // of them the file omits keeps the
                                                            // default-constructed SpriteTemplate set at the
                                                            // start of this projectile.
                                                            if (currNode == "idle")
                                                            {
                                                                idleSprite = tmp;
                                                            }
                                                            else if (currNode == "flying")
                                                            {
                                                                flyingSprite = tmp;
                                                            }
                                                            else if (currNode == "hit")
                                                            {
                                                                hitSprite = tmp;
                                                            }
                                                            break;

                                                    }
                                                    break;
                                            }
                                        }

                                        //done reading values, now creating template and storing it
                                        template = new ProjectileTemplate(name, speed, maxspeed, strength, idleSprite, flyingSprite, hitSprite);
                                        // A repeated or missing projectile name throws here, just
                                        // as for enemies.
                                        projectileTemplates.Add(name, template);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }

                }


        }
        #endregion
    }
}
