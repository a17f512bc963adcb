using System;
using Microsoft.Xna.Framework;

namespace Being
{
    /// <summary>
    /// The states a screen passes through as it comes on, shows and goes off.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// A layer of the game held by the ScreenManager: a menu, the gameplay or an ending screen.
    /// </summary>
    public abstract class GameScreen
    {
        private TimeSpan transitionOnTime = TimeSpan.Zero;
        private TimeSpan transitionOffTime = TimeSpan.Zero;
        // 1 is fully off, 0 fully on; a new screen starts off and comes on.
        private float transitionPosition = 1;
        private ScreenState screenState = ScreenState.TransitionOn;
        private bool isPopup;
        private bool isExiting;
        private bool otherScreenHasFocus;
        private ScreenManager screenManager;

        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }

        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        /// <summary>
        /// Runs from 1 to 0 while the screen comes on, and from 0 to 1 while it goes off.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
        }

        /// <summary>
        /// 255 when the screen is fully on, 0 when it is fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - transitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        /// <summary>
        /// Set while the screen goes off for good; it is removed once the transition ends.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            set { isExiting = value; }
        }

        /// <summary>
        /// True when the screen is on or coming on and no screen above it has the input.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (screenState == ScreenState.TransitionOn || screenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            set { screenManager = value; }
        }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Moves the transition on or off; covered screens go off, exiting screens go off and are
        /// removed.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                    ScreenManager.RemoveScreen(this);
            }
            else if (coveredByOtherScreen)
            {
                screenState = UpdateTransition(gameTime, transitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                screenState = UpdateTransition(gameTime, transitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Returns true while the position is still moving towards its end.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = 1;
            if (time != TimeSpan.Zero)
                delta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);

            transitionPosition += delta * direction;

            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void HandleInput(InputState input) { }

        public abstract void Draw(GameTime gameTime);

        /// <summary>
        /// Lets the screen go off before it is removed; with no off time it is removed at once.
        /// </summary>
        public void ExitScreen()
        {
            if (transitionOffTime == TimeSpan.Zero)
                ScreenManager.RemoveScreen(this);
            else
                isExiting = true;
        }
    }
}
