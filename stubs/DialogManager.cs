// Stand-in for the native dialog plug-in: ShowSubmitDialog logs its text, then answers as its
// one button would.
using System;

public class DialogManager
{
    public static readonly DialogManager Instance = new DialogManager();
    private string button = "OK";

    public void SetLabel(string decide, string cancel, string close) { button = close; }

    public void ShowSubmitDialog(string message, Action<bool> del)
    {
        Console.WriteLine("[dialog] " + message + " [" + button + "]");
        del(true);
    }
}
