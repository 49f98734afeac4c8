// The example host: does the part of Office and the Add-in Express loader. It creates a stand-in
// application, loads AlroDor.AddinModule into it and runs typed commands from standard input.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AddinExpress.MSO;
using Excel = Microsoft.Office.Interop.Excel;
using MsOutlook = Microsoft.Office.Interop.Outlook;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

internal static class Program
{
    private const string Usage = "commands: click|show <caption> [<folder> [<n>]], unload, load, quit; Outlook: "
        + "mail|meeting <folder> <from> <to> <subject> <body> [<file>...], list [<folder>], select <folder> <n>..., "
        + "open <folder> <n>, send; Word, Excel, PowerPoint: new, open <file>, type <text>";

    private static object _app;
    private static AlroDor.AddinModule _module;

    [STAThread]
    private static int Main(string[] args)
    {
        // Only the first argument picks the host. Any other value leaves _app null, and the
        // program ends with code 1.
        _app = args.FirstOrDefault() switch
        {
            "Outlook" => new MsOutlook.Application(),
            "Word" => new Word.Application(),
            "Excel" => new Excel.Application(),
            "PowerPoint" => new PowerPoint.Application(),
            _ => (object)null
        };
        if (_app == null)
        {
            Console.Error.WriteLine("usage: OfficeHost Outlook|Word|Excel|PowerPoint");
            return 1;
        }
        Console.WriteLine(Usage);
        // Office loads the add-in when it starts, and unloads it when it ends.
        Run(new[] { "load" });
        string line;
        // The loop ends at end of input (null) or at a line reading quit. Surrounding spaces are
        // trimmed only for this check.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // Echoes piped commands, so a transcript shows each command ahead of its output.
            if (Console.IsInputRedirected)
                Console.WriteLine("> " + line);
            // Quoted text becomes one token without its quotes: subject "Hi there" gives the token
            // Hi there. A pair of empty quotes gives an empty token.
            var tokens = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            if (tokens.Length > 0)
                Run(tokens);
        }
        // An earlier unload command clears _module, so this runs only if the add-in is still
        // loaded.
        if (_module != null)
            Run(new[] { "unload" });
        return 0;
    }

    private static void Run(string[] t)
    {
        var outlook = _app as MsOutlook.Application;
        // Any failure, such as a missing argument (IndexOutOfRangeException) or a bad number, is
        // printed and the loop goes on.
        try
        {
            switch (t[0])
            {
                // The when guards send load while loaded, or any add-in command while unloaded, to
                // default.
                case "load" when _module == null:
                    _module = new AlroDor.AddinModule();
                    _module.ConnectToHost(_app);
                    break;
                case "unload" when _module != null:
                    // _module is cleared before DisconnectFromHost, so a disconnect that throws
                    // still leaves the add-in unloaded and load can run again.
                    var module = _module;
                    _module = null;
                    module.DisconnectFromHost();
                    break;
                case "click" when _module != null:
                    _module.Click(Control(t[1]), Context(outlook, t));
                    break;
                case "show" when _module != null:
                    var control = Control(t[1]);
                    var context = Context(outlook, t);
                    Console.WriteLine($"{control.Caption}: enabled={(control as ADXRibbonButton)?.Enabled}"
                        + $", image={_module.GetPropertyValue(control, ADXRibbonControlPropertyType.rcpImage, context)}"
                        + $", supertip={_module.GetPropertyValue(control, ADXRibbonControlPropertyType.rcpSuperTip, context)}"
                        + $", pressed={_module.GetPropertyValue(control, ADXRibbonControlPropertyType.rcpPressed, context)}");
                    break;
                case "mail" when outlook != null:
                case "meeting" when outlook != null:
                    outlook.Deliver(t[1], t[0] == "meeting", t[2], t[3], t[4], t[5], t.Skip(6).ToArray());
                    break;
                case "list" when outlook != null:
                    // With no folder given, every top-level folder of the session is listed,
                    // recursively.
                    foreach (MsOutlook.MAPIFolder folder in t.Length > 1 ? new[] { outlook.GetOrCreateFolder(t[1]) } : (System.Collections.IEnumerable)outlook.Session.Folders)
                        List(folder);
                    break;
                case "select" when outlook != null:
                    // Item numbers start at 1, as list prints them.
                    outlook.Select(t.Skip(2).Select(n => outlook.GetOrCreateFolder(t[1]).Items[int.Parse(n)]).ToArray());
                    break;
                case "open" when outlook != null:
                    outlook.Open(outlook.GetOrCreateFolder(t[1]).Items[int.Parse(t[2])]);
                    break;
                case "send" when outlook != null:
                    ((MsOutlook.OutlookItem)(outlook.ActiveInspector() ?? throw new InvalidOperationException("no item is open")).CurrentItem).Send();
                    break;
                case "type" when outlook == null:
                    // Typing is key presses, which Office reports to the add-in before the text lands.
                    _module?.RaiseKeyDown();
                    Document(t[0], string.Join(" ", t.Skip(1)));
                    break;
                case "new" when outlook == null:
                case "open" when outlook == null:
                    Document(t[0], string.Join(" ", t.Skip(1)));
                    break;
                default:
                    Console.Error.WriteLine($"'{t[0]}': no such command here, or the add-in is not loaded (or already loaded)");
                    break;
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"{t[0]} failed: {ex.GetType().Name}: {ex.Message}");
        }
    }

    /// <summary>
    /// An unknown caption throws, and Run reports it as a failed command.
    /// </summary>
    private static ADXRibbonControl Control(string caption) =>
        _module.FindControl(caption) ?? throw new ArgumentException($"no control '{caption}'");

    /// <summary>A folder, the n-th item of a folder, or null.</summary>
    private static object Context(MsOutlook.Application outlook, string[] t) =>
        outlook == null || t.Length < 3 ? null
        : t.Length < 4 ? outlook.GetOrCreateFolder(t[2])
        : outlook.GetOrCreateFolder(t[2]).Items[int.Parse(t[3])];

    private static void List(MsOutlook.MAPIFolder folder)
    {
        Console.WriteLine($"{folder.FullFolderPath}  {folder.EntryID}");
        // Numbering starts at 1, matching the n that select, open, click and show take.
        var n = 0;
        foreach (MsOutlook.OutlookItem item in folder.Items)
            Console.WriteLine($"  {++n}. {item.GetType().Name} '{item.Subject}' "
                + string.Join(" ", item.UserProperties.Cast<MsOutlook.UserProperty>().Select(p => $"{p.Name}={p.Value}")));
        foreach (MsOutlook.MAPIFolder child in folder.Folders)
            List(child);
    }

    private static void Document(string verb, string arg)
    {
        // Outlook never gets here, because type, new and open match only when outlook is null.
        switch (_app)
        {
            case Word.Application word:
                // Any verb other than new or open means typing.
                if (verb == "new") word.New(); else if (verb == "open") word.Open(arg); else word.Type(arg);
                break;
            case Excel.Application excel:
                if (verb == "new") excel.New(); else if (verb == "open") excel.Open(arg); else excel.Type(arg);
                break;
            case PowerPoint.Application powerPoint:
                if (verb == "new") powerPoint.New(); else if (verb == "open") powerPoint.Open(arg); else powerPoint.Type(arg);
                break;
        }
    }
}
