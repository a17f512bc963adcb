using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace Being.Pipeline
{
    /// <summary>
    /// Reads the game's list of XACT cues: one "Category cue" pair a line.
    /// </summary>
    [ContentImporter(".cues", DisplayName = "Being Cue List Importer", DefaultProcessor = "XactProcessor")]
    public class CueListImporter : ContentImporter<string[]>
    {
        public override string[] Import(string filename, ContentImporterContext context)
        {
            List<string> lines = new List<string>();
            foreach (string line in File.ReadAllLines(filename))
            {
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                    lines.Add(line.Trim());
            }
            return lines.ToArray();
        }
    }

    /// <summary>
    /// Builds the XACT files the game's AudioEngine, WaveBank and SoundBank read, beside the
    /// list's own output: settings (.xgs) with the categories Sound and Music, a wave bank (.xwb)
    /// with one short silent wave a cue (placeholder art), and a sound bank (.xsb) with one simple
    /// cue a line, each playing its wave in its category.
    /// </summary>
    [ContentProcessor(DisplayName = "Being XACT Builder")]
    public class XactProcessor : ContentProcessor<string[], string[]>
    {
        static readonly string[] Categories = { "Sound", "Music" };
        const byte ZeroDecibels = 0xb4;
        const int SampleRate = 22050;
        const int SilenceBytes = SampleRate * 2;

        public override string[] Process(string[] input, ContentProcessorContext context)
        {
            string bankName = Path.GetFileNameWithoutExtension(context.OutputFilename);
            string basePath = Path.Combine(Path.GetDirectoryName(context.OutputFilename), bankName);
            Directory.CreateDirectory(Path.GetDirectoryName(basePath));

            List<string> cueNames = new List<string>();
            List<int> cueCategories = new List<int>();
            foreach (string line in input)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int category = Array.IndexOf(Categories, words[0]);
                if (category < 0)
                    throw new InvalidContentException("Unknown category '" + words[0] + "'");
                cueCategories.Add(category);
                cueNames.Add(words[1]);
            }

            Write(basePath + ".xgs", SettingsFile);
            Write(basePath + ".xwb", writer => WaveBankFile(writer, bankName, cueNames.Count));
            Write(basePath + ".xsb", writer => SoundBankFile(writer, bankName, cueNames, cueCategories));
            foreach (string extension in new[] { ".xgs", ".xwb", ".xsb" })
                context.AddOutputFile(basePath + extension);
            return input;
        }

        static void Write(string path, Action<BinaryWriter> write)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
                write(writer);
        }

        static void WriteName(BinaryWriter writer, string name, int length)
        {
            byte[] bytes = new byte[length];
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            writer.Write(bytes);
        }

        static void SettingsFile(BinaryWriter writer)
        {
            const uint headerSize = 77;
            const uint categorySize = 10;
            byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", Categories) + "\0");
            uint namesOffset = headerSize + categorySize * (uint)Categories.Length;
            uint end = namesOffset + (uint)names.Length;

            writer.Write(0x46534758u);          // XGSF
            writer.Write((ushort)0);            // tool version
            writer.Write((ushort)42);           // format version
            writer.Write((ushort)0);            // crc
            writer.Write(0u);
            writer.Write(0u);                   // last modified
            writer.Write((byte)1);              // platform
            writer.Write((ushort)Categories.Length);
            writer.Write((ushort)0);            // variables
            writer.Write((ushort)0);
            writer.Write((ushort)0);
            writer.Write((ushort)0);            // rpc curves
            writer.Write((ushort)0);            // dsp presets
            writer.Write((ushort)0);            // dsp parameters
            writer.Write(headerSize);           // categories
            writer.Write(end);                  // variables
            writer.Write(0u);
            writer.Write(0u);                   // category name index
            writer.Write(0u);
            writer.Write(0u);                   // variable name index
            writer.Write(namesOffset);          // category names
            writer.Write(end);                  // variable names
            writer.Write(end);                  // rpc curves
            writer.Write(end);                  // dsp presets
            writer.Write(end);                  // dsp parameters
            foreach (string category in Categories)
            {
                writer.Write((byte)0xff);       // no instance limit
                writer.Write((ushort)0);        // fade in
                writer.Write((ushort)0);        // fade out
                writer.Write((byte)0);          // instance flags
                writer.Write((ushort)0);
                writer.Write(ZeroDecibels);     // volume
                writer.Write((byte)2);          // public
            }
            writer.Write(names);
        }

        static void WaveBankFile(BinaryWriter writer, string bankName, int waveCount)
        {
            const int headerSize = 52;
            const int bankDataSize = 84;
            const int entrySize = 24;
            int entriesOffset = headerSize + bankDataSize;
            int dataOffset = entriesOffset + entrySize * waveCount;
            // PCM, one channel, 22050 Hz, 2-byte blocks, 16 bits.
            int format = 0 | (1 << 2) | (SampleRate << 5) | (2 << 23) | (1 << 31);

            writer.Write(Encoding.ASCII.GetBytes("WBND"));
            writer.Write(46);                   // version
            writer.Write(44);                   // header version
            writer.Write(headerSize);
            writer.Write(bankDataSize);         // bank data
            writer.Write(entriesOffset);
            writer.Write(entrySize * waveCount); // entry metadata
            writer.Write(0);
            writer.Write(0);                    // seek tables
            writer.Write(0);
            writer.Write(0);                    // entry names
            writer.Write(dataOffset);
            writer.Write(SilenceBytes * waveCount); // wave data

            writer.Write(0);                    // flags: in memory, no names
            writer.Write(waveCount);
            WriteName(writer, bankName, 64);
            writer.Write(entrySize);
            writer.Write(0);                    // entry name size
            writer.Write(2);                    // alignment

            for (int i = 0; i < waveCount; i++)
            {
                writer.Write((SilenceBytes / 2) << 4); // duration in samples
                writer.Write(format);
                writer.Write(i * SilenceBytes);
                writer.Write(SilenceBytes);
                writer.Write(0);
                writer.Write(0);                // no loop
            }
            writer.Write(new byte[SilenceBytes * waveCount]);
        }

        static void SoundBankFile(BinaryWriter writer, string bankName, List<string> cueNames, List<int> cueCategories)
        {
            const uint headerSize = 74;
            const uint cueSize = 5;
            const uint soundSize = 12;
            byte[] names = Encoding.ASCII.GetBytes(string.Join("\0", cueNames) + "\0");
            uint count = (uint)cueNames.Count;
            uint waveBankNamesOffset = headerSize;
            uint cuesOffset = waveBankNamesOffset + 64;
            uint soundsOffset = cuesOffset + cueSize * count;
            uint namesOffset = soundsOffset + soundSize * count;

            writer.Write(0x4B424453u);          // SDBK
            writer.Write((ushort)0);            // tool version
            writer.Write((ushort)43);           // format version
            writer.Write((ushort)0);            // crc
            writer.Write(0u);
            writer.Write(0u);                   // last modified
            writer.Write((byte)1);              // platform
            writer.Write((ushort)count);        // simple cues
            writer.Write((ushort)0);            // complex cues
            writer.Write((ushort)0);
            writer.Write((ushort)count);        // all cues
            writer.Write((byte)1);              // wave banks
            writer.Write((ushort)count);        // sounds
            writer.Write((ushort)names.Length);
            writer.Write((ushort)0);
            writer.Write(cuesOffset);           // simple cues
            writer.Write(0u);                   // complex cues
            writer.Write(namesOffset);
            writer.Write(0u);
            writer.Write(0u);                   // variation tables
            writer.Write(0u);
            writer.Write(waveBankNamesOffset);
            writer.Write(0u);                   // cue name hash table
            writer.Write(0u);                   // cue name hash values
            writer.Write(soundsOffset);

            WriteName(writer, bankName, 64);
            for (uint i = 0; i < count; i++)
            {
                writer.Write((byte)0);          // flags
                writer.Write(soundsOffset + soundSize * i);
            }
            for (int i = 0; i < count; i++)
            {
                writer.Write((byte)0);          // simple sound
                writer.Write((ushort)cueCategories[i]);
                writer.Write(ZeroDecibels);     // volume
                writer.Write((short)0);         // pitch
                writer.Write((byte)0);          // priority
                writer.Write((ushort)0);        // filter
                writer.Write((ushort)i);        // track
                writer.Write((byte)0);          // wave bank
            }
            writer.Write(names);
        }
    }
}
