// Stand-in for XNA 4's Microsoft.Xna.Framework.Media.Video, which MonoGame's DesktopGL build does not implement.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace XnaVideo
{
    /// <summary>A video clip as the game uses it: its length and frame size. It holds no frames.</summary>
    public class Video
    {
        internal Video(GraphicsDevice graphicsDevice, TimeSpan duration, int width, int height)
        {
            GraphicsDevice = graphicsDevice;
            Duration = duration;
            Width = width;
            Height = height;
        }

        internal GraphicsDevice GraphicsDevice { get; private set; }

        public TimeSpan Duration { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
