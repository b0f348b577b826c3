namespace JustSubsPlayer
{
    public partial class Application : System.Windows.Application
    {
        // Application-level events, such as Startup, Exit, and DispatcherUnhandledException
        // can be handled in this file.
    }
}
