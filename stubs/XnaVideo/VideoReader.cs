// Stand-in for XNA 4's video content reader: reads the stand-in Video (duration in milliseconds, width, height).
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XnaVideo
{
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            TimeSpan duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            return new Video(graphics == null ? null : graphics.GraphicsDevice, duration, width, height);
        }
    }
}
