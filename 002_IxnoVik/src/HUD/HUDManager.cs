/*
 * Owns the HUD's windows (HUD_Sprite), their textures, the shared fonts and a dialog box, all
 * loaded through its own ContentManager rooted at the given content folder. AddWindow and
 * SwitchTexture find textures by name, so a texture must go through LoadTexture first. A parent
 * window must be added before any child that names it. Update forwards each frame to every window
 * and then to the dialog box, while DrawString and DrawDialogString wrap text drawing in Begin/End
 * on the render manager's shared SpriteBatch. Fonts and RUSSIAN_ON are static, so every instance
 * shares them.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxnoVik.HUD
{
    public class HUDManager : GameComponent
    {
        /// <summary>
        /// These are only the initial capacities of the two lists; adding more entries grows the
        /// lists past these values.
        /// </summary>
        private const int MAX_HUD_TEXTURES = 50;
        private const int MAX_HUD_SPRITES = 150;

        private Microsoft.Xna.Framework.Content.ContentManager _content;
        private List<HUD_Sprite> _sprite_list;
        private List<Texture2D> _texture_list;

        /// <summary>
        /// The active font set. LoadFonts points it at either the Euro or the Russian fonts below,
        /// and it stays null until LoadFonts runs.
        /// </summary>
        public static SpriteFont HUD_Font_10;
        public static SpriteFont HUD_Font_12;
        public static SpriteFont HUD_Font_14;
        public static SpriteFont HUD_Font_16;
        public static SpriteFont HUD_Font_18;

        public static SpriteFont Euro_HUD_Font_10;
        public static SpriteFont Euro_HUD_Font_12;
        public static SpriteFont Euro_HUD_Font_14;
        public static SpriteFont Euro_HUD_Font_16;
        public static SpriteFont Euro_HUD_Font_18;
        public static SpriteFont Russian_HUD_Font_10;
        public static SpriteFont Russian_HUD_Font_12;
        public static SpriteFont Russian_HUD_Font_14;
        public static SpriteFont Russian_HUD_Font_16;
        public static SpriteFont Russian_HUD_Font_18;

        private HUD_DialogBox _dialog_box;

        /// <summary>
        /// The constructor sets this from the current culture, and LoadFonts reads it to choose
        /// which set the HUD_Font fields alias.
        /// </summary>
        public static bool RUSSIAN_ON = false;

        public int DrawOrder { get { return 0; } }
        public bool Visible { get { return true; } }

        public HUD_DialogBox DialogBox { get { return _dialog_box; } set { _dialog_box = value; } }

        private bool _input_lock;
        public bool InputLock { get { return _input_lock; } set { _input_lock = value; } }

        public HUDManager(Game game, string contentFolder)
            : base(game)
        {
            // A separate ContentManager shares the game's services, so HUD assets resolve relative
            // to contentFolder instead of the game's own root.
            _content = new Microsoft.Xna.Framework.Content.ContentManager(game.Content.ServiceProvider, contentFolder);
            _sprite_list = new List<HUD_Sprite>(MAX_HUD_SPRITES);
            _texture_list = new List<Texture2D>(MAX_HUD_TEXTURES);
            _dialog_box = new HUD_DialogBox();

            _input_lock = false;

            // Each construction overwrites this static flag. It has to be set before LoadFonts so
            // the right aliases are chosen.
            RUSSIAN_ON = System.Globalization.CultureInfo.CurrentCulture.LCID == 1049;
        }

        public void LoadFonts()
        {
            // Each font loads only while its static field is null, so repeated calls and later
            // instances reuse fonts already loaded. Both language sets are loaded regardless of
            // RUSSIAN_ON.
            if (Russian_HUD_Font_10 == null)
                Russian_HUD_Font_10 = _content.Load<SpriteFont>("Font/Kelson Sans RU 10");
            if (Russian_HUD_Font_12 == null)
                Russian_HUD_Font_12 = _content.Load<SpriteFont>("Font/Kelson Sans RU 12");
            if (Russian_HUD_Font_14 == null)
                Russian_HUD_Font_14 = _content.Load<SpriteFont>("Font/Kelson Sans RU 14");
            if (Russian_HUD_Font_16 == null)
                Russian_HUD_Font_16 = _content.Load<SpriteFont>("Font/Kelson Sans RU 16");
            if (Russian_HUD_Font_18 == null)
                Russian_HUD_Font_18 = _content.Load<SpriteFont>("Font/Kelson Sans RU 18");

            if (Euro_HUD_Font_10 == null)
                Euro_HUD_Font_10 = _content.Load<SpriteFont>("Font/Sui Generis Rg 10");
            if (Euro_HUD_Font_12 == null)
                Euro_HUD_Font_12 = _content.Load<SpriteFont>("Font/Sui Generis Rg 12");
            if (Euro_HUD_Font_14 == null)
                Euro_HUD_Font_14 = _content.Load<SpriteFont>("Font/Sui Generis Rg 14");
            if (Euro_HUD_Font_16 == null)
                Euro_HUD_Font_16 = _content.Load<SpriteFont>("Font/Sui Generis Rg 16");
            if (Euro_HUD_Font_18 == null)
                Euro_HUD_Font_18 = _content.Load<SpriteFont>("Font/Sui Generis Rg 18");

            // The aliases are reassigned on every call, so changing RUSSIAN_ON and calling
            // LoadFonts again switches the active set without reloading.
            if (RUSSIAN_ON == false)
            {
                HUD_Font_10 = Euro_HUD_Font_10;
                HUD_Font_12 = Euro_HUD_Font_12;
                HUD_Font_14 = Euro_HUD_Font_14;
                HUD_Font_16 = Euro_HUD_Font_16;
                HUD_Font_18 = Euro_HUD_Font_18;
            }
            else
            {
                HUD_Font_10 = Russian_HUD_Font_10;
                HUD_Font_12 = Russian_HUD_Font_12;
                HUD_Font_14 = Russian_HUD_Font_14;
                HUD_Font_16 = Russian_HUD_Font_16;
                HUD_Font_18 = Russian_HUD_Font_18;
            }
        }

        public void LoadTexture(string name)
        {
            // Loading is skipped when a texture of the same name is already held, so an asset name
            // is added at most once.
            for (int i = 0; i < _texture_list.Count; i++)
            {
                if (_texture_list[i].Name.Equals(name))
                    return;
            }
            _texture_list.Add(_content.Load<Texture2D>(name));
            // Texture2D.Name is set to the asset name so GetTexture and SwitchTexture can later
            // match on it.
            _texture_list[_texture_list.Count - 1].Name = name;
        }

        public void Unload()
        {
            // Each window's Destroy runs before the list is cleared; clearing first would drop the
            // windows without that call.
            for (int i = 0; i < _sprite_list.Count; i++)
            {
                if (_sprite_list[i] != null)
                    _sprite_list[i].Destroy();
            }
            _sprite_list.Clear();
            _texture_list.Clear();
            _dialog_box.Unload();
        }

        public void ResetAllPositions()
        {
            // Reassigning each Position to itself reruns whatever the HUD_Sprite Position setter
            // does, using the current value.
            for (int i = 0; i < _sprite_list.Count; i++)
                _sprite_list[i].Position = _sprite_list[i].Position;
        }

        public HUD_Sprite AddWindow(string name, string texture_name, Vector2 position, bool show = false, bool open = false, string parent_window_name = null)
        {
            // If texture_name was never loaded, texture stays null and the window is built without
            // one. A null or unknown parent_window_name likewise leaves parent_window null.
            Texture2D texture = null;
            GetTexture(texture_name, ref texture);
            HUD_Sprite parent_window = null;
            GetWindow(parent_window_name, ref parent_window);
            HUD_Sprite new_window = new HUD_Sprite(name, position, texture, parent_window);

            _sprite_list.Add(new_window);
            // Visibility is set after construction, so the show argument decides it; open
            // additionally calls Open.
            new_window.Visible = show;

            if (open == true)
                new_window.Open();

            return new_window;
        }
        public HUD_Sprite AddWindow(string name, string texture_name, Rectangle UV, Vector2 position, bool show = false, bool open = false, string parent_window_name = null)
        {
            Texture2D texture = null;
            GetTexture(texture_name, ref texture);
            HUD_Sprite parent_window = null;
            GetWindow(parent_window_name, ref parent_window);
            HUD_Sprite new_window = new HUD_Sprite(name, position, texture, parent_window);
            // UV is applied only when the new sprite has a drawable batch; otherwise the rectangle
            // is ignored.
            if(new_window.DrawableBatch != null)
                new_window.DrawableBatch.UV = UV;

            _sprite_list.Add(new_window);
            new_window.Visible = show;

            if (open == true)
                new_window.Open();

            return new_window;
        }

        public void OpenWindow(string name)
        {
            // Only the first window with a matching name is opened, and an unknown name does
            // nothing.
            for (int i = 0; i < _sprite_list.Count; i++)
                if (_sprite_list[i] != null)
                {
                    if (_sprite_list[i].Name.Equals(name))
                    {
                        _sprite_list[i].Open();
                        return;
                    }
                }
        }
        public void CloseWindow(string name)
        {
            for (int i = 0; i < _sprite_list.Count; i++)
                if (_sprite_list[i] != null)
                {
                    if (_sprite_list[i].Name.Equals(name))
                    {
                        _sprite_list[i].Close();
                        return;
                    }
                }
        }
        public void RemoveWindow(string name)
        {
            HUD_Sprite window = null;
            // Destroy runs before the window is removed from the list. An unknown name leaves
            // window null, and nothing happens.
            GetWindow(name, ref window);
            if (window != null)
            {
                window.Destroy();
                _sprite_list.Remove(window);
            }
        }
        public void RemoveWindow(HUD_Sprite window)
        {
            if (window != null)
            {
                window.Destroy();
                _sprite_list.Remove(window);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Windows update in list order, which is the order they were added, and the dialog box
            // updates last.
            for (int i = 0; i < _sprite_list.Count; i++)
            {
                if (_sprite_list[i] != null)
                    _sprite_list[i].Update();
            }

            if (_dialog_box != null)
            {
                _dialog_box.Update();
            }
        }
        public void DrawDialogString()
        {
            if (_dialog_box != null)
            {
                SpriteBatch sprite_batch = IxnoVik.GraphicEngine.RenderManager.Instance.SpriteBatch;

                // Begin/End wrap only the dialog text, so this must not be called while the shared
                // SpriteBatch is already inside a Begin.
                sprite_batch.Begin();

                _dialog_box.DrawString();

                sprite_batch.End();
            }
        }
        public void DrawString(IxnoVik.GraphicEngine.DrawableBatches.SPG_SpriteDrawableBatch sprite)
        {
            SpriteBatch sprite_batch = IxnoVik.GraphicEngine.RenderManager.Instance.SpriteBatch;

            sprite_batch.Begin();

            for (int i = 0; i < _sprite_list.Count; i++)
            {
                // The match is by reference, so only windows whose drawable batch is the one being
                // rendered draw their text. All of them draw within this single Begin/End pair.
                if (_sprite_list[i] != null && _sprite_list[i].DrawableBatch == sprite)
                    _sprite_list[i].DrawString();
            }

            sprite_batch.End();
        }

        private void GetTexture(string name, ref Texture2D texture)
        {
            for (int i = 0; i < _texture_list.Count; i++)
            {
                if (_texture_list[i] != null)
                {
                    // A missing name leaves the ref argument unchanged, which is why callers
                    // initialise it to null first.
                    if (_texture_list[i].Name.Equals(name))
                    {
                        texture = _texture_list[i];
                        return;
                    }
                }
            }
        }
        public void GetWindow(string name, ref HUD_Sprite sprite)
        {
            // A null name skips the search, so AddWindow with no parent name keeps parent_window
            // null.
            if (name != null)
            {
                for (int i = 0; i < _sprite_list.Count; i++)
                {
                    if (_sprite_list[i] != null)
                    {
                        if (_sprite_list[i].Name.Equals(name))
                        {
                            sprite = _sprite_list[i];
                            return;
                        }
                    }
                }
            }
        }
        public bool SwitchTexture(HUD_Sprite window, string new_texture)
        {
            Texture2D texture = null;
            GetTexture(new_texture, ref texture);
            // Returns false when new_texture is null or the window already holds a texture of that
            // name. For example, if the window's texture is "a", new_texture "a" gives false,
            // while "b" assigns the looked-up texture and gives true.
            if (new_texture != null)
            {
                if (window.Texture == null || window.Texture.Name != new_texture)
                {
                    window.Texture = texture;
                    return true;
                }
            }
            return false;
        }
        public bool SwitchTexture(string name, string new_texture)
        {
            HUD_Sprite sprite = null;
            GetWindow(name, ref sprite);

            // An unknown window name returns false without touching any texture.
            if (sprite != null)
                return SwitchTexture(sprite, new_texture);
            return false;
        }
    }
}
