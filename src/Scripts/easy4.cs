namespace Being.Scripts
{
    /// <summary>
    /// Level script that places the friend and a lit star only while the save flag is unset.
    /// </summary>
    class easy4 : Script
    {
        public override void OnEnter() 
        {
            // The indexer read needs "_friend1" to already exist in saveGameData.
            if (!BeingGlobals.saveGameData["_friend1"])
            {
                Dialogue FriendIntro = new Dialogue();
                FriendIntro.AddData("Buddy", "Hey Being!  Thanks for coming to rescue me.  Grab this magical star and go stop Zargon.");

                Friend OldFriend = new Friend(BeingGlobals.ContentManager, 1);
                // Tile coordinates times a 64-unit tile plus an offset: (13*64+7, 3*64+12) = (839,
                // 204).
                OldFriend.Position = new Microsoft.Xna.Framework.Vector2(13 * 64 + 7, 3 * 64 + 12);
                OldFriend.Dialogue = FriendIntro;
                OldFriend.FacingRight = false;

                Star FinalStar = new Star(BeingGlobals.ContentManager, 1);
                FinalStar.Lit = true;
                // (19*64+30, 2*64+56) = (1246, 184).
                FinalStar.Position = new Microsoft.Xna.Framework.Vector2(19 * 64 + 30, 2 * 64 + 56);
                FinalStar.Collide = true;

                gameLevel.Actors.Add(OldFriend);
                gameLevel.Actors.Add(FinalStar);

                // The new actors go in after loading, so the list is sorted again to keep the draw
                // order.
                gameLevel.SortActors();
            }
        }

    }
}
