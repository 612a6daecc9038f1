// Stand-in for the native code linked into the player under "__Internal" (the functions BindAdTool binds): the
// game's [DllImport("__Internal")] calls go to libgame_natives.so, built by gcc from natives.c next to Stubs.dll,
// and what those functions report becomes a Player.Record line.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

public static class Natives
{
	delegate void Recorder(IntPtr what);
	delegate void SetRecorder(Recorder recorder);

	static readonly Recorder recorder = what => Player.Record(Marshal.PtrToStringUTF8(what));
	static IntPtr library;

	/// <summary>Maps the game assembly's "__Internal" imports to the native stand-in; called once at start.</summary>
	public static void Install(Assembly game)
	{
		if (library != IntPtr.Zero) return;
		library = NativeLibrary.Load(Path.Combine(Path.GetDirectoryName(typeof(Natives).Assembly.Location), "libgame_natives.so"));
		Marshal.GetDelegateForFunctionPointer<SetRecorder>(NativeLibrary.GetExport(library, "natives_set_recorder"))(recorder);
		NativeLibrary.SetDllImportResolver(game, (name, assembly, path) => name == "__Internal" ? library : IntPtr.Zero);
	}
}
