/*
 * Loads one level and runs it each frame. The constructor builds the tile data, music, actors,
 * optional level script and camera. Update then runs the script, dialogue, death handling, actor
 * movement, pairwise collisions and camera follow in a fixed order. Actors call Move, TestBounds
 * and TestRay to collide with the tile grid, whose Bounds flags mark which sides of a tile block
 * movement. Draw renders the background, visible tile layers, actors in list order and any
 * dialogue.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Being.Scripts;

namespace Being
{
	public class GameLevel
	{
		public const int TILE_SIZE = 32;

        /// <summary>
        /// Shrinks the scanned span across the direction of motion, so that an edge lying exactly
        /// on a tile boundary does not pull in the neighbouring row or column.
        /// </summary>
        protected const float COLLISION_ADJUSTMENT = 0.0001f;

        /// <summary>
        /// Camera steps shorter than this many pixels are undone in Update.
        /// </summary>
        protected const float MINIMUM_CAMERA_MOVE = 1f;

        public bool LevelExited
        {
            get
            {
                return player.LevelExited;
            }
        }

        public bool StarExit
        {
            get
            {
                return player.StarExit;
            }
        }

        public string NextLevelName
        {
            get
            {
                return player.NextLevelName;
            }
        }

		protected List<Actor> actors;

		/// <summary>
		/// Holds queued actors; Update moves them into actors before its loops walk that list.
		/// </summary>
		protected List<Actor> newActors;
		
		protected Player player;

		protected Texture2D boundsTexture;

		protected Texture2D tilesTexture;

		protected Texture2D backgroundTexture;

		protected LevelData levelData;

		protected float gravity;

		public float Gravity
		{
			get { return gravity; }
		}

		protected Camera camera;

		protected SaveGameData saveGameData;

		public Player Player
		{
			get { return player; }
		}

		public List<Actor> Actors
		{
			get { return actors; }
		}

		public List<Actor> NewActors
		{
			get { return newActors; }
		}

		public Camera Camera
		{
			get { return camera; }
		}

        public Vector2 SizeInPixels
        {
            get { return new Vector2(levelData.Width * TILE_SIZE, levelData.Height * TILE_SIZE); }
        }

        /// <summary>
        /// Name of the entry point the player starts at; ResetLevel looks it up again on every
        /// reset.
        /// </summary>
        protected string entryPoint;

		// Levelscript
		protected Script script;

		// For dialogues
		protected Dialogue activeDialogue;

		public Dialogue ActiveDialogue
		{
			get { return activeDialogue; }
			set { activeDialogue = value; }
		}

		public GameLevel(string levelName, ContentManager contentManager, 
                         SaveGameData saveGameData, PlayerIndex playerIndex, 
                         string entryPoint, bool save)
		{
			// The level script is found by reflection as a class in Being.Scripts with exactly the
			// level's name; when no such class exists, the level runs without a script and every
			// script call is skipped.
			Type scriptType = Type.GetType("Being.Scripts." + levelName);
			if(scriptType != null)
			{
				script = (Script)(Activator.CreateInstance(scriptType));
				script.Initialize(this);
			}

            // Saving records this level and entry point as the resume point before any content is
            // loaded.
            if (save)
            {
                saveGameData.Level = levelName;
                saveGameData.EntryPoint = entryPoint;
                saveGameData.Save();
            }

			actors = new List<Actor>();
			newActors = new List<Actor>();

            player = new Player(contentManager, playerIndex, saveGameData, this);

			levelData = contentManager.Load<LevelData>("Levels/" + levelName);

			boundsTexture = contentManager.Load<Texture2D>("Graphics/bounds");
			tilesTexture = contentManager.Load<Texture2D>("Graphics/tiles");

			if(!String.IsNullOrEmpty(levelData.Background))
			{
				backgroundTexture = contentManager.Load<Texture2D>("Graphics/" + levelData.Background);
			}
			else
			{
				backgroundTexture = contentManager.Load<Texture2D>("Graphics/background_cornflowerblue");
			}

			if(!String.IsNullOrEmpty(levelData.Music))
			{
                // Music restarts only when the requested cue differs by name from the one playing,
                // so levels that share a tune keep it going.
                if (BeingGlobals.backgroundMusic == null ||
                    BeingGlobals.backgroundMusic.Name != levelData.Music)
                {
					// The tune playing before is stopped, so only one plays at a time.
					if (BeingGlobals.backgroundMusic != null)
						BeingGlobals.backgroundMusic.Stop(AudioStopOptions.Immediate);
					BeingGlobals.backgroundMusic = BeingGlobals.soundBank.GetCue(levelData.Music);
                    BeingGlobals.backgroundMusic.Play();
                }
			}

			gravity = levelData.Gravity;

			// CreateActor can return null for some data; those entries are skipped.
			foreach(ActorData data in levelData.Actors)
			{
				Actor actor = Actor.CreateActor(data, contentManager);
				if(actor != null)
					actors.Add(actor);
			}

			// The player is added last and then placed by SortActors, which orders by ascending
			// SortOrder; Draw and Update walk this order, so lower values are drawn first.
			actors.Add(player);
			

			SortActors();

			this.entryPoint = entryPoint;
			this.saveGameData = saveGameData;
			
			// Must follow building the actor list and storing entryPoint, since it resets every
			// actor and moves the player to the named entry point.
			ResetLevel();

			Viewport viewport = new Viewport();
			// The fixed-camera limits below use 640 and 360, half of this 1280x720 viewport.
			viewport.Width = 1280;
			viewport.Height = 720;

			camera = new Camera();
			camera.Viewport = viewport;
            camera.MinimumViewPosition = new Vector2(0f, 0f);
            camera.MaximumViewPosition = SizeInPixels;
            camera.Position = player.Position;

            // A negative coordinate in FixedCameraPosition frees that axis: X < 0 locks only the
            // vertical view, Y < 0 only the horizontal, otherwise both. For example (-1, 400)
            // keeps X following the player, centres Y at 400 and sets its limits to 40 and 760.
            if (levelData.FixedCamera)
            {
                if (levelData.FixedCameraPosition.X < 0)
                {
                    camera.MinimumViewPosition = new Vector2(camera.MinimumViewPosition.X, levelData.FixedCameraPosition.Y - 360f);
                    camera.MaximumViewPosition = new Vector2(camera.MaximumViewPosition.X, levelData.FixedCameraPosition.Y + 360f);
                    camera.Position = new Vector2(camera.Position.X, levelData.FixedCameraPosition.Y);
                }
                else if (levelData.FixedCameraPosition.Y < 0)
                {
                    camera.MinimumViewPosition = new Vector2(levelData.FixedCameraPosition.X - 640f, camera.MinimumViewPosition.Y);
                    camera.MaximumViewPosition = new Vector2(levelData.FixedCameraPosition.X + 640f, camera.MaximumViewPosition.Y);
                    camera.Position = new Vector2(levelData.FixedCameraPosition.X, camera.Position.Y);
                }
                else
                {
                    camera.Position = levelData.FixedCameraPosition;
                    camera.MinimumViewPosition = new Vector2(levelData.FixedCameraPosition.X - 640f, levelData.FixedCameraPosition.Y - 360f);
                    camera.MaximumViewPosition = new Vector2(levelData.FixedCameraPosition.X + 640f, levelData.FixedCameraPosition.Y + 360f);
                }

            }

			// OnEnter runs only after actors are reset and the camera is set up.
			if(script != null)
			{
				script.OnEnter();
			}

			GC.Collect();
		}

		public void SortActors()
		{
			actors.Sort((Actor left, Actor right) => { return (left.SortOrder < right.SortOrder ? -1 : 1); });
		}
		
		public void ResetLevel()
		{
			foreach(Actor actor in actors)
			{
				actor.Reset();
			}
			
			// Only the first entry point with a matching name is used; if none matches, the player
			// keeps the position its Reset left.
			foreach(EntryPointData entryPoint in levelData.EntryPoints)
			{
				if(entryPoint.EntryName == this.entryPoint)
				{
					player.Position = entryPoint.Position;
					player.FacingRight = entryPoint.FacingRight;
					break;
				}
			}
		}
		
		public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
		{
            // Camera corners divided by the tile size give the tile range to draw. The +1 in the
            // loop bounds includes the partly visible last row and column, and the grid check
            // drops indices outside the level.
            Vector2 tileStart = camera.TopLeft / TILE_SIZE;
            Vector2 tileEnd = camera.BottomRight / TILE_SIZE;

            // The background gets its own batch without the camera transform, so it stays fixed on
            // screen.
            spriteBatch.Begin();
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
            spriteBatch.End();
            
            BeingGlobals.spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Immediate, SaveStateMode.None, camera.Transform);

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.None, camera.Transform);
            
			for(int y = (int)tileStart.Y; y < (int)tileEnd.Y + 1; y++)
            {
                for (int x = (int)tileStart.X; x < (int)tileEnd.X + 1; x++)
                {
                    if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height)
                    {
                        if (levelData.Tiles[y, x].BackTile != -1)
                        {
                            // Tile indices map into a sheet 30 tiles wide with a 34-pixel stride
                            // and a 1-pixel offset. Index 31 gives column 1 and row 1, so the
                            // source rectangle starts at (35, 35).
                            Rectangle tileBounds = new Rectangle((levelData.Tiles[y, x].BackTile % 30) * 34 + 1, (levelData.Tiles[y, x].BackTile / 30) * 34 + 1, TILE_SIZE, TILE_SIZE);
                            spriteBatch.Draw(tilesTexture, new Vector2(x * TILE_SIZE, y * TILE_SIZE), tileBounds, Color.White);
                        }

                        // Back, middle and front layers are drawn in that order, so later layers
                        // cover earlier ones.
                        if (levelData.Tiles[y, x].MiddleTile != -1)
                        {
                               Rectangle tileBounds = new Rectangle((levelData.Tiles[y, x].MiddleTile % 30) * 34 + 1, (levelData.Tiles[y, x].MiddleTile / 30) * 34 + 1, TILE_SIZE, TILE_SIZE);
                               spriteBatch.Draw(tilesTexture, new Vector2(x * TILE_SIZE, y * TILE_SIZE), tileBounds, Color.White);
                        }
                
						if (levelData.Tiles[y, x].FrontTile != -1)
						{
							Rectangle tileBounds = new Rectangle((levelData.Tiles[y, x].FrontTile % 30) * 34 + 1, (levelData.Tiles[y, x].FrontTile / 30) * 34 + 1, TILE_SIZE, TILE_SIZE);
							spriteBatch.Draw(tilesTexture, new Vector2(x * TILE_SIZE, y * TILE_SIZE), tileBounds, Color.White);
						}

                        // The bounds overlay is drawn only when enabled in options; its source
                        // column is the Bounds value minus one, at the same 34-pixel stride.
                        if (BeingGlobals.gameOptions.BoundariesEnabled && levelData.Tiles[y, x].Bounds != Bounds.None)
                        {
                            spriteBatch.Draw(boundsTexture, new Vector2(x * TILE_SIZE, y * TILE_SIZE),
                                     new Rectangle(((int)(levelData.Tiles[y, x].Bounds) - 1) * 34 + 1, 1, TILE_SIZE, TILE_SIZE), Color.White);
                        }

                    }
                }
            }
            
            // Actors are drawn after all tiles, so every active actor appears above the tile
            // layers.
            foreach(Actor actor in actors)
            {
                if (actor.IsActive)
                {
                    actor.Draw(spriteBatch);
                }
            }
            
            spriteBatch.End();
            BeingGlobals.spriteBatch.End();

			// The dialogue is drawn after the world batches end, in a batch without the camera
			// transform, so it sits in screen space.
			if(activeDialogue != null)
			{
                spriteBatch.Begin();
				activeDialogue.Draw(spriteBatch);
                spriteBatch.End();
			}

			if(script != null)
			{
				script.Draw(spriteBatch);
			}

        }

        public void Update(GameTime gameTime)
        {
			// When Script.Update returns false, the rest of the frame is skipped, freezing actors,
			// collisions and the camera.
			if(script != null)
			{
				//Update script and determine if the player is allowed input
				if(!script.Update(gameTime))
				{
					return;
				}
			}

			if(activeDialogue != null)
			{
				// While the dialogue reports it is still running, the world stays paused. Once it
				// ends, it is cleared, the player's input is reset and the frame continues.
				if(activeDialogue.Update(gameTime))
				{
					return;
				}
				else
				{
					activeDialogue = null;
					player.ResetInput();
				}
			}

			// Death hands control to the script's OnDeath if there is a script; otherwise the
			// level resets in place. Either way, nothing else updates this frame.
			if(player.Dead)
			{
				if(script != null)
				{
					script.OnDeath();
					return;
				}
				else
				{
					ResetLevel();
					return;
				}
			}
			
			// Queued actors join here, before the loops below, because adding to a List while a
			// foreach walks it throws.
			if(newActors.Count > 0)
			{
				actors.AddRange(newActors);
				newActors.Clear();
			}
		
			foreach(Actor actor in actors)
			{
				// Every actor moves before any collision test, so the tests see this frame's
				// positions.
				actor.Move(this, gameTime);
			}

        	foreach (Actor a1 in actors)
        	{
            	foreach(Actor a2 in actors)
				{
					// Every ordered pair is tested, so two actors can meet twice per frame, once
					// in each role; a1 acts only if its CollidesWith mask includes a2's group.
					if(a1 != a2 && a1.IsActive && a2.IsActive && (a1.CollidesWith & a2.CollisionGroup) != 0)
					{
						Vector2 pushVector;

						if (Actor.TestBoundingBoxCollision(a1, a2, out pushVector))
						{
							// the first actor handles the collision; if it does not, the second gets -pushVector
							if (!a1.HandleCollision(a2, pushVector, gameTime))
							{
								// The fallback runs only when a2's mask also includes a1's group.
								if ((a2.CollidesWith & a1.CollisionGroup) != 0)
								{
									a2.HandleCollision(a1, -pushVector, gameTime);
								}
							}
						}
					}
				}
			}

			foreach(Actor actor in actors)
			{
				if(actor.IsActive)
				{
					actor.Update(gameTime, this);
				}
			}

			Vector2 oldCameraPosition = camera.Position;

			// The camera closes 15% of its gap to the player each update, and a step under
			// MINIMUM_CAMERA_MOVE is undone. It therefore stays put while the gap is below about
			// 6.7 pixels: a gap of 5 gives a 0.75 step and no move, while a gap of 10 gives 1.5
			// and the camera moves.
			camera.Position += (player.Position - camera.Position) * 0.15f;

			if(Vector2.Distance(camera.Position, oldCameraPosition) < MINIMUM_CAMERA_MOVE)
				camera.Position = oldCameraPosition;

			// Only inactive Grenade actors are removed; other inactive actors stay in the list.
			actors.RemoveAll(delegate(Actor actor) { return (actor is Grenade && !actor.IsActive); });
		}
        
        /// <summary>
        /// Sweeps a box centred on position through the tile grid one axis at a time, X first. It
        /// shortens the ref velocity so the box stops flush against the first blocking tile side
        /// found, and returns the Bounds flags hit. position is a copy, so callers apply the
        /// returned velocity themselves.
        /// </summary>
        public Bounds Move(Vector2 position, Vector2 size, ref Vector2 velocity)
        {
            Bounds hit = Bounds.None;

            if (velocity.X > 0)
            {
                // Moving right scans from the first column at or past the right edge to the column
                // the edge reaches. For example, position.X 100, size.X 20 and velocity.X 30 give
                // min.X = ceil(110 / 32) = 4 and max.X = floor(140 / 32) = 4. A Left bound in
                // column 4 then sets velocity.X to 128 - 10 - 100 = 18.
                Point min = new Point((int)Math.Ceiling((position.X + size.X / 2) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y - size.Y / 2 + COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE));

                Point max = new Point((int)Math.Floor((position.X + size.X / 2 + velocity.X) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y + size.Y / 2 - COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE));

                for (int y = min.Y; y <= max.Y; y++)
                {
                    for (int x = min.X; x <= max.X; x++)
                    {
                        if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height &&
                            (levelData.Tiles[y, x].Bounds & Bounds.Left) != 0)
                        {
                            velocity.X = (x * GameLevel.TILE_SIZE) - (size.X / 2) - position.X;
                            hit |= Bounds.Left;
                            // Setting y past max.Y and breaking leaves both loops, so only the
                            // first match in row-then-column scan order clamps velocity.
                            y = max.Y + 1;
                            break;
                        }
                    }
                }
            }
            else if (velocity.X < 0)
            {
                Point min = new Point((int)Math.Floor((position.X - size.X / 2 + velocity.X) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y - size.Y / 2 + COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE));

                // The -1 starts the leftward scan in the column left of the one holding the left
                // edge; a left edge at 130 gives floor(4.06 - 1) = 3.
                Point max = new Point((int)Math.Floor((position.X - size.X / 2) / GameLevel.TILE_SIZE - 1),
                    (int)Math.Floor((position.Y + size.Y / 2 - COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE));

                for (int y = min.Y; y <= max.Y; y++)
                {
                    for (int x = min.X; x <= max.X; x++)
                    {
                        if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height &&
                            (levelData.Tiles[y, x].Bounds & Bounds.Right) != 0)
                        {
                            // Puts the left edge on the right side of column x, at (x + 1) * 32.
                            velocity.X = ((x + 1) * GameLevel.TILE_SIZE) + (size.X / 2) - position.X;
                            hit |= Bounds.Right;
                            y = max.Y + 1;
                            break;
                        }
                    }
                }
            }

            // Moving the local X first makes the vertical scan use the columns the box covers
            // after the horizontal move.
            position.X = position.X + velocity.X;

            if (velocity.Y > 0)
            {
                // Moving down checks rows from the first at or below the bottom edge for a Top
                // side; a hit lands the bottom edge on that row's top.
                Point min = new Point((int)Math.Floor((position.X - size.X / 2 + COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE),
                    (int)Math.Ceiling((position.Y + size.Y / 2) / GameLevel.TILE_SIZE));

                Point max = new Point((int)Math.Floor((position.X + size.X / 2 - COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y + size.Y / 2 + velocity.Y) / GameLevel.TILE_SIZE));

                for (int y = min.Y; y <= max.Y; y++)
                {
                    for (int x = min.X; x <= max.X; x++)
                    {
                        if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height &&
                            (levelData.Tiles[y, x].Bounds & Bounds.Top) != 0)
                        {
                            velocity.Y = (y * GameLevel.TILE_SIZE) - (size.Y / 2) - position.Y;
                            hit |= Bounds.Top;
                            y = max.Y + 1;
                            break;
                        }
                    }
                }
            }
            else if (velocity.Y < 0)
            {
                Point min = new Point((int)Math.Floor((position.X - size.X / 2 + COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y - size.Y / 2 + velocity.Y) / GameLevel.TILE_SIZE));

                // As on the X axis, the -1 starts the upward scan in the row above the top edge,
                // and a hit puts the top edge on that row's bottom.
                Point max = new Point((int)Math.Floor((position.X + size.X / 2 - COLLISION_ADJUSTMENT) / GameLevel.TILE_SIZE),
                    (int)Math.Floor((position.Y - size.Y / 2) / GameLevel.TILE_SIZE) - 1);

                for (int y = min.Y; y <= max.Y; y++)
                {
                    for (int x = min.X; x <= max.X; x++)
                    {
                        if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height &&
                            (levelData.Tiles[y, x].Bounds & Bounds.Bottom) != 0)
                        {
                            velocity.Y = ((y + 1) * GameLevel.TILE_SIZE) + (size.Y / 2) - position.Y;
                            hit |= Bounds.Bottom;
                            y = max.Y + 1;
                            break;
                        }
                    }
                }
            }

            return hit;
        }

        /// <summary>
        /// Tests only the tile containing position for any of the given flags; points outside the
        /// grid return false.
        /// </summary>
        public bool TestBounds(Vector2 position, Bounds bounds)
        {
            Point location = new Point((int)Math.Floor(position.X / GameLevel.TILE_SIZE), (int)Math.Floor(position.Y / GameLevel.TILE_SIZE));

			if(location.X >= 0 && location.Y >= 0 && location.X < levelData.Width && location.Y < levelData.Height &&
                (levelData.Tiles[location.Y, location.X].Bounds & bounds) != 0)
            {
                return true;

            }

            return false;
        }

        /// <summary>
        /// Samples the segment from vertex1 at 32-pixel steps and reports whether any sampled tile
        /// has one of the flags. A 100-pixel segment samples at 0, 32, 64 and 96; equal vertices
        /// give a distance of 0, so the loop never runs and the result is false.
        /// </summary>
        public bool TestRay(Vector2 vertex1, Vector2 vertex2, Bounds bounds)
        {
            Vector2 normalVector = Vector2.Normalize(vertex2 - vertex1) * TILE_SIZE;
            float distance = Vector2.Distance(vertex1, vertex2);

            for (float amount = 0f; amount < distance; amount += TILE_SIZE)
            {
                int x = (int)Math.Floor(vertex1.X / TILE_SIZE);
                int y = (int)Math.Floor(vertex1.Y / TILE_SIZE);

                if (x >= 0 && y >= 0 && x < levelData.Width && y < levelData.Height &&
                    (levelData.Tiles[y, x].Bounds & bounds) != 0)
                {
                    return true;
                }

                vertex1 += normalVector;
            }

            return false;
        }
	}
}
