/*
 * A two-position switch actor that starts on the left and flips each time Toggle is called. Each
 * flip raises the Left or Right event for the new position, then plays a ten-frame transition
 * animation. Update only advances that animation. Reset returns the switch to the left position
 * and the Default frame without raising any event.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Being
{
	public class Switch : Actor
	{
		/// <summary>
		/// True means left; the switch starts there and Reset restores it.
		/// </summary>
		private bool leftPosition = true;

		public event EventHandler Left;

		public event EventHandler Right;
	
		public Switch(ContentManager content)
		{
			animations["Default"] = new Animation();
			animations["Default"].texture = content.Load<Texture2D>("Graphics/switch");
			animations["Default"].frames = new Rectangle[1];
			animations["Default"].frames[0] = new Rectangle(1, 1, 89, 46);
			animations["Default"].loop = false;
			animations["Default"].millisecondsPerFrame = 10000;

			// Ten frames at 25 ms each give a 250 ms transition; loop is false, so the animation
			// plays once per toggle.
			animations["SwitchRight"] = new Animation();
			animations["SwitchRight"].texture = content.Load<Texture2D>("Graphics/switch");
			animations["SwitchRight"].frames = new Rectangle[10];
			animations["SwitchRight"].frames[0] = new Rectangle(92, 1, 89, 46);
			animations["SwitchRight"].frames[1] = new Rectangle(183, 1, 89, 46);
			animations["SwitchRight"].frames[2] = new Rectangle(274, 1, 89, 46);
			animations["SwitchRight"].frames[3] = new Rectangle(365, 1, 89, 46);
			animations["SwitchRight"].frames[4] = new Rectangle(456, 1, 89, 46);
			animations["SwitchRight"].frames[5] = new Rectangle(547, 1, 89, 46);
			animations["SwitchRight"].frames[6] = new Rectangle(638, 1, 89, 46);
			animations["SwitchRight"].frames[7] = new Rectangle(729, 1, 89, 46);
			animations["SwitchRight"].frames[8] = new Rectangle(820, 1, 89, 46);
			animations["SwitchRight"].frames[9] = new Rectangle(911, 1, 89, 46);
			animations["SwitchRight"].loop = false;
			animations["SwitchRight"].millisecondsPerFrame = 25;

			// The same frames in reverse order, ending on the Default frame's rectangle at (1, 1).
			animations["SwitchLeft"] = new Animation();
			animations["SwitchLeft"].texture = content.Load<Texture2D>("Graphics/switch");
			animations["SwitchLeft"].frames = new Rectangle[10];
			animations["SwitchLeft"].frames[0] = new Rectangle(820, 1, 89, 46);
			animations["SwitchLeft"].frames[1] = new Rectangle(729, 1, 89, 46);
			animations["SwitchLeft"].frames[2] = new Rectangle(638, 1, 89, 46);
			animations["SwitchLeft"].frames[3] = new Rectangle(547, 1, 89, 46);
			animations["SwitchLeft"].frames[4] = new Rectangle(456, 1, 89, 46);
			animations["SwitchLeft"].frames[5] = new Rectangle(365, 1, 89, 46);
			animations["SwitchLeft"].frames[6] = new Rectangle(274, 1, 89, 46);
			animations["SwitchLeft"].frames[7] = new Rectangle(183, 1, 89, 46);
			animations["SwitchLeft"].frames[8] = new Rectangle(92, 1, 89, 46);
			animations["SwitchLeft"].frames[9] = new Rectangle(1, 1, 89, 46);
			animations["SwitchLeft"].loop = false;
			animations["SwitchLeft"].millisecondsPerFrame = 25;

			currentFrame = 0;
			currentAnimation = "Default";
			animationTime = 0;

			// Every frame is 89x46, so that becomes the actor's size.
			int width = int.MinValue;
			int height = int.MinValue;

			foreach(KeyValuePair<string, Animation> animation in animations)
			{
				for(int i = 0; i < animation.Value.frames.Length; i++)
				{
					width = System.Math.Max(animation.Value.frames[i].Width, width);
					height = System.Math.Max(animation.Value.frames[i].Height, height);
				}
			}

			size.X = width;
			size.Y = height;
			
			// Sort order 0 places the switch ahead of order-1 actors in the level's list, so those
			// actors draw over it.
			sortOrder = 0;
			// Actors whose CollidesWith includes Group4 can detect the switch and handle the
			// contact themselves.
			collisionGroup = CollisionGroup.Group4;
		}

		public override void Reset()
		{
			leftPosition = true;

			currentFrame = 0;
			currentAnimation = "Default";
			animationTime = 0;
		}

		public override void Update(GameTime gameTime, GameLevel level)
		{
			UpdateAnimation(gameTime);
		}

		/// <summary>
		/// The switch never responds to contact itself, so in GameLevel's pair loop the other actor
		/// gets the collision with the push vector negated, provided that actor's mask includes
		/// Group4.
		/// </summary>
		public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
		{
			return false;
		}

		/// <summary>
		/// Flipping first means the first call after construction or Reset goes right. Listeners
		/// fire before the animation starts and receive null event args; an event with no handlers
		/// is skipped.
		/// </summary>
		public void Toggle()
		{
			leftPosition = !leftPosition;

			if(leftPosition)
			{
				if(Left != null)
					Left(this, null);
				
				PlayAnimation("SwitchLeft");
			}
			else
			{
				if(Right != null)
					Right(this, null);
				
				PlayAnimation("SwitchRight");
			}
		}
	}
}
