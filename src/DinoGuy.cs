/*
 * A flying actor that sweeps back and forth across the level at 10 pixels per update and never
 * reacts to collisions itself. Each time it turns around, it moves its height to the player's
 * current band of three tiles, so every pass crosses the player's level.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Being
{
	public class DinoGuy : Actor
	{
		public DinoGuy(ContentManager content)
		{
			animations["Flying"] = new Animation();
			animations["Flying"].frames = new Rectangle[2];
			animations["Flying"].loop = false;
			animations["Flying"].millisecondsPerFrame = 10000;
			animations["Flying"].texture = content.Load<Texture2D>("Graphics/sprites");
			animations["Flying"].frames[0] = new Rectangle(1, 288, 120, 70);

			currentFrame = 0;
			currentAnimation = "Flying";
			animationTime = 0;

			// Starting at int.MinValue lets the first frame set the size; the 120x70 frame makes
			// the actor 120 wide and 70 high.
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

			collisionInfo.Data = new Color[width * height];
            // Group2 lets other actors detect it, while None means it never starts a collision
            // response in GameLevel's pair loop.
            collisionGroup = CollisionGroup.Group2;
            collidesWith = CollisionGroup.None;
            sortOrder = 1;
		}

		public override void Reset()
		{

		}

		public override void Draw(SpriteBatch spriteBatch)
		{
			base.Draw(spriteBatch);
		}
		
		public override void Update(GameTime gameTime, GameLevel level)
		{
            gameLevel = level;

			if(facingRight)
			{
				if(position.X > 1700f)
				{
					facingRight = false;
                    // Y snaps down to a multiple of 96 pixels (three 32-pixel tiles): a player at
                    // Y 250 gives floor(250 / 96) = 2, so the flyer moves to Y 192.
                    position.Y = (float)System.Math.Floor(gameLevel.Player.Position.Y / (GameLevel.TILE_SIZE * 3)) * GameLevel.TILE_SIZE * 3;
                    
				}
				else
				{
					position.X += 10;
				}
			}
			else
			{
				if(position.X < -100f)
				{
					facingRight = true;
                    position.Y = (float)System.Math.Floor(gameLevel.Player.Position.Y / (GameLevel.TILE_SIZE * 3)) * GameLevel.TILE_SIZE * 3;
				}
				else
				{
					position.X -= 10;
				}
			}
		}

		public override bool HandleCollision(Actor actor, Vector2 pushVector, GameTime gameTime)
		{
			return false;
		}
	}
}
