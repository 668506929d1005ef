/*
 * Runs the app on the phone program as a separate dotnet process and checks what it prints: screen
 * dumps, toasts, requested intents and the files it writes. Each test feeds its touches as text
 * commands to one or more phone runs. All runs in one test share the same storage folder, so a
 * later run starts with the permissions, settings and pictures that an earlier run left. Photo
 * writes 200x100 source images into that folder, and Shrunk reads the size of the app's resized
 * copy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PhotoR.MyClasses.Helpers;
using SkiaSharp;
using Xunit;

// Each test drives the app through the phone (stubs/Device), as a user would, on a storage folder of its own.
public class PhoneTests
{
    const string Menu = "tap menuIconImageView";
    /// <summary>
    /// Created once per test, because xUnit builds a new class instance for each test.
    /// </summary>
    readonly string storage = Directory.CreateTempSubdirectory("PhotoR").FullName;

    string Phone(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
        start.ArgumentList.Add(storage);
        using Process phone = Process.Start(start);
        phone.StandardInput.Write(string.Join("\n", commands) + "\n");
        // Closing standard input lets the phone's read loop reach the end of input, so the app is
        // stopped and destroyed and the process exits.
        phone.StandardInput.Close();
        // All output is read before WaitForExit, so a full output pipe cannot block the child
        // process.
        string output = phone.StandardOutput.ReadToEnd();
        phone.WaitForExit();
        Assert.Equal(0, phone.ExitCode);
        return output;
    }

    // What the phone printed after each command, the start first.
    static string[] Steps(string output) => output.Split("\n> ");

    string Photo(string name)
    {
        // Writes a 200x100 JPEG at quality 90 and returns its full path. The extension in the name
        // does not change the format, and reusing a name overwrites the file.
        string path = Path.Combine(storage, name);
        using SKBitmap bitmap = new SKBitmap(200, 100);
        using FileStream file = File.Create(path);
        bitmap.Encode(file, SKEncodedImageFormat.Jpeg, 90);
        return path;
    }

    SKSizeI Shrunk(string name)
    {
        using SKCodec codec = SKCodec.Create(Path.Combine(storage, "Pictures", "PhotoR", name));
        // Only the image header is decoded, which gives the width and height of the app's resized
        // copy.
        return codec.Info.Size;
    }

    [Fact]
    public void StartAsksForStorageAndAGrantOpensResizeFromThenOn()
    {
        // steps[0] is the start screen and steps[1] is the screen after grant; the list comes from
        // splitting on the "> " echo that the phone prints before each command.
        string[] steps = Steps(Phone("grant"));
        Assert.Contains("asks: android.permission.WRITE_EXTERNAL_STORAGE", steps[0]);
        Assert.DoesNotContain("btnPick", steps[0]);
        Assert.Contains("toast: Permissions --> Permission Granted", steps[1]);
        Assert.Contains("btnPick", steps[1]);
        // This second run shares the storage folder, so the recorded grant means the app no longer
        // asks.
        string again = Phone();
        Assert.DoesNotContain("asks:", again);
        Assert.Contains("btnPick", again);
    }

    [Fact]
    public void ADenyToastsTwiceAndTheNextStartGivesTheRationaleAndAsksAgain()
    {
        // The indices follow the commands: steps[1] is after deny, steps[3] is after row 3 and
        // steps[5] is after row 1.
        string[] steps = Steps(Phone("deny", Menu, "tap drawerListView 3", Menu, "tap drawerListView 1"));
        Assert.Contains("toast: Permissions --> Permission Denied", steps[1]);
        Assert.Contains("toast: PhotoR needs storage access", steps[1]);
        Assert.DoesNotContain("btnPick", steps[1]);
        Assert.Contains("toast: PhotoR needs storage access", steps[3]);
        Assert.Contains("toast: PhotoR needs storage access", steps[5]);
        string again = Phone();
        // The range holds only if the rationale toast is printed and comes no later than the new
        // request; a missing request gives -1 and fails the check.
        Assert.InRange(again.IndexOf("toast: PhotoR needs storage access"), 0, again.IndexOf("asks: android.permission.WRITE_EXTERNAL_STORAGE"));
    }

    [Fact]
    public void ResizeShrinksThePickedPhotosAndACancelOrAnotherScreenKeepsTheBatch()
    {
        string[] steps = Steps(Phone("grant", "tap btnPick", "ok " + Photo("a.jpg") + " " + Photo("b.jpg"), "tap btnPick", "cancel",
            Menu, "tap drawerListView 1", Menu, "tap drawerListView 0"));
        Assert.Contains("intent: android.intent.action.GET_CONTENT image/* android.intent.extra.ALLOW_MULTIPLE=True", steps[2]);
        // The default reduction of 50 halves 200x100 to 100x50.
        Assert.Equal(new SKSizeI(100, 50), Shrunk("a.jpg"));
        Assert.Equal(new SKSizeI(100, 50), Shrunk("b.jpg"));
        // Both source photos are written from the same 200x100 bitmap, so the source size is taken
        // as twice that of one file. The shrunk size is the sum of every file the app saved.
        int source = (int)(new FileInfo(Photo("a.jpg")).Length * 2), shrunk = (int)new DirectoryInfo(Path.Combine(storage, "Pictures", "PhotoR")).GetFiles().Sum(f => f.Length);
        string batch = "txtTamanho \"(2) " + source.Converte() + " -> " + shrunk.Converte() + "\"";
        Assert.Contains(batch, steps[3]);
        Assert.Contains(batch, steps[5]);
        Assert.Contains(batch, steps[9]);
    }

    [Fact]
    public void MyPhotosListsTheShrunkPhotosAndShareSendsTheBatchUntilAShareClearsIt()
    {
        string[] steps = Steps(Phone("grant", "tap btnPick", "ok " + Photo("a.jpg") + " " + Photo("b.jpg"), Menu, "tap drawerListView 1",
            "tap btnShare", "cancel", Menu, "tap drawerListView 3", "ok", "tap btnShare"));
        Assert.Contains("mytext \"2 - shrunk photos\"", steps[5]);
        // Splitting on a text gives one more part than it has matches, so this counts two 100x50
        // rows.
        Assert.Equal(2, steps[5].Split("imageView1 100x50").Length - 1);
        string pictures = "file://" + Path.Combine(storage, "Pictures", "PhotoR");
        string send = "{android.intent.action.SEND_MULTIPLE image/jpeg android.intent.extra.STREAM=[" + pictures + "/a.jpg " + pictures + "/b.jpg]}";
        Assert.Contains("intent: android.intent.action.CHOOSER android.intent.extra.INTENT=" + send, steps[6]);
        Assert.Contains(send, steps[9]);
        Assert.Contains("toast: Nothing to share", steps[11]);
    }

    [Fact]
    public void SettingsAreSavedKeptAcrossStartsAndUsedForTheNextPhoto()
    {
        Assert.Contains("toast: Settings saved.", Phone("grant", Menu, "tap drawerListView 2", "type edtReducao 25", "type edtQualidade 90", "tap btnSave"));
        // The source is named .png but is JPEG data, and the app saves its copy as c.jpg.
        string again = Phone(Menu, "tap drawerListView 2", Menu, "tap drawerListView 0", "tap btnPick", "ok " + Photo("c.png"));
        Assert.Contains("edtReducao \"25\"\n    edtQualidade \"90\"", again);
        // A reduction of 25 shrinks 200x100 to 150x75.
        Assert.Equal(new SKSizeI(150, 75), Shrunk("c.jpg"));
    }

    [Fact]
    public void SettingsRefuseAnEmptyFieldAndAQualityOfZero()
    {
        string[] steps = Steps(Phone("grant", Menu, "tap drawerListView 2", "type edtReducao", "tap btnSave",
            "type edtReducao 30", "type edtQualidade 0", "tap btnSave", Menu, "tap drawerListView 2"));
        Assert.Contains("toast: The reduction must be", steps[5]);
        Assert.Contains("toast: The reduction must be", steps[8]);
        // The reopened screen shows 50 and 70 in the fields, so neither refused save changed them,
        // not even the reduction of 30.
        Assert.Contains("edtReducao \"50\"\n    edtQualidade \"70\"", steps[10]);
    }

    [Fact]
    public void TheSideMenuFollowsTheIconSwipesAndTapsElsewhere()
    {
        string[] steps = Steps(Phone("grant", Menu, Menu, Menu, "swipe right", "swipe left", "swipe left", "tap textViewActionBar",
            Menu, "tap drawerListView 2"));
        // One entry per command. Menu toggles the drawer, a right swipe closes it, a left swipe
        // opens it and keeps it open, and a tap on the action bar closes it. The two leading
        // spaces match only the printed view line.
        Assert.Equal(new[] { false, true, false, true, false, true, true, false, true, false }, steps.Skip(1).Select(s => s.Contains("  drawerListView")));
        Assert.Contains("textViewActionBar \"Settings\"", steps[10]);
        Assert.Contains("edtReducao", steps[10]);
    }

    [Fact]
    public void TheHelpPanelShowsTheCurrentScreensDescription()
    {
        string[] steps = Steps(Phone("grant", "tap btnExpander", "tap btnExpander", "tap btnExpander", Menu, "tap drawerListView 1", "tap btnExpander"));
        // Step 2 follows the first expander tap, which opens the panel; step 3 closes it. The
        // panel opened at step 4 is closed again after the screen change at step 6.
        Assert.Contains("btnExpander down_arrow", steps[2]);
        Assert.Contains("txtDescription \"Pick photos from the gallery", steps[2]);
        Assert.Contains("btnExpander up_arrow", steps[3]);
        Assert.DoesNotContain("txtDescription", steps[3]);
        Assert.DoesNotContain("txtDescription", steps[6]);
        Assert.Contains("txtDescription \"The shrunk photos saved", steps[7]);
    }

    [Fact]
    public void RateTriesTheStoreThenTheWebPage()
    {
        string[] steps = Steps(Phone("grant", Menu, "tap drawerListView 4"));
        // Step 3 follows the tap on row 4; the store link finds no app, and the web address
        // follows it.
        Assert.Contains("no app for: android.intent.action.VIEW market://details?id=com.photor.app", steps[3]);
        Assert.Contains("intent: android.intent.action.VIEW http://play.google.com/store/apps/details?id=com.photor.app", steps[3]);
    }

    [Fact]
    public void BackShowsTheFetchedAdAndLeaves()
    {
        string output = Phone("grant", "back", Menu);
        Assert.Contains("ad: FullS1 ready", output);
        // After back the app is finishing, so the phone's loop ends and the Menu command after it
        // is never run or echoed.
        Assert.EndsWith("> back\nad: FullS1 shown\napp: stopped\napp: destroyed\n", output);
        // A run with no commands reaches the end of input at once and only stops and destroys the
        // app.
        Assert.EndsWith("app: stopped\napp: destroyed\n", Phone());
    }
}
