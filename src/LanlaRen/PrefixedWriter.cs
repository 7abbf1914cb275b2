namespace LanlaRen
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Puts the local time before each string written. Only the string overloads of Write and
    /// WriteLine are overridden. Output goes to Console.Out as it was at construction.
    /// </summary>
    internal class PrefixedWriter : TextWriter
    {
        private TextWriter originalOut;

        public PrefixedWriter()
        {
            this.originalOut = Console.Out;
        }

        public override Encoding Encoding
        {
            get
            {
                return new ASCIIEncoding();
            }
        }

        public override void WriteLine(string message)
        {
            this.originalOut.WriteLine(string.Format("{0} {1}", DateTime.Now, message));
        }

        public override void Write(string message)
        {
            this.originalOut.Write(string.Format("{0} {1}", DateTime.Now, message));
        }
    }
}
