// Stands in for the outside protocol/socket library's chat-type constant (GuiChat.cs `using Network;`).
namespace Network {
	public class SocketLibrary { public static class CHATTING_TYPE { public const uint WORLD = 0; } } // passed as a uint
}
