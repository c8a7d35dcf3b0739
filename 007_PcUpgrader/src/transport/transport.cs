/*
 * Wraps the native message transport. Outbound messages are queued for a transport handle and
 * domain, inbound messages can be injected, and listeners can be registered for one message ID or
 * for a whole domain. Upgrader sends its commands with EnqueueOutputMessageRequireResponse and
 * receives replies through a global listener that it registers for its domain. Registered listener
 * delegates are kept in PinnedDelegates so the runtime cannot collect them while native code still
 * calls them.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Beltavel
{
public static class Transport
{
	// Note: you lose access to any temporary message buffer when you return from a callback.
	// of either type that get generated.  So don't hold on to it or expect it to persist
	// past your callback.

	public delegate void ListenerType(byte SourceTransport,
		[MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)]byte [] MessageData, ushort MessageDataLength);

	/// <summary>
	/// Upgrader.PutFile caps each chunk at MAX_MESSAGE_BYTES - 1 file bytes, leaving one byte for
	/// the message ID, so a 1000-byte file goes as 505 then 495 bytes.
	/// </summary>
	public static readonly ushort MAX_MESSAGE_BYTES = 506;
	public static readonly ushort HEADER_BYTES = 6;

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportEnqueueOutputMessage", CallingConvention = CallingConvention.Cdecl)]
	public static extern bool EnqueueOutputMessage(byte TransportHandle,
		byte DomainID, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=3)]byte [] MessageData,
		ushort MessageDataLength);

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportEnqueueOutputMessageRequireResponse", CallingConvention = CallingConvention.Cdecl)]
	public static extern bool EnqueueOutputMessageRequireResponse(byte TransportHandle,
		byte DomainID, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=3)]byte [] MessageData,
		ushort MessageDataLength);

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportEnqueueInputMessage", CallingConvention = CallingConvention.Cdecl)]
	public static extern bool EnqueueInputMessage(byte DomainID,
		[MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)]byte [] MessageData,
		ushort MessageDataLength);

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportAlwaysForward", CallingConvention = CallingConvention.Cdecl)]
	public static extern bool AlwaysForwardMessage(byte DomainID,
		byte MessageID, byte TransportHandle);

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportRegisterMessageListener", CallingConvention = CallingConvention.Cdecl)]
	static extern bool _RegisterMessageListener(byte DomainID,
		byte MessageID, ListenerType ListenerDelegate);

	[DllImport("libupgrader.dll", EntryPoint = "BeltavelTransportRegisterGlobalListener", CallingConvention = CallingConvention.Cdecl)]
	static extern bool _RegisterGlobalListener(byte DomainID,
		ListenerType ListenerDelegate);

	/// <summary>
	/// This list only grows, and a delegate stays referenced even when the native registration
	/// returns false.
	/// </summary>
	static List<ListenerType> PinnedDelegates = new List<ListenerType>();

	public static bool RegisterMessageListener(byte DomainID,
		byte MessageID, ListenerType ListenerDelegate)
	{
		var r = _RegisterMessageListener(DomainID, MessageID, ListenerDelegate);
		PinnedDelegates.Add(ListenerDelegate);
		return r;
	}

	public static bool RegisterGlobalListener(byte DomainID,
		ListenerType ListenerDelegate)
	{
		// Upgrader.Initialize passes GlobalListener here, and GlobalListener clones MessageData
		// before storing it.
		var r = _RegisterGlobalListener(DomainID, ListenerDelegate);
		PinnedDelegates.Add(ListenerDelegate);
		return r;
	}
}
}
