namespace IxnoVik {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;
    using FlatRedBall;
    using IxnoVik;

    /// <summary>
    /// Représente une touche ou un bouton de souris.
    /// Il ne peut pas y avoir les deux en même temps
    /// </summary>
    public class SPG_MouseKeyboardInput
    {
        /// <summary>
        /// Clé clavier gérée par l'input
        /// </summary>
        public Keys KeyButton;

        /// <summary>
        /// Boutton souris géré par l'input
        /// </summary>
        public SPG_MouseButtons MouseButton;
        
        #region Constructeur

        /// <summary>
        /// Both start as None. Per the class rule, a key or a mouse button may be set afterwards,
        /// but never both at once.
        /// </summary>
        public SPG_MouseKeyboardInput()
        {
            this.KeyButton = Keys.None;
            this.MouseButton = SPG_MouseButtons.None;
        }

        #endregion
    }
}
