/*
 * Adds one HUD sprite through RenderManager in Initialize and removes it in Destroy; Update does
 * nothing.
 */
using IxnoVik.GraphicEngine.DrawableBatches;

namespace IxnoVik.GraphicEngine.Background
{
    public class SPG_Background
    {
        SPG_SpriteDrawableBatch _background;
        public void Initialize(int nb)
        {            
            // The handle returned here is the only reference Destroy later uses to remove this
            // sprite from RenderManager.
            this._background = RenderManager.Instance.AddSprite("HUD/Menus/Build_Background", 1.0f, true, 0.0f, "Effects/HUDSprite", false);
            this._background.SortValue = 0;
        }
        public void Update(float delta_time) { }
        public void Destroy()
        {
            RenderManager.Instance.RemoveSprite(this._background);
            this._background = null;
        }
    }
}
