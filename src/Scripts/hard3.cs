/*
 * Sets up two switches and two moving platforms on row 8 that run in opposite directions between
 * tile x 3 and tile x 71. Each switch drives one platform: Right sets its velocity to 2 and Left
 * sets it to 0, and each platform's HitEnd handler stops it at the end of its run. Both platforms
 * start with velocity 0, so nothing moves until a switch is pushed right. The platforms are kept
 * in fields so the event handlers can reach them.
 */
using System;
using Microsoft.Xna.Framework;
using System.Diagnostics;



namespace Being.Scripts
{
    class hard3 : Script
    {
        MovingPlatform platform;
        MovingPlatform returnPlatform;

        public override void OnEnter()
        {
            base.OnEnter();

            Switch newSwitch = new Switch(BeingGlobals.ContentManager);
            // 5 * 64 + 63 = 383 and 7 * 64 + 9 = 457.
            newSwitch.Position = new Vector2(5 * 64 + 63, 7 * 64 + 9);  //x=5,y=7 tile size 64
            newSwitch.Left += new EventHandler(switch_Left);
            newSwitch.Right += new EventHandler(switch_Right);
            this.gameLevel.Actors.Add(newSwitch);

            Switch newReturnSwitch = new Switch(BeingGlobals.ContentManager);
            newReturnSwitch.Position = new Vector2(69 * 64, 7 * 64 + 9);  //x=69,y=7 tile size 64
            newReturnSwitch.Left += new EventHandler(returnSwitch_Left);
            newReturnSwitch.Right += new EventHandler(returnSwitch_Right);
            this.gameLevel.Actors.Add(newReturnSwitch);

            PlatformData newData = new PlatformData();
            newData.CollisionGroup = (int)CollisionGroup.World;
            newData.IsPlatform = true;
            newData.PlatformVelocity = 0.0f;
            newData.PlatformWidth = 4;
            // The start is (200, 536) and the stop is (4600, 536); the return platform uses the
            // same two points reversed.
            newData.Position = new Vector2(3 * 64 + 8, 8 * 64 + 24);
            newData.StopPosition = new Vector2(71 * 64 + 56, 8 * 64 + 24);

            this.platform = new MovingPlatform(newData, BeingGlobals.ContentManager);
            this.platform.SetActorData(newData);
            this.platform.HitEnd += new EventHandler(platform_HitEnd);
            this.gameLevel.Actors.Add(this.platform);

            PlatformData returnData = new PlatformData();
            returnData.CollisionGroup = (int)CollisionGroup.World;
            returnData.IsPlatform = true;
            returnData.PlatformVelocity = 0.0f;
            returnData.PlatformWidth = 4;
            returnData.Position = new Vector2(71 * 64 + 56, 8 * 64 + 24);
            returnData.StopPosition = new Vector2(3 * 64 + 8, 8 * 64 + 24);

            this.returnPlatform = new MovingPlatform(returnData, BeingGlobals.ContentManager);
            this.returnPlatform.SetActorData(returnData);
            this.returnPlatform.HitEnd += new EventHandler(returnPlatform_HitEnd);
            this.gameLevel.Actors.Add(this.returnPlatform);

            this.gameLevel.SortActors();
        }

        void platform_HitEnd(object sender, EventArgs e)
        {
            // Stopping on HitEnd keeps the platform at its end point until a switch sets a
            // velocity again.
            platform.PlatformVelocity = 0.0f;
        }

        void switch_Left(object sender, EventArgs e)
        {
            platform.PlatformVelocity = 0.0f;
        }


        void switch_Right(object sender, EventArgs e)
        {
            // A Right push after HitEnd sets the velocity back to 2.
            platform.PlatformVelocity = 2.0f;
        }



        void returnPlatform_HitEnd(object sender, EventArgs e)
        {
            returnPlatform.PlatformVelocity = 0.0f;
        }

        void returnSwitch_Left(object sender, EventArgs e)
        {
            returnPlatform.PlatformVelocity = 0.0f;
        }


        void returnSwitch_Right(object sender, EventArgs e)
        {
            returnPlatform.PlatformVelocity = 2.0f;
        }
    }
}
