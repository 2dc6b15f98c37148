using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorroLor
{
    /// <summary>
    /// Reprensentation géométrique 2D d'une ligne droite paramétré comme suit :
    /// P(r, Ѳ) = p0 + (r*cos(Ѳ), r*sin(Ѳ)), avec r € [0, rho[
    /// </summary>
    public class SPG_Line
    {
        /// <summary>
        /// Begin and End are the source of truth; Rho and Theta are derived from them and are
        /// read-only.
        /// </summary>
        private Vector2 _begin; // _begin = p0
        private Vector2 _end;

        private float _rho;     // ^\   (coordonées polaires)
        private float _theta;   // / Ѳ   (coordonées polaires)

        #region Accesseurs
        /// <summary>
        /// Point de départ de la ligne (coordonées cartésiennes).
        /// </summary>
        public Vector2 Begin
        {
            get { return _begin; }
            // Every change to an endpoint recomputes the polar form so that it never goes stale.
            set { _begin = value; RecalculRhoTheta(); }
        }
        /// <summary>
        /// Point de fin de la ligne (coordonées cartésiennes).
        /// </summary>
        public Vector2 End
        {
            get { return _end; }
            set { _end = value; RecalculRhoTheta(); }
        }

        /// <summary>
        /// Longueur de la ligne (coordonées polaires).
        /// </summary>
        public float Rho { get { return _rho; } }
        /// <summary>
        /// Angle de la ligne (coordonées polaires).
        /// </summary>
        public float Theta { get { return _theta; } }
        #endregion

        /// <summary>
        /// Constructeur 1 -> Ligne de p0 à p1.
        /// </summary>
        /// <param name="p0">Début de la ligne.</param>
        /// <param name="p1">Fin de la ligne.</param>
        public SPG_Line(Vector2 p0, Vector2 p1)
        {
            _begin = p0;
            _end = p1;

            RecalculRhoTheta();
        }

        /// <summary>
        /// Constructeur 2 -> Ligne de (x0, y0) à (x1, y1).
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        public SPG_Line(float x0, float y0, float x1, float y1)
        {
            _begin = new Vector2(x0, y0);
            _end = new Vector2(x1, y1);

            RecalculRhoTheta();
        }

        /// <summary>
        /// Méthode de recalcul des coordonnées polaires.
        /// Appellée à chaque fois qu'un point de ligne est déplacé, 
        /// les coordonnées polaires sont recalculées.
        /// </summary>
        protected void RecalculRhoTheta()
        {
            // For example, begin (1,1) and end (4,5) give delta (3,4), so rho = 5 and theta =
            // atan2(4,3), about 0.927 rad.
            Vector2 delta = _end - _begin;
            _rho = delta.Length();
            // Atan2 keeps the quadrant, giving theta in [-pi, pi]; a zero-length line yields rho 0
            // and theta 0.
            _theta = (float)Math.Atan2(delta.Y, delta.X);
        }
    }
}
