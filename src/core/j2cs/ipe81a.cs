namespace nsoftware.core.j2cs
{
    /// <summary>The host name could not be resolved (Java UnknownHostException).</summary>
    class ipe81a : System.IO.IOException
    {
        internal ipe81a(string message) : base(message)
        {
        }
    }
}
