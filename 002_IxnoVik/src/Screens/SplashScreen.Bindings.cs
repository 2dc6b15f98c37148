/*
 * Shows the current control bindings and mouse sensitivity on the splash screen's HUD.
 * RefreshBindings looks up each named HUD window through HUDManager.GetWindow and sets its text to
 * the key name that CustomInputManager reports for the matching button. ChangeMouseSensitivity
 * reads the stored sensitivity from the global options data, sizes a fill bar from it and applies
 * it to the mouse cursor.
 */
using FlatRedBall;
using FlatRedBall.Graphics;
using FlatRedBall.Input;
using FlatRedBall.Instructions;

namespace IxnoVik.Screens
{
	public partial class SplashScreen : Screen
	{
        public void RefreshBindings()
        {
            // One variable is reused for every lookup, and each GetWindow call assigns it by ref
            // before the SetText that follows.
            HUD.HUD_Sprite window = null;
            SP_Game.HUDManager.GetWindow("ControllUpInput", ref window);
            // Each window name is paired by hand with one SPG_Buttons value, so a new binding
            // needs both a new window lookup and a new button here.
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Up));

            SP_Game.HUDManager.GetWindow("ControllDownInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Down));

            SP_Game.HUDManager.GetWindow("ControllLeftInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Left));

            SP_Game.HUDManager.GetWindow("ControllRightInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Right));

            SP_Game.HUDManager.GetWindow("ControllWeapon1Input", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon1));

            SP_Game.HUDManager.GetWindow("ControllWeapon2Input", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon2));

            SP_Game.HUDManager.GetWindow("ControllWeapon3Input", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon3));

            SP_Game.HUDManager.GetWindow("ControllWeapon4Input", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Weapon4));

            SP_Game.HUDManager.GetWindow("ControllFireInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.Fire));

            SP_Game.HUDManager.GetWindow("ControllFredBoostInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredBoost));

            SP_Game.HUDManager.GetWindow("ControllFredGrabInput", ref window);
            window.SetText(SP_Game.CustomInputManager.GetKeyName(SPG_Buttons.FredGrab));
        }

        public void ChangeMouseSensitivity()
        {
            HUD.HUD_Sprite temp = null;
            SP_Game.HUDManager.GetWindow("MouseSensitivityFill", ref temp);
            // Dividing by 200 turns the stored value into a fill fraction: 100 gives a half-filled
            // bar and 200 a full one.
            temp.HorizontalFill = IxnoVik.GlobalDataClasses.GlobalDatas.Instance.OptionsDatas.MouseSensitivity / 200f;

            // The same stored value is scaled by 0.01, so 100 gives a cursor sensitivity of 1.0
            // (the bar at half) and 200 gives 2.0.
            SP_Game.CustomInputManager.MouseCursor.Sensitivity = IxnoVik.GlobalDataClasses.GlobalDatas.Instance.OptionsDatas.MouseSensitivity * 0.01f;
        }
	}
}
