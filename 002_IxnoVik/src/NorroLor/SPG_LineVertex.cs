using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorroLor
{
    /* Structure du vertex pour les lignes :
     *  Sommet 0 : index = 0, données = [p1, (rho, theta), (scale, trans), index]
     *  Sommet 1 : index = 0, données = [p2, (rho, theta), (scale, trans), -1]
     *  Sommet 2 : index = 1, données = [p3, (rho, theta), (scale, trans), index]
     *  Sommet 3 : index = 1, données = [p4, (rho, theta), (scale, trans), -1]
     *  Etc...    
     * */ 
    // Il y a deux vertex par lignes car dans le vertex shader 
    // on fabrique des quads en utilisant les segments comme axes centraux.

    /// <summary>
    /// Description d'un sommet représentant une ligne.
    /// Encapsule position, longueur et angle de la ligne, position de 
    /// traçage dans le carré de texture d'homogénéité et l'indice permettant de
    /// connaitre les coordonées de la deuxième extrémité de la ligne.
    /// </summary>
    struct SPG_LineVertex : IVertexType
    {
        /// <summary>
        /// The field order and sizes must match the byte offsets in the declaration: 12, 8, 8 and 4
        /// bytes, for a 32-byte stride.
        /// </summary>
        public Vector3 _position;
        public Vector2 _rho_theta;
        public Vector2 _scale_trans;
        public float _index;

        public static readonly VertexDeclaration VertexDeclaration = new VertexDeclaration(
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector2, VertexElementUsage.Normal, 0),
            new VertexElement(20, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(28, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 1)
            );

        public SPG_LineVertex(Vector3 pos, Vector2 norm, Vector2 tex, float index)
        {
            _position = pos;
            _rho_theta = norm;
            _scale_trans = tex;
            _index = index;
        }

        VertexDeclaration IVertexType.VertexDeclaration
        {
            get { return VertexDeclaration; }
        }
    }
}
