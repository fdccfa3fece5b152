/*
 * Builds access-control descriptors for an event handle, a mutex and a file, each granting full
 * control to both the LocalSystem account and the built-in Users group through two Allow rules.
 * The config, log and storage classes apply the mutex form to their named mutexes. AppViewStorage
 * applies the file form to its data file after each save, so a service and user-session programs
 * can share these objects.
 */
using System.Security.AccessControl;
using System.Security.Principal;

using AppViewCommon;

namespace AppViewCommon {
/*
 * Utility methods for getting synchronization objects with access rights
 */
public class SecurityUtils {

	/*
	 * Create an event wait handle with SYSTEM user security attributes
	 */
	public static EventWaitHandleSecurity createEventSecurity () {

		EventWaitHandleSecurity sec = new EventWaitHandleSecurity();
                // A null domain SID is accepted because both are well-known built-in identities
                // that belong to no domain.
                SecurityIdentifier saclSystem = new SecurityIdentifier (WellKnownSidType.LocalSystemSid, null);
                SecurityIdentifier saclUsers = new SecurityIdentifier (WellKnownSidType.BuiltinUsersSid, null);
                EventWaitHandleAccessRule system = new EventWaitHandleAccessRule (saclSystem, EventWaitHandleRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (system);
                EventWaitHandleAccessRule users = new EventWaitHandleAccessRule (saclUsers, EventWaitHandleRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (users);

		return sec;
	}

	/*
	 * Create a wait mutex with SYSTEM user security attributes
	 */
	public static MutexSecurity createMutexSecurity () {

		MutexSecurity sec = new MutexSecurity();
                SecurityIdentifier saclSystem = new SecurityIdentifier (WellKnownSidType.LocalSystemSid, null);
                SecurityIdentifier saclUsers = new SecurityIdentifier (WellKnownSidType.BuiltinUsersSid, null);
                // Only Allow rules are added; nothing is denied, and no other account appears in
                // these descriptors.
                MutexAccessRule system = new MutexAccessRule (saclSystem, MutexRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (system);
                MutexAccessRule users = new MutexAccessRule (saclUsers, MutexRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (users);

		return sec;
	}

	/*
	 * Create a file with appropriate user security attributes
	 */
	public static FileSecurity createFileSecurity () {

		FileSecurity sec = new FileSecurity();
                SecurityIdentifier saclSystem = new SecurityIdentifier (WellKnownSidType.LocalSystemSid, null);
                SecurityIdentifier saclUsers = new SecurityIdentifier (WellKnownSidType.BuiltinUsersSid, null);
                // The same two grants as for the mutex, expressed as file-system rights.
                FileSystemAccessRule system = new FileSystemAccessRule (saclSystem, FileSystemRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (system);
                FileSystemAccessRule users = new FileSystemAccessRule (saclUsers, FileSystemRights.FullControl, AccessControlType.Allow);
		sec.AddAccessRule (users);

		return sec;
	}

}

} // namespace AppViewCommon
