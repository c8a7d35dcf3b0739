/*
 * Holds a peripheral's status text, version text and presence flag as bindable properties. Each
 * setter skips a value equal to the current one and otherwise stores it and raises a notification
 * under the property's name.
 */
using System;

namespace Control.ViewModel
{
	public class PeripheralDevice : ViewModelBaseApp
	{
		private string _status;
		private string _version;
		private bool _isPresent;

		public string Status
		{
			get { return _status; }
			set
			{
				// The ordinal comparison makes a case-only difference count as a change.
				if (String.Equals(_status, value, StringComparison.Ordinal))
					return;
				_status = value;
				RaisePropertyChanged("Status");
			}
		}

		public string Version
		{
			get { return _version; }
			set
			{
				if (String.Equals(_version, value, StringComparison.Ordinal))
					return;
				_version = value;
				RaisePropertyChanged("Version");
			}
		}

		public bool IsPresent
		{
			get { return _isPresent; }
			set
			{
				if (Equals(_isPresent, value))
					return;
				_isPresent = value;
				RaisePropertyChanged("IsPresent");
			}
		}
	}
}
