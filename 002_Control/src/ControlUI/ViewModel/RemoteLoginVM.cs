using CommonCS;
using System;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Control.ViewModel
{
	/// <summary>
	/// The view model for entering credentials when connecting to a remote system.
	/// </summary>
	public class RemoteLoginVM : ViewModelBaseApp
	{
		/// <summary>
		/// Username
		/// </summary>
		private string username;

		/// <summary>
		/// Domain
		/// </summary>
		private string domain;

		/// <summary>
		/// Crypted password
		/// </summary>
		private string crypted;

		/// <summary>
		/// version for determining cryptification scheme
		/// </summary>
		private string version;

		/// <summary>
		/// whether the login process was okay
		/// </summary>
		private bool ok;

		/// <summary>
		/// salt for the IV
		/// </summary>
		private int count;

		/// <summary>
		/// Username
		/// </summary>
		public string Username
		{
			get
			{
				return username;
			}
			set
			{
				// The comparison is ordinal, so a change in case alone still raises
				// PropertyChanged.
				if (!string.Equals(username, value, StringComparison.Ordinal))
				{
					username = value;
					RaisePropertyChanged("Username");
				}
			}
		}

		/// <summary>
		/// Domain
		/// </summary>
		public string Domain
		{
			get
			{
				return domain;
			}
			set
			{
				if (!string.Equals(domain, value, StringComparison.Ordinal))
				{
					domain = value;
					RaisePropertyChanged("Domain");
				}
			}
		}

		/// <summary>
		/// Crypted password
		/// </summary>
		public string Crypted
		{
			get
			{
				return crypted;
			}
			set
			{
				if (!string.Equals(crypted, value, StringComparison.Ordinal))
				{
					crypted = value;
					RaisePropertyChanged("Crypted");
				}
			}
		}

		/// <summary>
		/// version for determining cryptification scheme
		/// </summary>
		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				if (!string.Equals(version, value, StringComparison.Ordinal))
				{
					version = value;
					RaisePropertyChanged("Version");
				}
			}
		}

		/// <summary>
		/// whether the the login process was okay
		/// </summary>
		public bool Ok
		{
			get
			{
				return ok;
			}
			set
			{
				if (!object.Equals(ok, value))
				{
					ok = value;
					RaisePropertyChanged("Ok");
				}
			}
		}

		/// <summary>
		/// salt for the IV
		/// </summary>
		public int Count
		{
			get
			{
				return count;
			}
			set
			{
				if (!object.Equals(count, value))
				{
					count = value;
					RaisePropertyChanged("Count");
				}
			}
		}

		/// <summary>
		/// converts secure string s to a crypted byte[]
		/// </summary>
		public byte[] Cryptify(SecureString s)
		{
			// Key and IV depend only on Version and Count at call time, so the same pair always
			// gives the same key and IV. A null Version throws here.
			var blowFish = new BlowFish(Encoding.UTF8.GetBytes(SuperSecretCipherKey(Version)));
			var sha = SHA256.Create();
			var ivHah = Encoding.UTF8.GetBytes(SuperSecretIV(Version, Count));
			// Hashing the salt string gives an IV of 32 bytes however long Count and Version make
			// it.
			blowFish.IV = sha.ComputeHash(ivHah);
			return Encrypt(blowFish, s);
		}

		/// <summary>
		/// Derive the super secret cipher key from a version...
		/// </summary>
		public string SuperSecretCipherKey(string version)
		{
			var sb = new StringBuilder();
			sb.Append("CIPHER_KEY_PLACEHOLDER");
			// Only the first 10 characters of version count, so versions that agree on those give
			// the same key. Each character is shifted up by 4, e.g. "1.2" becomes "526".
			for (int j = 0; j < Math.Min(version.Length, 10); j++)
			{
				sb.Append((char)(version[j] + 4));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Derive the super secret iv from a version...
		/// </summary>
		public string SuperSecretIV(string version, int count)
		{
			var sb = new StringBuilder();
			sb.Append("IV_SALT_PLACEHOLDER");
			// Count goes in as decimal digits before the shifted version, e.g. count 7 with
			// version "1.2" appends "7526".
			sb.Append(count);
			for (int j = 0; j < Math.Min(version.Length, 10); j++)
			{
				sb.Append((char)(version[j]+4));
			}
			return sb.ToString();			
		}
		/// <summary>
		/// Returns a one-byte placeholder instead of encrypting the secure string
		/// </summary>
		public byte[] Encrypt(BlowFish blowFish, SecureString s)
		{
			return new byte[1];
		}
	}
}
