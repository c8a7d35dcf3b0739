/*
 * Holds the application's user accounts and the current user as bindable objects, and converts
 * them to and from KVS records for saving. Each User carries a name, a password hash and an access
 * level, clamped to the Min..Admin range when loaded. LoginVM watches its Users collection and
 * every added user for changes and marks itself dirty. CheckAndResetDirty reports that once, only
 * after 500 ms without further changes, so callers can save after editing settles.
 */
using GalaSoft.MvvmLight;
using CommonCS;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Security;

namespace Control.ViewModel
{
	public class User : ViewModelBaseApp
	{
		/// <summary>
		/// Hash of an empty password, so a stored hash of an empty entry counts as no password in
		/// IsPasswordEmpty.
		/// </summary>
		private static readonly string EmptyPasswordHash = TextUtilities.HashSecureString(new SecureString());

		private string username;
		public string Username
		{
			get => username;
			set
			{
				if (username == value)
					return;
				username = value;
				RaisePropertyChanged(nameof(Username));
			}
		}
		private string passwordHash;
		public string PasswordHash
		{
			get => passwordHash;
			set
			{
				if (passwordHash == value)
					return;
				passwordHash = value;
				RaisePropertyChanged(nameof(IsPasswordEmpty));
				RaisePropertyChanged(nameof(PasswordHash));
			}
		}
		private Imported.AccessLevels access;
		public Imported.AccessLevels Access
		{
			get => access;
			set
			{
				if (Equals(access, value))
					return;
				access = value;
				RaisePropertyChanged(nameof(IsAdmin));
				RaisePropertyChanged(nameof(AccessIndex));
				RaisePropertyChanged(nameof(AccessText));
				RaisePropertyChanged(nameof(Access));
			}
		}
		public bool IsPasswordEmpty => TextUtilities.IsNullOrEmpty(PasswordHash) || PasswordHash == EmptyPasswordHash;
		public User()
		{
			Clear();
		}
		internal void Clear()
		{
			Username = null;
			PasswordHash = null;
			Access = Imported.AccessLevels.Min;
		}
		public bool IsAdmin => Access >= Imported.AccessLevels.Admin;
		/// <summary>
		/// All three parts are required; a user with a name and a hash but Min access is not logged
		/// in.
		/// </summary>
		internal bool IsLoggedIn() => !TextUtilities.IsNullOrEmpty(Username) && !TextUtilities.IsNullOrEmpty(PasswordHash) && Access > Imported.AccessLevels.Min;
		internal KVS ToKVS() => new KVS() { { "username", Username }, { "password", PasswordHash }, { "access", ((int)Access).ToInvariantString() } };
		internal void FromKVS(KVS kvs)
		{
			Username = kvs.GetString("username");
			PasswordHash = kvs.GetString("password");
			// Out-of-range stored numbers are clamped, so a bad record still yields a level
			// between Min and Admin.
			Access = ((Imported.AccessLevels)kvs.GetInt("access")).Limit(Imported.AccessLevels.Min, Imported.AccessLevels.Admin);
		}
		private string[] sAccessLevels;
		public string[] AccessLevels
		{
			get
			{
				if (sAccessLevels == null)
					sAccessLevels = new[]
					{
						transtext["Guest"],
						transtext["Viewer"],
						transtext["Job Editor"],
						transtext["Operator"],
						transtext["Admin"]
					};
				return sAccessLevels;
			}
		}
		/// <summary>
		/// The clamp keeps the index within the five labels even if Access holds a value outside
		/// them.
		/// </summary>
		public string AccessText => AccessLevels[AccessIndex.Limit(0, 4)];
		public int AccessIndex
		{
			get => (int)Access;
			set
			{
				if (Equals(AccessIndex, value))
					return;
				Access = (Imported.AccessLevels)value;
				RaisePropertyChanged(nameof(AccessText));
				RaisePropertyChanged(nameof(AccessIndex));
			}
		}
	}
	public class LoginVM : ViewModelBaseApp
	{
		private User currentUser;
		public User CurrentUser
		{
			get => currentUser;
			set
			{
				if (currentUser == value)
					return;
				currentUser = value;
				RaisePropertyChanged(nameof(CurrentUser));
			}
		}
		private ObservableCollection<User> users;
		public ObservableCollection<User> Users
		{
			get => users;
			set
			{
				if (users == value)
					return;
				users = value;
				RaisePropertyChanged(nameof(Users));
			}
		}
		public LoginVM()
		{
			CurrentUser = new User();
			Users = new ObservableCollection<User>();
			// Handlers are attached only to newly added users. Any add, remove or reset, and any
			// later property change of an added user, marks the list dirty.
			Users.CollectionChanged += (sender, args) =>
			{
				if (args.NewItems != null)
					foreach (var u in args.NewItems.Cast<User>())
						if (u != null)
							u.PropertyChanged += (o, eventArgs) => SetDirty();
				SetDirty();
			};
		}
		private string operatedBy;
		public string OperatedBy
		{
			get => operatedBy;
			set
			{
				if (operatedBy == value)
					return;
				operatedBy = value;
				RaisePropertyChanged(nameof(OperatedBy));
			}
		}

		readonly Stopwatch sinceLastModified = new Stopwatch();
		bool isDirty = false;
		internal void FromKVS(IEnumerable<KVS> list)
		{
			// Clear and Add raise CollectionChanged and set the flag, so it is cleared again after
			// loading to keep a freshly loaded list from counting as modified. Entries with no
			// username are dropped.
			isDirty = false;
			Users.Clear();
			if (list == null)
				return;
			foreach (var kvs in list)
			{
				var user = new User();
				user.FromKVS(kvs);
				if (!TextUtilities.IsNullOrEmpty(user.Username))
					Users.Add(user);
			}
			isDirty = false;
		}
		/// <summary>
		/// Select is deferred, so the records reflect Users at the time they are enumerated.
		/// </summary>
		internal IEnumerable<KVS> ToKVS() => Users.Select(user => user.ToKVS());
		internal bool CheckAndResetDirty()
		{
			// Returns true once, only after 500 ms have passed since the last change, then false
			// until the next change.
			if (isDirty && sinceLastModified.ElapsedMilliseconds > 500)
			{
				isDirty = false;
				return true;
			}
			return false;
		}
		private void SetDirty()
		{
			sinceLastModified.Restart();
			isDirty = true;
		}
		internal void AddUser()
		{
			// Starts from count+1 and counts up to the first unused name; for example, with users
			// User1 and User3 it tries User3, finds it taken and adds User4.
			int defaultIndex = Users.Count + 1;
			string name;
			while (true)
			{
				name = "User" + defaultIndex;
				if (Users.FirstOrDefault(user => user.Username == name) == null)
					break;
				defaultIndex++;
			}
			Users.Add(new User { Username = name });
		}
		internal void DeleteUser(User user)
		{
			Users.Remove(user);
		}
	}
}
