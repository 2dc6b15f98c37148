/*
 * Supplies Stage1Screen's own behaviour through the custom hooks and sealed overrides. An asteroid
 * object is created in CustomInitialize, updated in CustomActivity and destroyed in CustomDestroy.
 * Scripted dialogs are queued for the intro and for three named rooms. A fixed view matrix is
 * applied to the shadow camera.
 */
#region Using Statements

using System;
using FlatRedBall;
using FlatRedBall.Input;
using FlatRedBall.Instructions;
using IxnoVik.Entities.WaveManagement;
using FlatRedBall.Graphics;
using FlatRedBall.Math.Splines;

using IxnoVik.Entities;
using IxnoVik.GraphicEngine;
using IxnoVik.Screens;

#endregion

namespace IxnoVik.Screens
{
    public partial class Stage1Screen
    {
        /// <summary>
        /// Assigned only in CustomInitialize; it stays null until AddToManagers has run.
        /// </summary>
        private SPG_Asteroids _asteroids;

        private void CustomInitialize()
        {
            _asteroids = new SPG_Asteroids();
            // The Meteorite asset is loaded with three vectors: the first is (15, 30, -15), the
            // second is zero, and the third is 0.2 on each axis.
            _asteroids.LoadContent("Meteorite", new Microsoft.Xna.Framework.Vector3(15,30,-15), Microsoft.Xna.Framework.Vector3.Zero, new Microsoft.Xna.Framework.Vector3(0.2f, 0.2f, 0.2f));
        }

        private void CustomActivity(bool firstTimeCalled)
        {
            _asteroids.Update();
        }

        private void CustomDestroy()
        {
            _asteroids.Destroy();
        }

        private static void CustomLoadStaticContent(string contentManagerName)
        {

        }

        protected sealed override void LaunchIntroDialog()
        {
            // The queue is cleared first so that dialogs left from an earlier sequence are not
            // replayed. Six keyed lines are then queued in order and shown by Open.
            SP_Game.HUDManager.DialogBox.ResetDialogs();
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_1", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_2", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_3", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_4", 0.0001f, "Hal");
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_5", 0.0001f, "Fred");
            SP_Game.HUDManager.DialogBox.AddDialog("Tuto_Intro_6", 0.0001f, "Fred");

            SP_Game.HUDManager.DialogBox.Open();
        }

        /// <summary>
        /// Room names are matched by exact, case-sensitive string comparison; any other room opens
        /// no dialog.
        /// </summary>
        protected sealed override void CheckScriptedDialogs(String room)
        {
            if (room == "Room6")
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Tuto_ShopUnlocked", 0.0001f, "Fred");

                SP_Game.HUDManager.DialogBox.Open();
            }
            else if (room == "Room5")
            {
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Dialog_PostRoom1_1", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.AddDialog("Dialog_PostRoom1_2", 0.0001f, "Fred");

                SP_Game.HUDManager.DialogBox.Open();

                // In Room5, besides its dialog, the Money HUD window is fetched by name through
                // the ref argument and made visible, and the global money-and-flag availability
                // flag is set.
                HUD.HUD_Sprite mWindow = null;
                SP_Game.HUDManager.GetWindow("Money", ref mWindow);
                mWindow.Visible = true;
                GlobalDataClasses.GlobalDatas.Instance.CurrentDatas.MoneyAndFlagAvailable = true;
            }else if(room == "Boss_Room"){
                SP_Game.HUDManager.DialogBox.ResetDialogs();
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_1", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_2", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_3", 0.0001f, "Hal");
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_4", 0.0001f, "Hal");
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_5", 0.0001f, "Fred");
                SP_Game.HUDManager.DialogBox.AddDialog("Outro_1_6", 0.0001f, "Fred");

                SP_Game.HUDManager.DialogBox.Open();
            }
        }

        protected sealed override void TuneShadowCam()
        {
            // The matrix starts as identity, but all sixteen entries are overwritten below.
            Microsoft.Xna.Framework.Matrix mMatrix = Microsoft.Xna.Framework.Matrix.Identity;
            mMatrix.M11 = 0.0504f;
            mMatrix.M12 = 0.856f;
            mMatrix.M13 = -0.514f;
            mMatrix.M14 = 0;
            mMatrix.M21 = -0.999f;
            mMatrix.M22 = 0.043f;
            mMatrix.M23 = -0.026f;
            mMatrix.M24 = 0;
            mMatrix.M31 = 0;
            mMatrix.M32 = 0.514f;
            mMatrix.M33 = 0.857f;
            mMatrix.M34 = 0;
            mMatrix.M41 = 17.533f;
            mMatrix.M42 = -17.828f;
            mMatrix.M43 = -56.242f;
            mMatrix.M44 = 1f;

            // The view is assigned before UpdateShadowMapping so that the shadow mapping is
            // rebuilt from this matrix.
            RenderManager.Instance.RendererBatch.LightRenderer.ShadowCameraView = mMatrix;
            RenderManager.Instance.RendererBatch.LightRenderer.UpdateShadowMapping();
        }
	}
}
