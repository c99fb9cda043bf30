// Stand-in for Unity's API: the asset types Resources returns: TextAsset, Sprite, AudioClip,
// RuntimeAnimatorController and AnimationClip (art and sound are blank placeholders; see Resources.cs for the kinds).
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Holds the placeholder assets that Resources builds from file bytes. Text is decoded on each
    /// read, and an audio clip's length comes from the chunks of a RIFF/WAVE header. A controller's
    /// clips come from the lines of a plain text file rather than from Unity's own formats.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        /// <summary>The file read as UTF-8 (a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    /// <summary>
    /// Only a name here; Unity's Sprite also carries a texture, rect and pivot.
    /// </summary>
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;

        /// <summary>A clip named after the file; its length from a WAV header, else 1 s.</summary>
        internal static AudioClip FromFile(string name, byte[] data)
        {
            var clip = new AudioClip { name = name };
            try
            {
                if (data.Length < 12 || Encoding.ASCII.GetString(data, 0, 4) != "RIFF" || Encoding.ASCII.GetString(data, 8, 4) != "WAVE") return clip;
                int rate = 0, ch = 0, bits = 0, pos = 12;
                while (pos + 8 <= data.Length)
                {
                    string id = Encoding.ASCII.GetString(data, pos, 4);
                    int size = BitConverter.ToInt32(data, pos + 4);
                    if (id == "fmt " && pos + 24 <= data.Length)
                    {
                        ch = BitConverter.ToInt16(data, pos + 10);
                        rate = BitConverter.ToInt32(data, pos + 12);
                        bits = BitConverter.ToInt16(data, pos + 22);
                    }
                    else if (id == "data" && rate > 0 && ch > 0 && bits > 0)
                    {
                        clip.length = (float)size / (rate * ch * (bits / 8));
                        break;
                    }
                    pos += 8 + size + (size & 1);
                }
            }
            catch (ArgumentException) { }
            return clip;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; internal set; } = 1f;
    }

    /// <summary>From a .controller text file: one state (clip) a line, `StateName [lengthSeconds]` (default 1 s).</summary>
    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];
        public AnimationClip[] animationClips => m_Clips;

        internal static RuntimeAnimatorController FromText(string name, string text)
        {
            var clips = new System.Collections.Generic.List<AnimationClip>();
            foreach (var raw in text.Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#') continue;
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                float length = 1f;
                if (parts.Length > 1) float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out length);
                clips.Add(new AnimationClip { name = parts[0], length = length });
            }
            return new RuntimeAnimatorController { name = name, m_Clips = clips.ToArray() };
        }
    }
}
