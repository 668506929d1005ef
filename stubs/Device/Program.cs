// The phone: a stand-in for an Android device. It starts the app as a phone does and reads a user's touches,
// one command a line, from standard input; see README.md for the commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

Host.Storage = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "PhotoR-phone"));
Directory.CreateDirectory(Host.Storage);
Assembly app = typeof(PhotoR.MainActivity).Assembly;
Type[] types = app.GetTypes();
Application.Context = (Application)Activator.CreateInstance(types.First(t => t.IsDefined(typeof(ApplicationAttribute))), IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
Activity main = (Activity)Activator.CreateInstance(types.First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
main.Create();
// Pending fragment transactions are run here and after each command; on Android they run on a
// later pass of the main thread.
main.FragmentManager.ExecutePendingTransactions();
main.Resume();
Screen();
long time = 0;
string line;
while (!main.IsFinishing && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line);
    switch (words[0])
    {
        case "tap":
            View view = Find(main.Content, words.ElementAtOrDefault(1));
            if (view is ListView && words.Length > 2) view = ((ListView)view).Children.ElementAtOrDefault(int.Parse(words[2]));
            if (view == null) { Console.WriteLine("no such view"); continue; }
            Touch(view, 540, 540);
            break;
        case "swipe":
            Touch(null, words[1] == "left" ? 900 : 180, words[1] == "left" ? 180 : 900);
            break;
        case "type":
            if (Find(main.Content, words.ElementAtOrDefault(1)) is EditText field) field.Text = string.Join(" ", words.Skip(2));
            else { Console.WriteLine("no such field"); continue; }
            break;
        case "grant":
        case "deny":
            Action<bool> asking = Host.Asking;
            Host.Asking = null;
            if (asking == null) { Console.WriteLine("nothing asks"); continue; }
            asking(words[0] == "grant");
            break;
        case "ok":
        case "cancel":
            Action<Result, Intent> waiting = Host.Waiting;
            Host.Waiting = null;
            if (waiting == null) { Console.WriteLine("nothing waits for a result"); continue; }
            Intent data = null;
            if (words[0] == "ok")
            {
                Android.Net.Uri[] uris = words.Skip(1).Select(f => Android.Net.Uri.Parse("file://" + Path.GetFullPath(f))).ToArray();
                data = new Intent { Data = uris.Length == 1 ? uris[0] : null };
                if (uris.Length > 1) data.ClipData = new ClipData { Items = uris.Select(u => new ClipData.Item(u)).ToList() };
            }
            waiting(words[0] == "ok" ? Result.Ok : Result.Canceled, data);
            // Resume follows the delivered result, as on Android, where onActivityResult comes
            // just before onResume.
            main.Resume();
            break;
        case "back":
            main.OnBackPressed();
            break;
        default:
            Console.WriteLine("commands: tap ID [N], swipe left|right, type ID TEXT, grant, deny, ok [FILE...], cancel, back");
            continue;
    }
    main.FragmentManager.ExecutePendingTransactions();
    // An activity started for a result stops the app until it is answered.
    if (Host.Waiting != null && main.Resumed) Stop();
    if (!main.IsFinishing) Screen();
}
if (main.Resumed) Stop();
main.Destroy();
Console.WriteLine("app: destroyed");

void Stop()
{
    main.Stop();
    Console.WriteLine("app: stopped");
}

// A finger down at x1 and up at x2 100 ms later; the view under it is clicked.
void Touch(View target, float x1, float x2)
{
    // Event times move by one second for each touch, not with the real clock as Android's
    // uptime-based event times do.
    time += 1000;
    main.Touched = target;
    main.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x1, 960, time));
    main.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x2, 960, time + 100));
}

View Find(View v, string id) =>
    v.Visibility != ViewStates.Visible ? null : v.Id != 0 && Host.Name(v.Id) == id ? v : (v as ViewGroup)?.Children.Select(c => Find(c, id)).FirstOrDefault(c => c != null);

void Screen()
{
    Console.WriteLine("screen:");
    Print(main.Content, "");
}

// Each shown view with an id, indented by depth, with its text or drawable; list rows under their list.
void Print(View v, string indent)
{
    if (v.Visibility != ViewStates.Visible) return;
    if (v.Id != 0)
    {
        Console.WriteLine(indent + "  " + Host.Name(v.Id) + (v is TextView t ? " \"" + t.Text + "\"" : v is ImageView i ? " " + i.Drawable : ""));
        indent += "  ";
    }
    if (v is ViewGroup g)
        for (int n = 0; n < g.Children.Count; n++)
        {
            if (v is ListView) Console.WriteLine(indent + "  row " + n);
            Print(g.Children[n], v is ListView ? indent + "  " : indent);
        }
}
