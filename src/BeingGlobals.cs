using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Being
{
    /// <summary>
    /// What the whole game shares; BeingGame sets it up at start.
    /// </summary>
    public static class BeingGlobals
    {
        /// <summary>
        /// Every field here is static and unset until assigned, so anything that reads one before
        /// start-up setup gets null, or the default value for the struct and enum fields.
        /// </summary>
        public static ContentManager ContentManager;
        public static GraphicsDevice GraphicsDevice;
        public static Random Random;
        public static SpriteBatch spriteBatch;
        public static PlayerIndex playerIndex;

        public static StorageDevice storageDevice;
        public static GameOptions gameOptions;
        public static SaveGameData saveGameData;

        public static AudioEngine audioEngine;
        public static SoundBank soundBank;
        public static Cue backgroundMusic;
    }
}
