// Replacement of Sanford.Multimedia.Midi: Sequence/Track/MidiEvent read through the served NAudio.Midi.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Sanford.Multimedia.Midi
{
    public class Sequence : IEnumerable<Track>
    {
        readonly List<Track> tracks = new List<Track>();
        public int Division { get; }

        public Sequence(Stream stream)
        {
            var file = new NAudio.Midi.MidiFile(stream, false);
            Division = file.DeltaTicksPerQuarterNote;
            for (int i = 0; i < file.Tracks; i++) tracks.Add(new Track(file.Events[i]));
        }

        // Ticks of the longest track (its end-of-track event).
        public int GetLength() => tracks.Count == 0 ? 0 : tracks.Max(t => t.Length);
        public IEnumerator<Track> GetEnumerator() => tracks.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Track
    {
        readonly List<MidiEvent> events;
        internal Track(IList<NAudio.Midi.MidiEvent> source) { events = source.Select(e => new MidiEvent(e)).ToList(); }
        public int Count => events.Count;
        internal int Length => events.Count == 0 ? 0 : events[events.Count - 1].AbsoluteTicks;
        public MidiEvent GetMidiEvent(int index) => events[index];
    }

    public class MidiEvent
    {
        public int AbsoluteTicks { get; }
        public IMidiMessage MidiMessage { get; }
        internal MidiEvent(NAudio.Midi.MidiEvent e)
        {
            AbsoluteTicks = (int)e.AbsoluteTime;
            MidiMessage = new Message(Raw(e));
        }

        // The message bytes as Sanford gives them: channel and sysex messages whole (status byte
        // first), meta messages as their data bytes only (no 0xFF, type or length).
        static byte[] Raw(NAudio.Midi.MidiEvent e)
        {
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms))
            {
                long t = e.AbsoluteTime;
                e.Export(ref t, w); // delta 0: one byte
            }
            var b = ms.ToArray().Skip(1).ToArray();
            if (b.Length < 2 || b[0] != 0xFF) return b;
            int i = 2;
            while (i < b.Length && (b[i] & 0x80) != 0) i++;
            return b.Skip(i + 1).ToArray();
        }
    }

    public interface IMidiMessage
    {
        byte[] GetBytes();
    }

    class Message : IMidiMessage
    {
        readonly byte[] bytes;
        public Message(byte[] bytes) { this.bytes = bytes; }
        public byte[] GetBytes() => (byte[])bytes.Clone();
    }
}
