/*
 * Holds one process-wide Hashtable of connected User objects keyed by Login, shared through the
 * single instance from GetInstance; writes lock SyncRoot, while GetUser reads without the lock and
 * gives null for an unknown name.
 */
using System;
using System.Collections;


namespace SOLRITRA.QuaraRel.wsQuaraRel.BLL
{
	/// <summary>
	/// ApplicationManager provides the interface for accessing the users
	/// currently connected to the application.
	/// </summary>
	public class ApplicationManager
	{
		private static ApplicationManager app = new ApplicationManager();

		private Hashtable userTable;

		private ApplicationManager()
		{
			userTable = new Hashtable();
		}

		public static ApplicationManager GetInstance()
		{
			return app;
		}

		public User GetUser(string uname)
		{
			return (User) userTable[uname];
		}

		public void AddUser(User user)
		{
			lock (userTable.SyncRoot)
			{
				userTable.Add(user.Login, user);
			}
		}

		public void RemoveUser(string uname)
		{
			lock (userTable.SyncRoot)
			{
				userTable.Remove(uname);
			}
		}

		public void UpdateUser(User user)
		{
			lock (userTable.SyncRoot)
			{
				// Falling through to AddUser takes the same lock again, which Monitor allows on
				// the same thread; AddUser on its own throws if the Login is already present.
				if (userTable.Contains(user.Login))
					userTable[user.Login] = user;
				else
					AddUser(user);
			}
		}
	}
}
