/*
 * Level script that runs on entering the level. While save flag "_friend2" is false, it places a
 * friend with a one-line dialogue and a lit, collidable star into the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Being;

namespace Being.Scripts
{
    class medium4 : Script
    {
        public override void OnEnter()
        {
            // When the flag is true, nothing is added.
            if (!BeingGlobals.saveGameData["_friend2"])
            {
                // dialogue
                Dialogue dialogue = new Dialogue();
                dialogue.AddData("Freddy", "Thanks for saving me, Being!  Use this magical star to stop Zargon.");

                // friend
                Friend friend = new Friend(BeingGlobals.ContentManager, 2);
                // Positions are fixed level coordinates in pixels.
                friend.Position = new Vector2(2470.0f, 1516.0f);
                friend.Dialogue = dialogue;
                friend.FacingRight = true;

                // star
                Star star = new Star(BeingGlobals.ContentManager, 2);
                star.Lit = true;
                star.Position = new Vector2(2174.0f, 1467.0f);
                star.Collide = true;

                // add objects to the level
                gameLevel.Actors.Add(friend);
                gameLevel.Actors.Add(star);
                // Re-sorts after both additions so the new actors take their place in the actors'
                // order.
                gameLevel.SortActors();
            }
        }
    }
}
