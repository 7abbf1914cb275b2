using System.Buffers.Binary;
using System.Text;

namespace Galritra.Objects
{
    // The kinds of state variable. Every caller of the three-argument constructors passes
    // false, false: the two flags select nothing.

    /// <summary>A value of one byte on the wire.</summary>
    public abstract class StateVarsOneByte : StateVars<byte>
    {
        protected StateVarsOneByte(byte data) : base(data) { }

        protected internal override byte[] Encode()
        {
            return new[] { Data };
        }

        protected internal override void Decode(byte[] block)
        {
            Data = block[0];
        }
    }

    /// <summary>An on/off or small-choice value.</summary>
    public class StateVarsSwitch : StateVarsOneByte
    {
        public StateVarsSwitch(byte data) : base(data) { }
        public StateVarsSwitch(byte data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>A byte value.</summary>
    public class StateVarsByte : StateVarsOneByte
    {
        public StateVarsByte(byte data) : base(data) { }
        public StateVarsByte(byte data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>Text, UTF-8 on the wire.</summary>
    public class StateVarsString : StateVars<string>
    {
        public StateVarsString(string data) : base(data) { }
        public StateVarsString(string data, bool flag1, bool flag2) : base(data) { }

        protected internal override byte[] Encode()
        {
            return Encoding.UTF8.GetBytes(Data ?? string.Empty);
        }

        protected internal override void Decode(byte[] block)
        {
            Data = Encoding.UTF8.GetString(block);
        }
    }

    /// <summary>A block of bytes, sent as it is.</summary>
    public class StateVarsBlock : StateVars<byte[]>
    {
        public StateVarsBlock(byte[] data) : base(data) { }

        protected internal override byte[] Encode()
        {
            return (byte[])Data.Clone();
        }

        protected internal override void Decode(byte[] block)
        {
            Data = (byte[])block.Clone();
        }
    }

    /// <summary>A real value, four bytes of IEEE 754, little-endian, on the wire.</summary>
    public abstract class StateVarsFloat : StateVars<float>
    {
        protected StateVarsFloat(float data) : base(data) { }

        protected internal override byte[] Encode()
        {
            var block = new byte[sizeof(float)];
            BinaryPrimitives.WriteSingleLittleEndian(block, Data);
            return block;
        }

        protected internal override void Decode(byte[] block)
        {
            Data = BinaryPrimitives.ReadSingleLittleEndian(block);
        }
    }

    /// <summary>A level in dB.</summary>
    public class StateVarsGain : StateVarsFloat
    {
        public StateVarsGain(float data) : base(data) { }
        public StateVarsGain(float data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>A percentage.</summary>
    public class StateVarsPercentage : StateVarsFloat
    {
        public StateVarsPercentage(float data) : base(data) { }
    }

    /// <summary>A frequency in Hz.</summary>
    public class StateVarsFreq : StateVarsFloat
    {
        public StateVarsFreq(float data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>A filter Q.</summary>
    public class StateVarsQ : StateVarsFloat
    {
        public StateVarsQ(float data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>A time in ms.</summary>
    public class StateVarsTime : StateVarsFloat
    {
        public StateVarsTime(float data, bool flag1, bool flag2) : base(data) { }
    }

    /// <summary>An angle in degrees.</summary>
    public class StateVarsDegree : StateVarsFloat
    {
        public StateVarsDegree(float data, bool flag1, bool flag2) : base(data) { }
    }
}
