/*
 * Fills in the loading screen's hooks. Initialization reloads the render manager and shows a
 * "Loading" HUD sprite with localized text. Each activity tick starts the async load of
 * ScreenToLoad or ends the screen. Destroy removes that sprite and unloads the renderer.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using IxnoVik.GraphicEngine;
using IxnoVik.HUD;
using IxnoVik.Locales;

namespace IxnoVik.Screens
{
	public partial class LoadingScreen
	{
        /// <summary>
        /// Read only when the load is still NotStarted in CustomActivity, which means
        /// NextScreenToLoad was null or empty.
        /// </summary>
        public static string ScreenToLoad;

		public void CustomInitialize()
		{
            RenderManager.Instance.UnLoad();
            RenderManager.Instance.Load(false, false);

            SP_Game.HUDManager.LoadTexture("Loading_Icon");
            _loading = SP_Game.HUDManager.AddWindow("Loading", "Loading_Icon", new Vector2(0.75f, 0.85f), true, false, "");
            _loading.Scale = new Vector2(0.5f, 0.5f);
            _loading.TextFontSize = 16;
            _loading.TextColor = Color.White;
            _loading.TextPosition = new Vector2(0.8f, 0.35f);
            _loading.SetText(Strings.Loading);
		}

		public void CustomActivity(bool firstTimeCalled)
		{
            switch (AsyncLoadingState)
            {
                case AsyncLoadingState.NotStarted:
                    {
                        StartAsyncLoad(ScreenToLoad);
                        break;
                    }
                case AsyncLoadingState.Done:
                    {
                        IsActivityFinished = true;
                        break;
                    }
            }
		}

		public void CustomDestroy()
		{
            // The window is removed under the same "Loading" name it was added with. Clearing
            // _loading keeps a second destroy from removing it again.
            if (_loading != null)
            {
                SP_Game.HUDManager.RemoveWindow("Loading");
                _loading = null;
            }
            RenderManager.Instance.UnLoad();
		}

		private static void CustomLoadStaticContent(string contentManagerName)
		{

		}
	}
}
