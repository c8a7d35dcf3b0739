/*
 * Wraps a native state-machine library. CreateMachine returns a byte machine handle, and
 * CreateState, HandleEvent, GoToState and MachineStart each take a machine byte as their first
 * argument. Entry, exit and event-handler delegates passed to native code are also stored in
 * static lists. Without a managed reference, the runtime may collect a delegate while native code
 * still calls through its function pointer. The DoNothing methods give callers no-op actions and
 * handlers with the required signatures.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Beltavel
{
	public class State
	{
		public const byte BELTAVEL_MAX_STATES = 254;
		public const byte BELTAVEL_MAX_TRANSITIONS = 254;
		public const byte INITIAL_STATE = 0;

		/// <summary>
		/// Parameterless action run on entering or leaving a state, marshaled to native code as a
		/// function pointer.
		/// </summary>
		public delegate void FunctionType();

		[DllImport("libupgrader.dll", EntryPoint = "BeltavelStateCreateMachine", CallingConvention=CallingConvention.Cdecl)]
		static extern byte _CreateMachine(FunctionType InitialStateEntryAction,
									FunctionType InitialStateExitAction);

		[DllImport("libupgrader.dll", EntryPoint = "BeltavelStateCreateState", CallingConvention = CallingConvention.Cdecl)]
		static extern byte _CreateState(byte Machine, byte StateID,
									FunctionType EntryAction, FunctionType ExitAction);

		[DllImport("libupgrader.dll", EntryPoint = "BeltavelStateHandleEvent", CallingConvention = CallingConvention.Cdecl)]
		static extern void _HandleEvent(byte Machine, byte SourceStateID,
							byte DomainID, byte EventID, byte DestinationStateID,
							Transport.ListenerType EventHandler);

		[DllImport("libupgrader.dll", EntryPoint = "BeltavelStateGoToState", CallingConvention = CallingConvention.Cdecl)]
		public static extern void GoToState(byte Machine, byte StateID);

		[DllImport("libupgrader.dll", EntryPoint = "BeltavelStateMachineStart", CallingConvention = CallingConvention.Cdecl)]
		public static extern void MachineStart(byte Machine);

		/// <summary>
		/// Entries are only ever added, so each registration keeps its delegates alive for the life
		/// of the process.
		/// </summary>
		static List<FunctionType> PinnedFunctions = new List<FunctionType>();
		static List<Transport.ListenerType> PinnedEventHandlers = new List<Transport.ListenerType>();

		public static void DoNothingOnEntry()
		{}

		public static void DoNothingOnExit()
		{}

		public static void DoNothingWithEvent(byte SourceTransport,
			byte[] MessageData, ushort MessageDataLength)
		{}

		public static byte CreateMachine(
			FunctionType InitialStateEntryAction, FunctionType InitialStateExitAction)
		{
			// The initial state's two actions are pinned here in the same way that CreateState
			// pins its own.
			byte m= _CreateMachine(InitialStateEntryAction, InitialStateExitAction);
			PinnedFunctions.Add(InitialStateEntryAction);
			PinnedFunctions.Add(InitialStateExitAction);
			return m;
		}

		public static byte CreateState(byte Machine, byte StateID,
			FunctionType EntryAction, FunctionType ExitAction)
		{
			byte s = _CreateState(Machine, StateID, EntryAction, ExitAction);
			PinnedFunctions.Add(EntryAction);
			PinnedFunctions.Add(ExitAction);
			return s;
		}

		public static void HandleEvent(byte Machine, byte SourceStateID,
			byte DomainID, byte EventID, byte DestinationStateID,
			Transport.ListenerType EventHandler)
		{
			PinnedEventHandlers.Add(EventHandler);
			_HandleEvent(Machine, SourceStateID, DomainID, EventID,
				DestinationStateID, EventHandler);
		}
	}
}
