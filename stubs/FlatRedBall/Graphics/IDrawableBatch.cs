// Stand-in for the FlatRedBall engine: IDrawableBatch, custom drawing registered with
// SpriteManager.AddDrawableBatch. Each frame FlatRedBallServices.Draw calls Draw(camera) on every
// registered batch, in increasing Z order; batches whose UpdateEveryFrame is true get Update()
// once per frame from FlatRedBallServices.Update.
namespace FlatRedBall.Graphics
{
    public interface IDrawableBatch
    {
        /// <summary>Sort position; batches are drawn in increasing Z.</summary>
        float X { get; set; }
        float Y { get; set; }
        float Z { get; set; }

        /// <summary>True when the engine should call Update every frame.</summary>
        bool UpdateEveryFrame { get; }

        void Draw(Camera camera);

        void Update();

        void Destroy();
    }
}
