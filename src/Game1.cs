/*
 * Runs the XNA game loop. The constructor sizes the back buffer, and FirstInit must create the
 * shared Data, Draw and UI objects before Run so that LoadContent can load them. Update drives
 * game state from frame counts and skips gameplay while a dialogue or menu is open; on the console
 * it also watches the system guide to pause and resume music. Choosing a save device runs
 * asynchronously, and the save is loaded in the callback.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace Diplomatie
{

    public class Game1 : Microsoft.Xna.Framework.Game
    {
        Data _D;
        Draw _Draw;
        UI _UI;

        /// <summary>
        /// Counts Update calls; the modulo checks in Update derive slower cadences from it.
        /// </summary>
        int _Slow = 0;
        /// <summary>
        /// Grows once every 60 Update calls, even while gameplay is paused.
        /// </summary>
        int _Time = 0;

        SpriteBatch _Batch;

        Rectangle _ScreenSize;
        public Viewport _ViewPort;
        public Viewport _ViewPortXBOX;
        float _Scale = 1;
        public bool XBOX = true;

        public bool trial = false;
        public bool inGuide = false;

        public string gameName = "5 Minutes RPG";

        public Game1()
        {
            setScreenSize();
            Content.RootDirectory = "Content";
            Window.Title = gameName;
        }

        internal void setScreenSize()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);

            int Width = 800;
            // Picks the widest mode that is wider than 800 with an aspect ratio between 1.3 and
            // 1.35, skipping width 1400.
            foreach (DisplayMode D in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {
                if (D.AspectRatio > 1.3f && D.AspectRatio < 1.35f)
                {
                    if (D.Width > Width && D.Width != 1400)
                    {
                        Width = D.Width;
                        _ScreenSize.Width = D.Width;
                        _ScreenSize.Height = D.Height;
                    }
                }
            }

            if (XBOX)
            {
                // A 768-pixel-tall mode gives 768 / 600 * 0.9 = 1.152.
                _Scale = _ScreenSize.Height / 600f * 0.9f;
            }

            _ViewPort = new Viewport(_ScreenSize);

            graphics.PreferredBackBufferWidth = _ScreenSize.Width;
            graphics.PreferredBackBufferHeight = _ScreenSize.Height;

            if (!XBOX)
            {
                graphics.IsFullScreen = true;
            }
            graphics.ApplyChanges();
            
            graphics.GraphicsDevice.Viewport = new Viewport(_ScreenSize);

            if (XBOX)
            {
                // Shrinks the drawing area by a margin of 1/24 on each side, so 1024x768 becomes x
                // 42, y 32, width 939, height 704. The device viewport set above keeps the full
                // screen.
                _ScreenSize = new Rectangle(_ScreenSize.Width / 24, _ScreenSize.Height / 24, _ScreenSize.Width - _ScreenSize.Width / 12, _ScreenSize.Height - _ScreenSize.Height / 12);
                _ViewPortXBOX = new Viewport(_ScreenSize);
            }
        }

        internal Point getScreenSize()
        {
            return new Point(_ScreenSize.Width, _ScreenSize.Height);
        }

        internal void setScale(float val)
        {
            _Scale = val;
        }

        internal void FirstInit()
        {
            _D = new Data(this);
            _Draw = new Draw(this, _D);
            _UI = new UI(this, _D);
        }

        internal UI getUI()
        {
            return _UI;
        }

        internal GraphicsDevice getGraphicDevice()
        {
            return GraphicsDevice;
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            _Draw.Load(Content);
            _D.load(Content);
            _UI.resetButton();
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            if (XBOX) XBOXUpdate();

            _UI.checkControl();
            _Slow++;
            // Gameplay freezes while a dialogue or menu is shown, but _Slow keeps counting so the
            // cadences below stay in phase.
            if (_D.getText().noDialogue() && !getUI().inMenu())
            {
                _D.update();

                if (_Slow % 15 == 0) _D.addWaterRythm();

                if (_Slow % 5 == 0)
                {
                    _D.getNPC().updateAnimation();

                    // Nesting loses no ticks because 60 is a multiple of 5. At XNA's default 60
                    // updates per second, this runs once a second.
                    if (_Slow % 60 == 0)
                    {
                        _D.updateSlow();
                        _D._PlayTime++;
                    }
                    
                }
            }

            if (_Slow % 60 == 0)
            {
                _Time++;
                _D.getSound().updateSlow();
            }

            base.Update(gameTime);
            
        }

        private void XBOXUpdate()
        {
            trial = Guide.IsTrialMode;
            // Music pauses while the guide is open, and inGuide makes it resume only once, on the
            // first update after the guide closes. The pause menu (page 10, menu 2) opens only if
            // no menu is already up.
            if (Guide.IsVisible == true)
            {
                inGuide = true;
                _D.getSound().pauseMusic();
                if (!_UI.inMenu())
                {
                    _UI.setPage(10);
                    _UI.setMenu(2);
                }

            }
            else if (inGuide)
            {
                inGuide = false;
                _D.getSound().resumeMusic();
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // Created lazily on the first Draw, once GraphicsDevice exists.
            if (_Batch == null) _Batch = new SpriteBatch(GraphicsDevice);

            _Draw.draw(_Batch);

            base.Draw(gameTime);
        }

        internal int getTime()
        {
            return _Time;
        }

        internal float getScale()
        {
            return _Scale;
        }

        public void searchDevice()
        {
            // The search flag keeps a second selector from opening while one is pending.
            if (!_D.getSave().search && !Guide.IsVisible)
            {
                _D.getSave().search = true;
                StorageDevice.BeginShowSelector(foundDevice, null);
            }
        }

        private void foundDevice(IAsyncResult r)
        {
            if (r.IsCompleted)
            {
                _D.getSave().device = StorageDevice.EndShowSelector(r);
                _D.getSave().charger();
            }
            // Cleared whether or not the selector completed, so searchDevice can be called again.
            _D.getSave().search = false;
        }
    }
}
