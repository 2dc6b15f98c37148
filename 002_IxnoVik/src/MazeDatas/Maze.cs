/*
 * Plain data holder for a maze: width, height and a flat array of cells. It also exposes a
 * read-only selected cell, which this class only initialises to null.
 */
using Microsoft.Xna.Framework.Graphics;

using IxnoVik.GraphicEngine;
using IxnoVik.GraphicEngine.DrawableBatches;

using FlatRedBall;
using FlatRedBall.Math.Geometry;
using FlatRedBall.Math.Splines;


namespace IxnoVik.MazeDatas
{
    public class Maze
    {
        private int _width;
        private int _height;
        private MazeCellDatas[] _maze;
        private MazeCellDatas _selected_cell;

        /// <summary>
        /// This is static, so assigning it once serves every Maze instance.
        /// </summary>
        public static Microsoft.Xna.Framework.Content.ContentManager Content;

        public MazeCellDatas SelectedCell
        {
            get { return _selected_cell; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public MazeCellDatas[] MazeDatas
        {
            get { return _maze; }
            set { _maze = value; }
        }

        public Maze()
        {
            _selected_cell = null;
        }
    }
}
