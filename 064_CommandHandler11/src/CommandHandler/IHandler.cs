namespace CommandHandler
{
    /// <summary>
    /// Contract through which the licence-manager service (the host, not part of this suite) drives a
    /// protocol-version command handler; written from the members Handler_1_1 offers it.
    /// </summary>
    public interface IHandler
    {
        void GetVersion(out int VerMajor, out int VerMinor);

        string HandleCommand(string data);

        bool CanAcceptRemoteClients();
    }
}
