/*
 * Appends lines to logServer.txt or logClient.txt, chosen once by role; reset deletes the file.
 */
using System.IO;

public abstract class Log {
	private static readonly string path = !NetworkManager.isServer() ? "logClient.txt" : "logServer.txt";

	protected Log() {}

	public static void reset() {
		File.Delete(path);
	}

	public static void append(string message) {
        File.AppendAllText(path, message + "\n");
	}
}
