/*
 * Tests that drive MyPaint end to end through the Phone host and check pages, elements, the static
 * ColorSettings, isolated storage and files in the working directory. Each test launches the app
 * from its manifest and sends it the same text commands the host reads from standard input. The
 * constructor gives every test a new temporary working directory, captures console output (where
 * MessageBox and AboutPrompt print), and deletes two files from isolated storage. Test parallelism
 * is off because the tests share process-wide state: the current directory, Console.Out,
 * Application.Current and the static ColorSettings, which are never reset, so tests compare
 * against current values rather than fixed defaults.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Coding4Fun.Phone.Controls;
using MyPaint;
using SkiaSharp;
using WeiboSdk;
using WeiboSdk.PageViews;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    readonly StringWriter output = new StringWriter();

    public AppTests()
    {
        // The picture library and Weibo stubs write SavedPictures and WeiboPosts under the current
        // directory, so a fresh directory makes the single saved file and post number 1 hold.
        Environment.CurrentDirectory = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(output);
        using var store = IsolatedStorageFile.GetUserStoreForApplication();
        // Isolated storage does not follow the current directory, so without these deletions a
        // saved token or drawing would carry over into the next test.
        foreach (var file in new[] { "MyPaint.Settings", "HipHopPaintTemp.jpg" })
            if (store.FileExists(file)) store.DeleteFile(file);
    }

    /// <summary>
    /// Phone.Run is called directly rather than through Main, so a failing command throws straight
    /// into the test instead of reaching UnhandledException.
    /// </summary>
    static void Run(App app, params string[] lines)
    {
        foreach (var line in lines) Phone.Run(app, line);
    }

    /// <summary>
    /// The cast goes through object so any T compiles; asking for the wrong type throws
    /// InvalidCastException.
    /// </summary>
    static T Find<T>(App app, string name) => (T)(object)Phone.Find(app, name);

    [Fact]
    public void LaunchShowsMainPageInTheRootFrame()
    {
        var app = Phone.Launch();
        Assert.Same(app.RootFrame, app.RootVisual);
        Assert.IsType<MainPage>(app.RootFrame.Content);
    }

    [Fact]
    public void StrokeDrawsALineFromEachSampleToTheNextInTheCurrentSettings()
    {
        var app = Phone.Launch();
        // Trace: the press at (10,10) starts a stroke, the move to (60,80) adds a line from
        // (60,80) back to (10,10), and the move to (120,40) adds one back to (60,80); the move
        // after the release adds nothing, leaving exactly two lines.
        Run(app, "press paint 10 10", "move paint 60 80", "move paint 120 40", "release paint 120 40", "move paint 200 200");
        var lines = Find<Canvas>(app, "paint").Children.Cast<Line>().ToList();
        Assert.Equal(new[] { 60.0, 80, 10, 10, 120, 40, 60, 80 }, lines.SelectMany(l => new[] { l.X1, l.Y1, l.X2, l.Y2 }));
        Assert.All(lines, l =>
        {
            // Each line takes the ColorSettings in force when it is drawn.
            Assert.Equal(ColorSettings.colour, ((SolidColorBrush)l.Stroke).Color);
            Assert.Equal((ColorSettings.strokeThickness, ColorSettings.opacity), (l.StrokeThickness, l.Opacity));
            Assert.Equal((PenLineCap.Round, PenLineCap.Round), (l.StrokeStartLineCap, l.StrokeEndLineCap));
        });
    }

    [Fact]
    public void ClearEmptiesTheCanvas()
    {
        var app = Phone.Launch();
        // Phone.Run matches "清除" against the application bar's button and menu texts before
        // looking for a Button with that name.
        Run(app, "press paint 10 10", "move paint 60 80", "release paint 60 80", "tap 清除");
        Assert.Empty(Find<Canvas>(app, "paint").Children);
    }

    [Fact]
    public void ColourPanelShowsTheSettingsAndOnlyOkWritesThemBack()
    {
        var app = Phone.Launch();
        Run(app, "tap 颜色");
        Assert.Equal(Visibility.Visible, Phone.Find(app, "colorSelector").Visibility);
        Assert.Equal(ColorSettings.opacity, Find<Slider>(app, "slidOpacity").Value);
        Assert.Equal(ColorSettings.strokeThickness, Find<Slider>(app, "slidWidth").Value);
        Assert.Equal(ColorSettings.colour, Find<ColorPicker>(app, "colorPicker1").Color);

        // set picks the property by element type; "#FF102030" parses as ARGB hex, giving A=FF,
        // R=10, G=20, B=30.
        Run(app, "set slidOpacity 0.5", "set slidWidth 12", "set colorPicker1 #FF102030", "tap btnOK");
        Assert.Equal(Visibility.Collapsed, Phone.Find(app, "colorSelector").Visibility);
        var chosen = (0.5, 12.0, Color.FromArgb(0xFF, 0x10, 0x20, 0x30));
        Assert.Equal(chosen, (ColorSettings.opacity, ColorSettings.strokeThickness, ColorSettings.colour));

        // Values edited before Cancel must leave the settings chosen with OK untouched.
        Run(app, "tap 颜色", "set slidOpacity 0.1", "set slidWidth 3", "set colorPicker1 #FF000000", "tap btnCancel");
        Assert.Equal(Visibility.Collapsed, Phone.Find(app, "colorSelector").Visibility);
        Assert.Equal(chosen, (ColorSettings.opacity, ColorSettings.strokeThickness, ColorSettings.colour));
    }

    [Fact]
    public void SaveWritesTheCanvasAsAJpegToThePictureLibrary()
    {
        (ColorSettings.colour, ColorSettings.strokeThickness, ColorSettings.opacity) = (Color.FromArgb(0xFF, 0xFF, 0, 0), 10, 1);
        // With opaque red at width 10 set just above, the stroke from (100,100) to (300,100)
        // covers y from 95 to 105.
        var app = Phone.Launch();
        var before = DateTime.Now;
        Run(app, "press paint 100 100", "move paint 300 100", "release paint 300 100", "tap 保存");
        // The file name carries the time to the second, so names from just before and after the
        // strokes cover a tick of the clock in between.
        var names = new[] { before, DateTime.Now }.Select(t => "HipHopPaint_" + t.ToString("yyyy-MM-dd_hhmmss") + ".jpg");
        var file = Assert.Single(Directory.GetFiles("SavedPictures"));
        Assert.Contains(System.IO.Path.GetFileName(file), names);
        using var bitmap = SKBitmap.Decode(file);
        // 480 by 696 is the canvas size; the stub's SaveJpeg encodes the bitmap at its own size.
        Assert.Equal((480, 696), (bitmap.Width, bitmap.Height));
        // (200,100) lies on the stroke; (200,120) is 20 pixels off it, on the white background.
        AssertNear(SKColors.Red, bitmap.GetPixel(200, 100));
        AssertNear(SKColors.White, bitmap.GetPixel(200, 120));
        Assert.Contains("保存成功！", output.ToString());
    }

    /// <summary>
    /// Summing red, green and blue differences below 40 allows for JPEG error; alpha is not
    /// compared.
    /// </summary>
    static void AssertNear(SKColor expected, SKColor actual) =>
        Assert.True(Math.Abs(expected.Red - actual.Red) + Math.Abs(expected.Green - actual.Green) + Math.Abs(expected.Blue - actual.Blue) < 40, actual + " is not " + expected);

    [Fact]
    public void AboutShowsThePrompt()
    {
        Run(Phone.Launch(), "tap 关于");
        Assert.Contains("嘻哈涂鸦板 Version 2.0\n在手机里实现涂鸦艺术", output.ToString());
        Assert.Contains("分享交流。\n作者：示例作者 QQ：10000001", output.ToString());
    }

    [Fact]
    public void ShareSignsInUploadsTheDrawingAndReturns()
    {
        var app = Phone.Launch();
        Run(app, "press paint 10 10", "move paint 200 300", "release paint 200 300", "tap 分享");
        // The drawing is copied before sign-in so it can be compared byte for byte with the
        // uploaded copy.
        var drawing = new MemoryStream();
        using (var store = IsolatedStorageFile.GetUserStoreForApplication())
        using (var file = store.OpenFile("HipHopPaintTemp.jpg", FileMode.Open))
            file.CopyTo(drawing);
        // With no saved token, sharing first opens the sign-in page.
        Assert.IsType<AuthenticationView>(app.RootFrame.Content);

        // The stub's sign-in button reports success with random tokens, which the test expects to
        // be saved with today's date.
        Run(app, "tap signIn");
        var settings = AppSettings.Load();
        Assert.NotEmpty(settings.AccessToken);
        Assert.NotEmpty(settings.RefleshToken);
        Assert.Equal(DateTime.Today, settings.TokenDate.Date);
        var share = Assert.IsType<ShareToSinaWeiBo>(app.RootFrame.Content);
        Assert.Equal(480, ((BitmapImage)Find<Image>(app, "imgToShare").Source).PixelWidth);

        Run(app, "set textBox1 我的涂鸦", "tap button1");
        // The stub numbers posts by counting existing .txt files plus one, so the first post in a
        // new directory is 1.
        Assert.Equal("我的涂鸦", File.ReadAllText("WeiboPosts/1.txt"));
        Assert.Equal(drawing.ToArray(), File.ReadAllBytes("WeiboPosts/1.jpg"));
        Assert.Contains("分享成功!", output.ToString());
        Assert.IsType<MainPage>(app.RootFrame.Content);
        var button = (Button)share.FindName("button1");
        Assert.Equal((true, "分享"), (button.IsEnabled, button.Content));
    }

    [Fact]
    public void ShareWithATokenSavedTodayGoesStraightToTheSharePage()
    {
        // The token is saved before Launch so the App created there reads it.
        new AppSettings { AccessToken = "token", TokenDate = DateTime.Now }.Save();
        var app = Phone.Launch();
        Run(app, "tap 分享");
        Assert.IsType<ShareToSinaWeiBo>(app.RootFrame.Content);
    }

    [Fact]
    public void SignInCancelGoesBackAndItsErrorsAreShown()
    {
        var app = Phone.Launch();
        // After cancel the press and move must draw exactly one line, showing the main page is
        // live again.
        Run(app, "tap 分享", "tap cancel", "press paint 10 10", "move paint 20 20");
        Assert.Single(Find<Canvas>(app, "paint").Children);
        // The static callback is called directly to reach the failure branches the sign-in stub
        // never takes.
        AuthenticationView.OAuth2VerifyCompleted(false, new SdkAuthError { errCode = SdkErrCode.NET_OUT }, null);
        AuthenticationView.OAuth2VerifyCompleted(false, new SdkAuthError { errCode = SdkErrCode.SERVER_OUT, specificCode = "21327" }, null);
        Assert.Contains("请检查网络.\n服务器返回错误，错误代码:21327", output.ToString());
        Assert.IsType<MainPage>(app.RootFrame.Content);
    }

    [Fact]
    public void SharePageRefusesEmptyAndLongTextsAndReportsAFailedUpload()
    {
        var app = Phone.Launch();
        Run(app, "tap 分享");
        // Success without a response leaves no token, so the later upload hits the stub's
        // empty-token failure.
        AuthenticationView.OAuth2VerifyCompleted(true, new SdkAuthError { errCode = SdkErrCode.Ok }, null);
        var text = Find<TextBox>(app, "textBox1");
        // Whitespace only and 141 characters are refused; 140 is accepted and reaches the upload.
        text.Text = " \n ";
        Run(app, "tap button1");
        text.Text = new string('涂', 141);
        Run(app, "tap button1");
        Assert.Contains("错误: 请保证您的微博包含有效信息。\n错误: 微博信息量超出字符长度限制。", output.ToString());

        text.Text = new string('涂', 140);
        Run(app, "tap button1");
        Assert.Contains("SERVER_OUT: invalid access token", output.ToString());
        Assert.True(Find<Button>(app, "button1").IsEnabled);
        // The stub returns before creating WeiboPosts when the token is empty.
        Assert.False(Directory.Exists("WeiboPosts"));
    }

    [Fact]
    public void TokenSavedYesterdayOrNeverIsNotValid()
    {
        // Constructing App with no settings must leave the static TokenIsValid false; a token
        // dated yesterday must fail too.
        new App();
        Assert.False(App.TokenIsValid);
        new AppSettings { AccessToken = "token", TokenDate = DateTime.Now.AddDays(-1) }.Save();
        new App();
        Assert.False(App.TokenIsValid);
    }

    [Fact]
    public void CloseMeAsPopupClosesTheContainerThreeGridsUpOnly()
    {
        var view = new TextBlock();
        // view sits in three nested grids: its Parent chain runs inner grid, middle grid, outer
        // grid, then container, four steps up.
        var container = new PopupContainer { Content = new Grid { Children = { new Grid { Children = { new Grid { Children = { view } } } } } } };
        view.CloseMeAsPopup();
        Assert.Equal(Visibility.Collapsed, container.Visibility);

        // The same view is moved into a container only two grids up, which must stay visible.
        var shallower = new PopupContainer { Content = new Grid { Children = { new Grid { Children = { view } } } } };
        view.CloseMeAsPopup();
        Assert.Equal(Visibility.Visible, shallower.Visibility);
    }
}
