// Stand-ins for two plug-ins: the NativeShare share sheet and the post-processing stack's PostProcessingBehaviour.
using System;
using System.Collections.Generic;
using UnityEngine;

// No share sheet exists here, so Share prints what would have been shared. Each Share takes the
// request it was given; the next one starts empty.
public class NativeShare : MonoBehaviour
{
    string text, title;
    List<string> files = new List<string>();

    public void SetText(string text) => this.text = text;
    public void SetTitle(string title) => this.title = title;
    public void AddFile(string path, string mime) => files.Add(path);

    public void Share()
    {
        Console.WriteLine("Share: " + title);
        Console.WriteLine(text);
        foreach (var f in files) Console.WriteLine("file: " + f);
        text = title = null;
        files.Clear();
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
