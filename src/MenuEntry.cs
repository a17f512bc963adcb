using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
    /// <summary>
    /// Base class for entries in a MenuScreen.
    /// </summary>
    public abstract class MenuEntry
    {
        /// <summary>
        /// Private backing delegate, so only HandleSelection can raise Selected; subscribers go
        /// through the event accessors.
        /// </summary>
        EventHandler selectedHandler;
        

        /// <summary>
        /// Gets the height of this menu entry.
        /// </summary>
        public abstract float Height
        {
            // MenuScreen adds this to the Y position after drawing each entry, so it sets the
            // spacing to the next entry.
            get;
        }

        /// <summary>
        /// The horizontal justification of this MenuEntry
        /// </summary>
        private Alignment alignment;

        /// <summary>
        /// If false, the menu item will be displayed in disabled state (the default one is true)
        /// </summary>
        private bool enabled;



        /// <summary>
        /// Gets or sets the horizontal justification of this MenuEntry.
        /// </summary>
        public Alignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }

        /// <summary>
        /// Gets/sets a value indicating the item should be displayed enabled or not.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler Selected
        {
            add { selectedHandler += value; }
            remove { selectedHandler -= value; }
        }



        /// <summary>
        /// Constructor .
        /// </summary>
        public MenuEntry()
            :this(Alignment.Left, true)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuEntry(Alignment alignment, bool enabled)
        {
            // Entries made with the parameterless constructor are left aligned and enabled.
            this.alignment = alignment;
            this.enabled = enabled;
        }



        /// <summary>
        /// Method for updating the menu entry.
        /// </summary>
        public virtual void Update(bool isSelected, GameTime gameTime)
        {
        }

        /// <summary>
        /// Method for draw the menu entry. This can be overridden to
        /// customize the appearance.
        /// </summary>
        public abstract void Draw(SpriteBatch spriteBatch, Vector2 position,
                                  bool isSelected, GameTime gameTime);

        /// <summary>
        /// Called when this entry is selected.
        /// </summary>
        public void HandleSelection()
        {
            // Handlers receive this entry as sender and null event args, so they must not read the
            // args.
            if (selectedHandler != null)
                selectedHandler(this, null);
        }
    }
}
