/*
 * On entering the level, adds a friend who says one line and a lit star, but only while the save
 * flag "_friend1" is false. Positions are given in 64-pixel tiles plus a pixel offset.
 */
namespace Being.Scripts
{
    class easy4 : Script
    {
        public override void OnEnter() 
        {
            if (!BeingGlobals.saveGameData["_friend1"])
            {
                Dialogue friendIntro = new Dialogue();
                friendIntro.AddData("Buddy", "Hey Being!  Thanks for coming to rescue me.  Grab this magical star and go stop Zargon.");

                Friend friend = new Friend(BeingGlobals.ContentManager, 1);
                // Tile (13, 3) plus offset (7, 12) gives (839, 204).
                friend.Position = new Microsoft.Xna.Framework.Vector2(13 * 64 + 7, 3 * 64 + 12);
                friend.Dialogue = friendIntro;
                friend.FacingRight = false;

                Star star = new Star(BeingGlobals.ContentManager, 1);
                star.Lit = true;
                star.Position = new Microsoft.Xna.Framework.Vector2(19 * 64 + 30, 2 * 64 + 56);
                star.Collide = true;

                gameLevel.Actors.Add(friend);
                gameLevel.Actors.Add(star);

                // Re-sorted after adding, so the new actors take their place among the existing
                // ones.
                gameLevel.SortActors();
            }
        }

    }
}
