/*
 * Holds per-mesh rendering data, a texture and a cached effect, both excluded from XML. Both
 * constructors leave the cached effect null; only the second sets the texture.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace NorroLor
{
	/// <summary>
	/// Class that contains the data necessary on a mesh
	/// </summary>
	public class SPG_MeshTag
	{
		private Texture2D _texture;
		private Effect _cached_effect;

		[XmlIgnore]
		public Texture2D Texture
		{
			get { return _texture; }
			set { _texture = value; }
		}

		[XmlIgnore]
		public Effect CachedEffect
		{
			get { return _cached_effect; }
			set { _cached_effect = value; }
		}

		public SPG_MeshTag()
		{
			_cached_effect = null;
			_texture = null;
		}
		public SPG_MeshTag(Texture2D texture)
		{
			_cached_effect = null;
			_texture = texture;
		}
	}
}
