using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading.Tasks;

namespace Beltavel
{
	/// <summary>
	/// Only one command may be in flight. Responses land in a single shared slot, so each send must
	/// be followed by exactly one GetResponseAsync before the next send. Initialize must run before
	/// any command.
	/// </summary>
	public static class Upgrader
	{

		[System.Serializable]
		public class OperationFailedException : System.Exception
		{
			public OperationFailedException(string message) : base(message) { }
		}

		public class UnexpectedResponseException : System.Exception
		{
			/// <summary>
			/// {0} prints the enum name, or the raw number for an ID outside MessageId.
			/// </summary>
			public UnexpectedResponseException(MessageId i) :
				base(string.Format("Unexpected response received with ID {0}", i)) { }
		}


		/// <summary>
		/// These are wire values carried in byte 0 of every message, so renumbering breaks the
		/// protocol with the device.
		/// </summary>
		public enum MessageId : byte
		{
			CHANGE_DIRECTORY = 0x01,                //! Change to a new directory
			OPEN_DIRECTORY_LIST = 0x02,             //! Open a directory for obtaining a listing
			GET_NEXT_DIRECTORY_ENTRY = 0x03,        //! Get the next directory entry from the open directory
													// 0x04 is available
			OPEN_FILE_FOR_GET = 0x05,               //! Open a file for uploading it to the host
			OPEN_FILE_FOR_PUT = 0x06,               //! Open a file for downloading it to the device
			PUT_FILE_DATA = 0x07,                   //! All bytes of an MMC file
			GET_FILE_DATA = 0x08,                   //! Get pending bytes of file
			CLOSE_GET_FILE = 0x09,                  //! Close the open file
			// 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F available
			DELETE_FILE = 0x10,                     //! Delete the specified file
			REMOVE_DIRECTORY = 0x11,                //! Delete the specified directory
			MAKE_DIRECTORY = 0x12,                  //! Create the specified directory
			GET_FILE_CHECKSUM = 0x13,               //! Verify sum of a file
			SELECT_BOOT_VERSION = 0x14,             //! Write boot version to flash
			READ_BOOT_VERSION = 0x15,               //! Read curren boot version from flash
			FLASH_SUPERCPU = 0x16,                  //! Load a program from flash and run it
			PRINT_WORKING_DIRECTORY = 0x17,         //! Get current working directory
			CLOSE_PUT_FILE = 0X18,                  //! Close open out file
													// 0x19 available
			REMOVE_PACKAGE = 0x1A,                  //! Remove a file and all subdirectories
			GET_AVAILABLE_VERSIONS = 0x1B,          //! Get which versions are available for flashing
													// 0x1C, 0x1E available
			STAY_IN_BOOTLOADER = 0x1D,              //! Just put us back in the bootloader listening loop after disconnecting USB.

			// Upgrader event message IDs
			OPERATION_SUCCEEDED = 0x81,
			OPERATION_FAILED = 0x82,
			DIRECTORY_ENTRY_IS = 0x83,
			FILE_DATA_IS = 0x84,
			FILE_CHECKSUM_IS = 0x85,
			BOOT_VERSION_IS = 0x86,
			CURRENT_DIRECTORY_IS = 0x87,
			MD5_IS = 0x88,
			FILE_SIZE_IS = 0x89,
			AVAILABLE_VERSIONS_ARE = 0x8A,
			SCPU_FLASH_PERCENT = 0x8B,
			SCPU_VERIFY_PERCENT = 0x8C
		}

		public class DirectoryEntry
		{
			public string filename;
			public Int64 size;
			public DateTime date;
			public bool is_dir;

			public DirectoryEntry(string fn, Int64 sz, DateTime dt, bool isDirectory)
			{
				filename = fn;
				size = sz;
				date = dt;
				is_dir = isDirectory;
			}
		}

		public class Response
		{
			public byte SourceTransport;
			public byte[] MessageData;

			/// <summary>
			/// Throws if MessageData is empty. The payload always starts at index 1.
			/// </summary>
			public MessageId Id => (MessageId)MessageData[0];

			/// <summary>
			/// Decodes bytes 1..end and strips trailing spaces and NULs. A one-byte message yields
			/// "". Encoding.Default must match the encoding used in SendStringCommand.
			/// </summary>
			public string AsStringResponse()
			{
				return Encoding.Default.GetString(MessageData, 1, MessageData.Length - 1)
					.TrimEnd(new char[] {' ', '\0'});
			}
		}

		/// <summary>
		/// Passed by ref to ConnectToSuperCPU, so it cannot be made readonly.
		/// </summary>
		public static Guid SuperCpuUpgraderGuid =
							   new Guid(0xFC99D617, 0x8708, 0x40ED, 0xA8, 0xF1, 0xCF,
								   0xD3, 0xE8, 0xBE, 0xC8, 0xBB);

		[DllImport("libupgrader.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern bool ConnectToSuperCPU(ref Guid g);

		[DllImport("libupgrader.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern bool DisconnectFromSuperCPU();

		[DllImport("libupgrader.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void SetupLibUpgrader();

		[DllImport("libupgrader.dll", CallingConvention = CallingConvention.Cdecl)]
		private static extern byte GetUpgraderUsbHandle();

		public static async Task ChangeDirectory(string DirectoryName)
		{
			await SendStringCommandAsync(MessageId.CHANGE_DIRECTORY, DirectoryName);
		}

		public static async Task CreateDirectory(string DirectoryName)
		{
			await SendStringCommandAsync(MessageId.MAKE_DIRECTORY, DirectoryName);
		}

		public static async Task DeleteFile(string FileName)
		{
			await SendStringCommandAsync(MessageId.DELETE_FILE, FileName);
		}

		public static async Task<string[]> GetAvailableVersions()
		{
			// The plain send is used because the reply carries data rather than
			// OPERATION_SUCCEEDED.
			SendSimpleCommand(MessageId.GET_AVAILABLE_VERSIONS);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.AVAILABLE_VERSIONS_ARE:
					// The list is space separated. An empty payload gives a one-element array
					// holding "".
					return r.AsStringResponse().Split(' ');

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		// Weird case to have the GetFile's client manage client-specific operations (such as creating
		// a file, writing progress dialog boxes, switching local current director, etc.), but if we have
		// to poll the upgrader to get updates on the transfer, there's no better way to give the upgrader
		// control to do its thing with the system while it sends messages back and forth to the server.

		// For GetFile and PutFile, we could schedule several messages into the node's queue and make the work
		// of managing the file we are getting/putting happen in the client-side callback.  This would keep
		// things very tidy, at the cost of being a little harder to debug and understand

		public static async Task GetFile(string[] Args, IProgress<double> progress)
		{
			Int64 GettingFilePosition = 0;

			if (Args.Length == 0) throw new OperationFailedException("Illegal arguments for get command.  Type ? for help.");

			string SourceFilename = Args[0];
			string DestinationFilename = (Args.Length > 1) ? Args[1] : Path.GetFileName(SourceFilename);

			// Don't care what you do before the open or with an open output file.  After an open, all
			// digits must be serviced and the output file closed before returning to the caller.

			try
			{
				// The local file is created or truncated before the device is asked, so a failed
				// remote open still leaves an empty file behind.
				using (var fl = File.Open(DestinationFilename, FileMode.Create, FileAccess.Write))
				using (var GettingFile = new BinaryWriter(fl))
				{
					// The plain send is used because a successful open answers with FILE_SIZE_IS,
					// not OPERATION_SUCCEEDED.
					SendStringCommand(MessageId.OPEN_FILE_FOR_GET, SourceFilename);
					var response = await GetResponseAsync();
					Int64 GettingFileLength;

					switch (response.Id)
					{
						case MessageId.FILE_SIZE_IS:
							// The size is read as a 32-bit int from bytes 1-4 in host byte order.
							GettingFileLength = BitConverter.ToInt32(response.MessageData, 1);
							break;

						case MessageId.OPERATION_FAILED:
							throw new OperationFailedException(response.AsStringResponse());

						default:
							throw new UnexpectedResponseException(response.Id);
					}

					// request to begin async file operation

					while (true)
					{
						SendSimpleCommand(MessageId.GET_FILE_DATA);
						response = await GetResponseAsync();
						// Each request returns one chunk. Any other ID ends the transfer, and
						// OPERATION_SUCCEEDED is the normal end.
						if (response.Id != MessageId.FILE_DATA_IS) break;

						// We won't check to make sure that we annunciate the file length of we actually get at the
						// end of the operation.  But we could if we wanted to.

						GettingFile.Write(response.MessageData, 1, response.MessageData.Length - 1);

						GettingFilePosition += response.MessageData.Length - 1;
						// For example, 1012 of 2024 bytes reports 50.0. A length of 0 gives a
						// non-finite value, but only if data still arrives.
						var PercentDone = (100.0 * GettingFilePosition / GettingFileLength);
						progress.Report(PercentDone);
					}
					if (response.Id != MessageId.OPERATION_SUCCEEDED)
					{
						switch (response.Id)
						{
							case MessageId.OPERATION_FAILED:
								throw new OperationFailedException(response.AsStringResponse());

							default:
								throw new UnexpectedResponseException(response.Id);
						}
					}
				}
			}
			catch (IOException x)
			{
				// Only local I/O errors are rewrapped. Protocol exceptions pass through unchanged.
				throw new OperationFailedException(string.Format("Could not write to local file {0} because {1}", DestinationFilename, x.Message));
			}
		}


		// All of these commands can throw OperationFailedException or UnexpectedResponseException
		// To get messages back, see the Response number and check the message data to get an error
		// message or a directory entry etc.

		public static async Task<string> GetVersion()
		{
			SendSimpleCommand(MessageId.READ_BOOT_VERSION);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.BOOT_VERSION_IS:
					return r.AsStringResponse();

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		public static async Task<List<DirectoryEntry>> ListDirectoryFiles(string ListPath)
		{
			var dirlist = new List<DirectoryEntry>();

			// The device must accept the open before any GET_NEXT_DIRECTORY_ENTRY.
			await SendStringCommandAsync(MessageId.OPEN_DIRECTORY_LIST, ListPath);

			Response r;
			while (true)
			{
				SendSimpleCommand(MessageId.GET_NEXT_DIRECTORY_ENTRY);
				r = await GetResponseAsync();
				if (r.Id != MessageId.DIRECTORY_ENTRY_IS)
					break;
				string s = r.AsStringResponse().TrimEnd('\r', '\n');
				// Each entry is a fixed-column line: the name starts at column 49, the size is 9
				// characters at column 13, and 'D' at column 46 marks a directory. A shorter line
				// throws.
				dirlist.Add(new DirectoryEntry(s.Substring(49), Convert.ToInt32(s.Substring(13, 9)),
					DateTime.Now, (s[46] == 'D')));
			}

			// r still holds the response that ended the loop. No new send happens before this
			// check.
			switch (r.Id)
			{
				case MessageId.OPERATION_SUCCEEDED:
					return dirlist;

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		public static void LocalChangeDirectory(string DirectoryName)
		{
			try
			{
				Directory.SetCurrentDirectory(DirectoryName);
			}
			catch
			{
				// Any exception is replaced, so the original cause is not passed on.
				throw new OperationFailedException("Error setting local current directory");
			}
		}

		public static List<DirectoryEntry> LocalListDirectoryFiles(string ListPath)
		{
			var dirlist = new List<DirectoryEntry>();
			var path = Directory.GetCurrentDirectory();

			if (ListPath.Length > 0)   // If you're asking to list a path for real
				path = Path.Combine(path, ListPath);  // Get a path to the array filename and then from there

			var dir = new DirectoryInfo(path);

			// "." and ".." are always listed first, before subdirectories and then files.
			dirlist.Add(new DirectoryEntry(".", 0, dir.LastWriteTime, true));
			Directory.GetParent(path);
			dirlist.Add(new DirectoryEntry("..", 0, dir.LastWriteTime, true));

			DirectoryInfo dnew = new DirectoryInfo(path);

			foreach (var di in dnew.GetDirectories())
				dirlist.Add(new DirectoryEntry(di.Name, 0, di.LastWriteTime, true));

			foreach (var fi in dnew.GetFiles())
				dirlist.Add(new DirectoryEntry(fi.Name, fi.Length, fi.LastWriteTime, false));

			return dirlist;
		}

		public static string LocalPrintWorkingDirectory()
		{
			return Directory.GetCurrentDirectory();
		}

		public static async Task<string> PrintWorkingDirectory()
		{
			SendSimpleCommand(MessageId.PRINT_WORKING_DIRECTORY);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.CURRENT_DIRECTORY_IS:
					return r.AsStringResponse();

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		public static async Task PutFile(string[] Args, IProgress<double> progress)
		{
			if (Args.Length == 0) throw new OperationFailedException("Illegal arguments for get command.  Type ? for help.");

			string SourceFilename = Args[0];
			string DestinationFilename = (Args.Length > 1) ? Args[1] : Path.GetFileName(SourceFilename);

			// Don't care what you do before the open or with an open output file.  After an open, all
			// digits must be serviced and the output file closed before returning to the caller.

			try
			{
				// The local file is opened first, so a missing source fails before the device is
				// touched.
				using (var fl = File.Open(SourceFilename, FileMode.Open, FileAccess.Read))
				using (var PuttingFile = new BinaryReader(fl))
				{
					var PuttingFileLength = PuttingFile.BaseStream.Length;
					Int64 PuttingFilePosition = 0;

					await SendStringCommandAsync(MessageId.OPEN_FILE_FOR_PUT, DestinationFilename);

					while (true)
					{
						// OK, we've grabbed out the filename, opened it for reading, and have a file opened for writing on
						// the remote side.  Loop now pushing up chunks of this file until we've copied it up fully.

						var thischunk = PuttingFileLength - PuttingFilePosition;  // How much data yet to send
						// One ID byte plus at most 505 data bytes stays within MAX_MESSAGE_BYTES.
						// For example, a 1200-byte file goes as 505, 505 and 190.
						var thismessage = (thischunk > (Transport.MAX_MESSAGE_BYTES-1)) ? (Transport.MAX_MESSAGE_BYTES-1) : thischunk;

						// Send the next chunk up to the upgrader

						if (thismessage <= 0) // At then end of the file
							break;

						// An empty file breaks out before this point, so only the open and the
						// close are sent.
						var buf = new byte[thismessage + 1];
						buf[0] = (byte)MessageId.PUT_FILE_DATA;
						PuttingFile.Read(buf, 1, (int)thismessage);

						// The callback for PUT_FILE_DATA should properly drop the data on the floor after service.

						Transport.EnqueueOutputMessageRequireResponse(GetUpgraderUsbHandle(), (byte)DomainIdType.UPGRADER_DOMAIN, buf, (ushort)(thismessage + 1));

						PuttingFilePosition += thismessage;
						var PercentDone = (100.0 * PuttingFilePosition / PuttingFileLength);   // the 100 makes it calculate floats
						progress.Report(PercentDone);

						// Waiting for each acknowledgement keeps a single chunk in flight, as the
						// shared response slot requires.
						var r = await GetResponseAsync();
						switch (r.Id)
						{
							case MessageId.OPERATION_SUCCEEDED:
								// Do nothing, keep servicing until you detect an (unexpected) failure or end of file.
								break;

							case MessageId.OPERATION_FAILED:
								throw new OperationFailedException(r.AsStringResponse());

							default:
								throw new UnexpectedResponseException(r.Id);
						}
					}
					// The close is only reached after every chunk is acknowledged. Any exception
					// skips it.
					await SendSimpleCommandAsync(MessageId.CLOSE_PUT_FILE);
				}
			}
			catch (IOException x)
			{
				throw new OperationFailedException(string.Format("Could not read from local file {0} because {1}", SourceFilename, x.Message));
			}
		}

		public static async Task RemoveDirectory(string DirectoryName)
		{
			await SendStringCommandAsync(MessageId.REMOVE_DIRECTORY, DirectoryName);
		}

		public static async Task RemovePackage(string PackageDirectoryName)
		{
			await SendStringCommandAsync(MessageId.REMOVE_PACKAGE, PackageDirectoryName);
		}

		public static async Task SetVersion(string Version, IProgress<double> FlashProgress,
			IProgress<double> VerifyProgress)
		{
			// After this single send the device streams percent messages and then a final result.
			// Every one of them is read from the same slot.
			SendStringCommand(MessageId.SELECT_BOOT_VERSION, Version);
			Response r;
			while (true)
			{
				r = await GetResponseAsync();
				switch (r.Id)
				{
					case MessageId.OPERATION_SUCCEEDED:
						return;

					case MessageId.SCPU_FLASH_PERCENT:
						// The percent is a single byte, reported unscaled.
						FlashProgress.Report(r.MessageData[1]);
						continue;

					case MessageId.SCPU_VERIFY_PERCENT:
						VerifyProgress.Report(r.MessageData[1]);
						continue;
				}
				// Any ID other than success or progress leaves the loop and is turned into an
				// exception below.
				break;
			}

			switch (r.Id)
			{
				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		public static async Task StayInBootloader()
		{
			await SendSimpleCommandAsync(MessageId.STAY_IN_BOOTLOADER);
		}

		public static async Task<bool> VerifyFile(string[] Args)
		{
			if (Args.Length == 0) throw new OperationFailedException("Illegal arguments for verify command.  Type ? for help.");

			string SourceFilename = Args[0];
			string DestinationFilename = (Args.Length > 1) ? Args[1] : Path.GetFileName(SourceFilename);

			// Don't care what you do before the open or with an open output file.  After an open, all
			// digits must be serviced and the output file closed before returning to the caller.

			string Md5ToVerify;
			try
			{
				// The local hash is computed before any message is sent, so a local read error
				// never reaches the device.
				using (var fl = File.Open(SourceFilename, FileMode.Open, FileAccess.Read))
				{
					var md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
					var h1 = md5.ComputeHash(fl);
					Md5ToVerify = BitConverter.ToString(h1).Replace("-", string.Empty);
				}
			}
			catch (IOException x)
			{
				throw new OperationFailedException(string.Format("Could not verify local file {0} because {1}", SourceFilename, x.Message));
			}

			SendStringCommand(MessageId.GET_FILE_CHECKSUM, DestinationFilename);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.MD5_IS:
					// Both sides are formatted as uppercase hex without dashes, for example bytes
					// 0xAB 0x01 give "AB01", so an exact string compare decides the match.
					string upgraderMD5 = BitConverter.ToString(r.MessageData, 1).Replace("-", string.Empty);
					return Md5ToVerify.CompareTo(upgraderMD5) == 0;

				case MessageId.OPERATION_FAILED:
					// A device-side failure, such as no such file, reads as a mismatch rather than
					// an exception.
					return false;

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		/// <summary>
		/// Layout is [id][text bytes][0], so "abc" becomes 5 bytes.
		/// </summary>
		private static void SendStringCommand(MessageId CommandId, string CommandData)
		{
			byte[] ThisCommandData = Encoding.Default.GetBytes(CommandData);
			byte[] ThisBuffer = new byte[ThisCommandData.Length + 2];
			ThisBuffer[0] = (byte)CommandId;
			System.Array.Copy(ThisCommandData, 0, ThisBuffer, 1, ThisCommandData.Length);
			ThisBuffer[1 + ThisCommandData.Length] = 0x00;
			Transport.EnqueueOutputMessageRequireResponse(GetUpgraderUsbHandle(), (byte)DomainIdType.UPGRADER_DOMAIN, ThisBuffer, (ushort)ThisBuffer.Length);
		}

		/// <summary>
		/// A one-byte message holding only the ID.
		/// </summary>
		private static void SendSimpleCommand(MessageId CommandId)
		{
			byte[] ThisBuffer = new byte[1];
			ThisBuffer[0] = (byte)CommandId;
			Transport.EnqueueOutputMessageRequireResponse(GetUpgraderUsbHandle(), (byte)DomainIdType.UPGRADER_DOMAIN, ThisBuffer, 1);
		}

		// This callback will respond to every messagedata item sent from the target that had an ID property of 1

		private static void GlobalListener(byte SourceTransport, byte[] MessageData, ushort MessageDataLength)
		{
			MostRecentResponse.SourceTransport = SourceTransport;
			// A copy is kept because the callback buffer does not outlive the callback.
			MostRecentResponse.MessageData = (byte[])MessageData.Clone();
			// AutoResetEvent releases one waiter. A set with no waiter stays signalled until the
			// next wait, and two responses before a wait leave only the second.
			Wake.Set();
		}

		//  A note on operations here and in the rest of the lib

		//  The MessageData info that's given back in most of these callbacks usually consists of a single
		//  block of information of exactly MessageData.Length in length.  The way the server is implemented,
		//  there's no way of telling from the outside that something hasn't passed the MTU, so you can't
		//  ever have the situation where multiple blocks are valid.

		//    packet1 = { MessageData[0-505], Len = 506 }
		//    packet2 = { MessageData[506-1011], Len = 506 } and so forth.

		public static void Initialize()
		{
			// A second call would register the listener again and replace the event some waiter
			// may be blocked on.
			Wake = new AutoResetEvent(false);
			MostRecentResponse = new Response();
			Transport.RegisterGlobalListener((byte)DomainIdType.UPGRADER_DOMAIN, GlobalListener);
		}

		private static AutoResetEvent Wake;
		private static Response MostRecentResponse;

		/// <summary>
		/// Returns the shared object, which the next response overwrites. Read what is needed
		/// before sending again.
		/// </summary>
		public static async Task<Response> GetResponseAsync()
		{
			// This occupies a thread-pool thread and has no timeout, so it waits forever if the
			// device never answers.
			await Task.Factory.StartNew(() => Wake.WaitOne());
			return MostRecentResponse;
		}

		/// <summary>
		/// This is for commands whose only success reply is OPERATION_SUCCEEDED.
		/// </summary>
		public static async Task SendStringCommandAsync(MessageId id, string parameter)
		{
			SendStringCommand(id, parameter);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.OPERATION_SUCCEEDED:
					return;

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}

		public static async Task SendSimpleCommandAsync(MessageId id)
		{
			SendSimpleCommand(id);
			var r = await GetResponseAsync();
			switch (r.Id)
			{
				case MessageId.OPERATION_SUCCEEDED:
					return;

				case MessageId.OPERATION_FAILED:
					throw new OperationFailedException(r.AsStringResponse());

				default:
					throw new UnexpectedResponseException(r.Id);
			}
		}
	}
}
