/*
 * Declares handler signatures for connection, listener exception, property filter update and
 * update set events, each taking a sender and its event data.
 */
namespace VimUtils {
    
    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);
    
    public delegate void ListenerExceptionHandler(object sender, ListenerExceptionEventArgs eventArgs);
    
    public delegate void PropertyFilterUpdateHandler(object sender, PropertyFilterUpdateEventArgs eventArgs);
    
    public delegate void UpdateSetHandler(object sender, UpdateSetEventArgs eventArgs);
}
