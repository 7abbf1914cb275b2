using System;
using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace Galritra.Objects
{
    /// <summary>
    /// A state variable of an automation object. It keeps two values: DataToAudio, the one sent to
    /// the audio engine (NotifySubscriber), and DataFromAudio, the one the engine last reported
    /// (DecodeMessage). XmlTag names it in a cue file, inside the section of ChannelName (the audio
    /// engine's object it belongs to) and the element of its object's XmlAutoObjTag.
    /// </summary>
    public abstract class AutoStateVars : StateVars
    {
        /// <summary>The kinds, as SvIdInitTable gives them.</summary>
        public enum eSvType : byte
        {
            AutoByte, AutoGain, AutoPercentage, AutoQSection, AutoSwitch, AutoString, AutoTime, AutoFreq,
            AutoSwitch16, AutoRatio, AutoDegree, AutoBlock,
        }

        /// <summary>
        /// The replay scope bits a recall must carry for the state variable to be sent. A recall's
        /// scope is 1 (gain) unless asked otherwise.
        /// </summary>
        [Flags]
        public enum eAutomationReplaytypes : ulong
        {
            REPLAY_NONE = 0,
            REPLAY_GAIN = 1,
            REPLAY_MUTE = 2,
        }

        protected AutoStateVars(string xmlTag, ref string channelName)
        {
            XmlTag = xmlTag;
            ChannelName = channelName;
        }

        public string XmlTag { get; set; }
        public string ChannelName { get; set; }
        public bool SaveInCueFile { get; set; }
        public eAutomationReplaytypes SvReplayMask { get; set; }

        /// <summary>
        /// Sends DataToAudio to the subscribers. A scope of 0 (a direct write) always sends; any
        /// other scope (a recall) sends only a state variable whose SvReplayMask shares a bit with
        /// it, so REPLAY_NONE is never recalled. The two flags are what the callers pass: every
        /// caller sends to the audio engine at once.
        /// </summary>
        public void NotifySubscriber(bool toAudio, ulong replayScope, bool immediate = false)
        {
            if (replayScope == 0 || (replayScope & (ulong)SvReplayMask) != 0)
            {
                NotifySubscriber();
            }
        }

        /// <summary>DataFromAudio as a cue file holds it.</summary>
        internal abstract string CueValue();

        /// <summary>Sets DataToAudio from a value a cue file holds.</summary>
        internal abstract void SetFromCue(string text);
    }

    /// <summary>An automation state variable holding one value each way.</summary>
    public abstract class AutoStateVars<T> : AutoStateVars
    {
        protected AutoStateVars(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        public T DataToAudio { get; set; }
        public T DataFromAudio { get; set; }
    }

    /// <summary>A real value: four bytes of IEEE 754, little-endian, on the wire.</summary>
    public abstract class AutoStateVarsFloat : AutoStateVars<float>
    {
        protected AutoStateVarsFloat(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        protected internal override byte[] Encode()
        {
            var block = new byte[sizeof(float)];
            BinaryPrimitives.WriteSingleLittleEndian(block, DataToAudio);
            return block;
        }

        protected internal override void Decode(byte[] block)
        {
            DataFromAudio = BinaryPrimitives.ReadSingleLittleEndian(block);
        }

        internal override string CueValue()
        {
            return DataFromAudio.ToString(CultureInfo.InvariantCulture);
        }

        internal override void SetFromCue(string text)
        {
            DataToAudio = float.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A value of one byte on the wire.</summary>
    public abstract class AutoStateVarsOneByte : AutoStateVars<byte>
    {
        protected AutoStateVarsOneByte(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        protected internal override byte[] Encode()
        {
            return new[] { DataToAudio };
        }

        protected internal override void Decode(byte[] block)
        {
            DataFromAudio = block[0];
        }

        internal override string CueValue()
        {
            return DataFromAudio.ToString(CultureInfo.InvariantCulture);
        }

        internal override void SetFromCue(string text)
        {
            DataToAudio = byte.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>An on/off or small-choice value.</summary>
    public class AutoStateVarsSwitch : AutoStateVarsOneByte
    {
        public AutoStateVarsSwitch(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A byte value.</summary>
    public class AutoStateVarsByte : AutoStateVarsOneByte
    {
        public AutoStateVarsByte(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A patch or other choice beyond 255, two bytes little-endian on the wire.</summary>
    public class AutoStateVarsSwitch16 : AutoStateVars<ushort>
    {
        public AutoStateVarsSwitch16(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        protected internal override byte[] Encode()
        {
            var block = new byte[sizeof(ushort)];
            BinaryPrimitives.WriteUInt16LittleEndian(block, DataToAudio);
            return block;
        }

        protected internal override void Decode(byte[] block)
        {
            DataFromAudio = BinaryPrimitives.ReadUInt16LittleEndian(block);
        }

        internal override string CueValue()
        {
            return DataFromAudio.ToString(CultureInfo.InvariantCulture);
        }

        internal override void SetFromCue(string text)
        {
            DataToAudio = ushort.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Text, UTF-8 on the wire.</summary>
    public class AutoStateVarsString : AutoStateVars<string>
    {
        public AutoStateVarsString(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        protected internal override byte[] Encode()
        {
            return Encoding.UTF8.GetBytes(DataToAudio ?? string.Empty);
        }

        protected internal override void Decode(byte[] block)
        {
            DataFromAudio = Encoding.UTF8.GetString(block);
        }

        internal override string CueValue()
        {
            return DataFromAudio ?? string.Empty;
        }

        internal override void SetFromCue(string text)
        {
            DataToAudio = text;
        }
    }

    /// <summary>A block of bytes, sent as it is; hexadecimal in a cue file.</summary>
    public class AutoStateVarsBlock : AutoStateVars<byte[]>
    {
        public AutoStateVarsBlock(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        protected internal override byte[] Encode()
        {
            return (byte[])(DataToAudio ?? Array.Empty<byte>()).Clone();
        }

        protected internal override void Decode(byte[] block)
        {
            DataFromAudio = (byte[])block.Clone();
        }

        internal override string CueValue()
        {
            return Convert.ToHexString(DataFromAudio ?? Array.Empty<byte>());
        }

        internal override void SetFromCue(string text)
        {
            DataToAudio = Convert.FromHexString(text);
        }
    }

    /// <summary>A level in dB. A fader's range is MinGain to MaxGain.</summary>
    public class AutoStateVarsGain : AutoStateVarsFloat
    {
        public AutoStateVarsGain(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }

        public float MaxGain { get; set; }
        public float MinGain { get; set; }
    }

    /// <summary>A percentage.</summary>
    public class AutoStateVarsPercentage : AutoStateVarsFloat
    {
        public AutoStateVarsPercentage(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A frequency in Hz.</summary>
    public class AutoStateVarsFreq : AutoStateVarsFloat
    {
        public AutoStateVarsFreq(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A filter Q.</summary>
    public class AutoStateVarsQ : AutoStateVarsFloat
    {
        public AutoStateVarsQ(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A time in ms.</summary>
    public class AutoStateVarsTime : AutoStateVarsFloat
    {
        public AutoStateVarsTime(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>A ratio or factor.</summary>
    public class AutoStateVarsRatio : AutoStateVarsFloat
    {
        public AutoStateVarsRatio(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }

    /// <summary>An angle in degrees.</summary>
    public class AutoStateVarsDegree : AutoStateVarsFloat
    {
        public AutoStateVarsDegree(string xmlTag, ref string channelName) : base(xmlTag, ref channelName) { }
    }
}
