// Stand-in for XNA 4's Microsoft.Xna.Framework.Media.VideoPlayer, which MonoGame's DesktopGL build does not
// implement. It plays no pictures: a clip runs for its length (again and again when looped) and every frame is
// black.
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace XnaVideo
{
    public class VideoPlayer
    {
        private readonly Stopwatch _clock = new Stopwatch();
        private Video _video;
        private Texture2D _frame;

        public bool IsLooped { get; set; }

        public MediaState State
        {
            get
            {
                if (_video != null && !IsLooped && _clock.Elapsed >= _video.Duration)
                    Stop();
                return _video == null ? MediaState.Stopped : MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            _video = video;
            _clock.Restart();
        }

        public void Stop()
        {
            _video = null;
            _clock.Reset();
        }

        /// <summary>The current frame: black, or null when nothing plays.</summary>
        public Texture2D GetTexture()
        {
            if (State == MediaState.Stopped || _video.GraphicsDevice == null)
                return null;
            if (_frame == null || _frame.GraphicsDevice != _video.GraphicsDevice)
            {
                _frame = new Texture2D(_video.GraphicsDevice, 1, 1);
                _frame.SetData(new[] { Color.Black });
            }
            return _frame;
        }
    }
}
