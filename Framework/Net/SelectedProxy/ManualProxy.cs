namespace Nokia.CareSuite.Net.SelectedProxy
{
    /// <summary>
    /// A proxy given by address and port, with the user name and password it asks for.
    /// </summary>
    public class ManualProxy : IProxy
    {
        public ManualProxy(string address, int port, string userName, string password)
        {
            Address = address;
            Port = port;
            UserName = userName;
            Password = password;
        }

        public string Address { get; private set; }

        public int Port { get; private set; }

        public string UserName { get; private set; }

        public string Password { get; private set; }
    }
}
