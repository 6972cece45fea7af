// Stand-ins for two plug-ins: the NativeShare share sheet and the post-processing stack's PostProcessingBehaviour.
using System;
using System.IO;
using UnityEngine;

// No share sheet exists here, so Share prints what would have been shared.
public class NativeShare : MonoBehaviour
{
    string text, title;
    string[] files = new string[0];   // replaced, not changed in place, so clones don't share it

    public void SetText(string text) => this.text = text;
    public void SetTitle(string title) => this.title = title;

    public void AddFile(string path, string mime)
    {
        var f = new string[files.Length + 1];
        files.CopyTo(f, 0);
        f[files.Length] = path;
        files = f;
    }

    public void Share()
    {
        Console.WriteLine("Share: " + title);
        Console.WriteLine(text);
        foreach (var f in files)
            Console.WriteLine("file: " + f + (File.Exists(f) ? " (" + new FileInfo(f).Length + " bytes)" : " (missing)"));
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
