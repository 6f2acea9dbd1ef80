/*
 * Describes an animated sprite as a texture name plus frame-strip geometry. Width and height are
 * the size of one frame, and frames is how many sit side by side starting at the offset.
 */
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OctogenarianVIP
{
    struct SpriteTemplate
    {
        //field matches player animated sprite
        public string textureName;
        public int offsetX;
        public int offsetY;
        public int width;
        public int height;
        public int frames;

        public SpriteTemplate(String textureName, int offsetX, int offsetY, int width, int height, int frames)
        {
            this.textureName = textureName;
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.width = width;
            this.height = height;
            this.frames = frames;
        }

        public AnimatedSprite getSprite(ContentManager loader)
        {
            // Each call loads the texture under the Textures folder and returns a new sprite,
            // placed at (0,0) by the six-argument constructor.
            return new AnimatedSprite(loader.Load<Texture2D>(@"Textures\" + this.textureName), this.offsetX, this.offsetY, this.width, this.height, this.frames);
        }

        public override string ToString()
        {
 	        // Human-readable summary of all six fields, for display or logging.
 	        return "Texture: " + textureName + " Offset (x,y): ("+offsetX +","+offsetY+") Width X Height: " + width + " X " + height + " Frames: " + frames;
        }
    }
}
