/*
 * Sets up one level when it is entered: a switch that starts and stops a moving platform and,
 * until the third friend is saved, a friend with dialogue plus a lit star. It also sets FreeThrow
 * on every PlantMan actor in the level.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Being.Scripts
{
    class hard4 : Script
    {
        MovingPlatform platform;

        public override void OnEnter()
        {
            base.OnEnter();

            Switch sw = new Switch(BeingGlobals.ContentManager);
            sw.Position = new Vector2(351, 521);
            sw.Left += new EventHandler(switch_Left);
            sw.Right += new EventHandler(switch_Right);

            PlatformData platformData = new PlatformData();
            platformData.CollisionGroup = (int)CollisionGroup.Group4;
            platformData.IsPlatform = true;
            // Speed 0 means the platform starts still. switch_Right gives it speed 2 along the x
            // track from 200 to 3000, and switch_Left stops it again.
            platformData.PlatformVelocity = 0.0f;
            platformData.PlatformWidth = 4;
            platformData.Position = new Vector2(200, 600);
            platformData.StopPosition = new Vector2(3000, 600);

            platform = new MovingPlatform(platformData, BeingGlobals.ContentManager);
            platform.SetActorData(platformData);

            // Touching star number 3 sets _friend3 to true, so after that the friend and star are
            // no longer added.
            if (BeingGlobals.saveGameData["_friend3"] == false)
            {
                Dialogue d = new Dialogue();
                d.AddData("Buddy", "Thank you for saving me, Being!  Take this magical star and go stop Zargon.");

                Friend buddy = new Friend(BeingGlobals.ContentManager, 3);
                buddy.Position = new Vector2(311, 140);
                buddy.Dialogue = d;
                buddy.FacingRight = false;

                Star star = new Star(BeingGlobals.ContentManager, 3);
                star.Lit = true;
                star.Position = new Vector2(444, 120);
                star.Collide = true;

                gameLevel.Actors.Add(buddy);
                gameLevel.Actors.Add(star);
            }

            gameLevel.Actors.Add(sw);
            gameLevel.Actors.Add(platform);

            // Sorting runs after all additions so the new actors are included.
            gameLevel.SortActors();

            // Covers every actor in the level, not only the ones added here.
            foreach (Actor actor in gameLevel.Actors)
            {
                if (actor is PlantMan)
                {
                    ((PlantMan)actor).FreeThrow = true;
                }
            }
        }

        void switch_Left(object sender, EventArgs e)
        {
            platform.PlatformVelocity = 0.0f;
        }

        void switch_Right(object sender, EventArgs e)
        {
            platform.PlatformVelocity = 2.0f;
        }
    }
}
