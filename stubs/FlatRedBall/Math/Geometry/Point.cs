// Stand-in for the FlatRedBall engine: Point, a polygon vertex in the polygon's own space.
namespace FlatRedBall.Math.Geometry
{
    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return "(" + X + ", " + Y + ")";
        }
    }
}
