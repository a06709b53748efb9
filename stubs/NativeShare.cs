// Stand-in for NativeShare, the device's share sheet (not rebuilt): Share writes title, subject
// and text as one line and keeps them as the last share, for the host to read.
using UnityEngine;

public class NativeShare
{
    public static string LastShare { get; private set; }

    string title = "", subject = "", text = "";

    public NativeShare SetTitle(string value)
    {
        title = value;
        return this;
    }

    public NativeShare SetSubject(string value)
    {
        subject = value;
        return this;
    }

    public NativeShare SetText(string value)
    {
        text = value;
        return this;
    }

    public void Share()
    {
        LastShare = title + " | " + subject + " | " + text;
        Engine.Print("share: " + LastShare);
    }
}
