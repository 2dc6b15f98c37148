using System.Runtime.Serialization.Json;
using FlatRedBall.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace IxnoVik
{
	/// <summary>
	/// Jagged array of binding codes, serialisable by the JSON serializer.
	/// </summary>
	public struct InputBindingsSave
	{
		public int[][] InputBindings;
	}

	/// <summary>
	/// Values index the binding arrays, so reordering or inserting entries shifts saved bindings;
	/// None stays last.
	/// </summary>
	public enum SPG_Buttons
	{
		Valid,				// Valider les menus
		Back,				// Retour en arriere
		Up,					// Deplacer le element selectionner Vers le haut dans un menu
		Down,				// Deplacer le element selectionner Vers le bas dans un menu
		Left,				// Deplacer le element selectionner Vers la gauche dans un menu, ralentir engine gamespeed (0 par frame) ! Utiliser deplacement
		Right,				// Deplacer le element selectionner Vers la droite dans un menu, accelerer engine gamespeed (jusqua xtemps gamespeed = 1) ! Utiliser deplacement
		CamRotateRight,		// Faire pivoter vers la droite la camera
		CamRotateLeft,		// Faire pivoter vers la gauche la camera
		RepairKit,			// Utiliser support de reparation
		Rank,				// Afficher tableau de rank
		OverRoom,			// Accelerer les deplacement ?
		Pause,				// Pause menu
		Start,				// Start du jeu, selection des menu ?
		MazeCheat,			// desactiver ennemies + skip room
		RoomCheat,			// loot la room skip room
		Weapon1,			// Lasso
		Weapon2,			// Canon a son
		Weapon3,			// Laser
		Weapon4,			// Bulbe
		ChangeShopCategorieRight,	//droite
		ChangeShopCategorieLeft,	// gauche
		ChangeShopCategorie,// Change shop category
		FredBoost,			// spell fred accelerateur
		FredGrab,			// spell fred aggripe
		ShowInventory,		// show inventaire ship
		ClearSlot,			// efface element de la case selectionner
		Fire,				// shoot en game
		ZoomIn,				// Zoom in en game
		ZoomOut,			// SZooom out en game
		Help,				// Help HUD
		None
	}

	public enum SPG_MouseButtons
	{
		/// <summary>
		/// -1 keeps None out of the range of real buttons starting at zero.
		/// </summary>
		None = -1,
		LeftButton,
		RightButton,
		MiddleButton,
		XButton1,
		XButton2
	}
}
