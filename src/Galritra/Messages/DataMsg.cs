namespace Galritra.Messages
{
    /// <summary>
    /// A message that carries a state variable's value, encoded by the state variable's kind.
    /// </summary>
    public class DataMsg : Message
    {
        public byte[] DataBlock { get; set; }
    }
}
