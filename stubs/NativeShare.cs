// Stand-in for the NativeShare plug-in: there is no share sheet here, so it prints what it would share.
using System.IO;
using UnityEngine;

public static class NativeShare
{
    public static void Share(string filePath, string body, string subject, bool chooser, string chooserText) =>
        Engine.Print("[share] " + filePath + (File.Exists(filePath) ? " (" + new FileInfo(filePath).Length + " bytes)" : " (missing)"));
}
