// Stand-in for the Android device: the phone that starts the app (MainApplication, then
// MainActivity), runs its main thread, keeps its secure storage, preferences, Firebase token and
// notifications, and shows the screen as text. Its commands, one a line: type <placeholder> <text>,
// check, tap <text>, ok, cancel, back, push <title> | <body> | key=value ..., open, newtoken,
// close (the app's process ends; the phone's notifications stay), quit.
// Settings: DEVICE_DATA_DIR (its data folder), DEVICE_GOOGLE_ACCOUNT ("email|Full Name").
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Text.Json;
using Firebase.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using OBVELOR;
using OBVELOR.Platforms.Android.AndroidServices;
using Page = Microsoft.Maui.Controls.Page;
using Window = Microsoft.Maui.Controls.Window;

namespace Android;

public sealed class Phone
{
    public const string PackageName = "com.companyname.obvelor";
    private const string DisplayAlertKey = "Microsoft.Maui.Controls.DisplayAlert";

    private static Phone? _current;
    private static int _httpInFlight;

    private readonly BlockingCollection<Action> _queue = new();
    private readonly TextWriter _screen;
    private readonly Dictionary<int, App.Notification> _shade = new();
    private int _pendingOperations;
    private int _newestNotification = -1;
    private Looper? _looper;
    private MainActivity? _activity;
    private FirebaseMessagingService? _messagingService;
    private (AlertArguments Arguments, TaskCompletionSource<bool> Answer)? _alert;

    public Phone(string dataDir, string? googleAccount, TextWriter screen)
    {
        DataDir = dataDir;
        GoogleAccount = string.IsNullOrWhiteSpace(googleAccount) ? null : googleAccount;
        _screen = screen;
        Directory.CreateDirectory(dataDir);
    }

    public static Phone Current => _current ?? throw new InvalidOperationException("No phone is running.");

    public string DataDir { get; }

    /// <summary>The Google account signed in on the phone, "email|Full Name", or null.</summary>
    public string? GoogleAccount { get; set; }

    /// <summary>Set only by a test's own call: what the Credential Manager answers instead of the account.</summary>
    public Func<AndroidX.Credentials.Credential>? CredentialAnswer { get; set; }

    public string AndroidId => ReadOrCreate("android-id", () => Convert.ToHexString(Guid.NewGuid().ToByteArray()[..8]).ToLowerInvariant());

    public string FirebaseToken => ReadOrCreate("firebase-token", NewFirebaseToken);

    public App.Application Application { get; private set; } = null!;

    public App.NotificationManager NotificationManager { get; } = new();

    internal Dictionary<(int, Type), App.PendingIntent> PendingIntents { get; } = new();

    public Page? CurrentPage => WindowPage is Shell shell ? shell.CurrentPage : WindowPage;

    private static Page? WindowPage => Microsoft.Maui.Controls.Application.Current?.Windows.FirstOrDefault()?.Page;

    public AlertArguments? Alert => _alert?.Arguments;

    public static int Main(string[] args)
    {
        var phone = new Phone(
            Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? Path.Combine(AppContext.BaseDirectory, "device"),
            Environment.GetEnvironmentVariable("DEVICE_GOOGLE_ACCOUNT"),
            Console.Out);
        phone.Start();
        while (Console.In.ReadLine() is { } line && line.Trim() != "quit")
            phone.Do(line);
        return 0;
    }

    /// <summary>Starts the app as Android does: the application, then the launcher activity.</summary>
    public void Start()
    {
        _current = this;
        _looper = new Looper(this);
        SynchronizationContext.SetSynchronizationContext(_looper);
        ListenToHttp();
        RunOnMainThread(() => Launch(null));
    }

    /// <summary>Starts the launcher activity with an intent, and first the app's process if it has ended.</summary>
    private void Launch(Content.Intent? intent)
    {
        if (Application is null)
            StartProcess();
        _activity = new MainActivity { Intent = intent };
        _activity.Create(null);
    }

    private void StartProcess()
    {
        Application = new MainApplication(IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer);
        Application.OnCreate();
    }

    private void Close()
    {
        _activity = null;
        _messagingService = null;
        _alert = null;
        Application = null!;
        Microsoft.Maui.Controls.Application.Current = null;
    }

    /// <summary>Runs one command, waits until its work has finished, then shows the screen.</summary>
    public void Do(string command)
    {
        SynchronizationContext.SetSynchronizationContext(_looper);
        var parts = command.Trim().Split(' ', 2);
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        RunOnMainThread(() =>
        {
            switch (parts[0])
            {
                case "type": Type(rest); break;
                case "check": var box = Find<CheckBox>().First(); box.IsChecked = !box.IsChecked; break;
                case "tap": Tap(rest); break;
                case "ok": Answer(true); break;
                case "cancel": Answer(false); break;
                case "back": Back(); break;
                case "push": Push(rest); break;
                case "open": Open(); break;
                case "newtoken": NewToken(); break;
                case "close": Close(); break;
                default: _screen.WriteLine($"? unknown command: {command}"); break;
            }
        });
    }

    /// <summary>The screen as text: the current page and any alert on it.</summary>
    public string Screen()
    {
        var text = new StringWriter();
        if (CurrentPage is { } page)
        {
            text.WriteLine($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title)} ==");
            Render(page, text);
        }
        else
        {
            text.WriteLine("== (the app is not open) ==");
        }

        if (_alert is { } alert)
        {
            var buttons = string.Join(" ", new[] { alert.Arguments.Accept, alert.Arguments.Cancel }.Where(b => b != null).Select(b => $"[{b}]"));
            text.WriteLine($"!! {alert.Arguments.Title}: {alert.Arguments.Message} {buttons}");
        }

        return text.ToString();
    }

    internal void Post(Action action) => _queue.Add(action);

    internal void Notify(int id, App.Notification notification)
    {
        if (notification.ChannelId is null || !NotificationManager.Channels.TryGetValue(notification.ChannelId, out var channel))
        {
            _screen.WriteLine($"[notification {id}] not posted: no channel \"{notification.ChannelId}\"");
            return;
        }

        _shade[id] = notification;
        _newestNotification = id;
        _screen.WriteLine($"[notification {id} on {channel.Id}] {notification.Title}: {notification.Text}");
    }

    internal IViewHandler CreateHandler() => new Handler(new Context(this, IPlatformApplication.Current!.Services));

    internal void ShowWindow(Window window)
    {
        window.Handler = CreateHandler();
        window.DescendantAdded += (_, e) => GiveHandler(e.Element);
        GiveHandler(window.Page!);
        if (window.Page is Shell { CurrentItem.CurrentItem.CurrentItem: IShellContentController content })
            content.GetOrCreateContent();
    }

    internal void PrepareEssentials()
    {
        DispatcherProvider.SetCurrent(new DispatcherSource(new Dispatcher(this, Environment.CurrentManagedThreadId)));
        SetDefault(typeof(SecureStorage), "SetDefault", new JsonStore(Path.Combine(DataDir, "secure-storage.json")));
        SetDefault(typeof(Preferences), "SetDefault", new JsonStore(Path.Combine(DataDir, "preferences.json")));
        SetDefault(typeof(AppInfo), "SetCurrent", new PhoneAppInfo());
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new FontSizes());
    }

    private static void SetDefault(Type type, string method, object implementation) =>
        type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, [implementation]);

    private void GiveHandler(Element element)
    {
        if (element is Page { Handler: null } page)
            page.Handler = CreateHandler();
    }

    private void RunOnMainThread(Action action)
    {
        Post(action);
        var idle = Stopwatch.StartNew();
        while (true)
        {
            if (_queue.TryTake(out var work, 10))
            {
                try
                {
                    work();
                }
                catch (Exception e) when (e.StackTrace?.Contains("Permissions.BasePlatformPermission") == true)
                {
                    // MAUI's Permissions has no net10.0 implementation: the phone shows no permission dialog.
                    _screen.WriteLine("[permission request: no dialog on the stand-in phone]");
                }
                catch (Exception e)
                {
                    _screen.WriteLine($"!! the app crashed: {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}");
                }

                idle.Restart();
                continue;
            }

            var waiting = _alert != null || (_pendingOperations == 0 && Volatile.Read(ref _httpInFlight) == 0);
            if ((waiting && idle.ElapsedMilliseconds >= 60) || idle.Elapsed > TimeSpan.FromSeconds(30))
                break;
        }

        _screen.Write(Screen());
        _screen.Flush();
    }

    private void Type(string rest)
    {
        var entry = Find<Entry>().First(e => rest == e.Placeholder || rest.StartsWith(e.Placeholder + " "));
        entry.Text = rest[entry.Placeholder.Length..].Trim();
    }

    private void Tap(string text)
    {
        if (Find<Button>().FirstOrDefault(b => b.Text == text) is { } button)
        {
            ((IButtonController)button).SendClicked();
            return;
        }

        for (Element? element = Find<Label>().First(l => l.Text == text); element != null; element = element.Parent)
        {
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)!
                    .Invoke(tap, [view, null]);
                return;
            }
        }
    }

    private void Answer(bool ok)
    {
        if (_alert is not { } alert)
            return;
        _alert = null;
        alert.Answer.SetResult(ok && alert.Arguments.Accept != null);
    }

    private void Back()
    {
        if (_alert != null)
            Answer(false);
        else
            WindowPage!.SendBackButtonPressed();
    }

    /// <summary>A Firebase message reaches the app's messaging service: "title | body | key=value ...".</summary>
    private void Push(string rest)
    {
        var parts = rest.Split('|', StringSplitOptions.TrimEntries);
        var data = parts.Skip(2).SelectMany(p => p.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Select(pair => pair.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair.Length > 1 ? pair[1] : "");
        var notification = parts[0].Length > 0 ? new RemoteMessage.Notification(parts[0], parts.ElementAtOrDefault(1)) : null;
        MessagingService.OnMessageReceived(new RemoteMessage(notification, data));
    }

    /// <summary>Taps the newest notification: its pending intent reaches the running activity, or starts one.</summary>
    private void Open()
    {
        if (!_shade.TryGetValue(_newestNotification, out var notification))
        {
            _screen.WriteLine("[no notification]");
            return;
        }

        if (notification.AutoCancel)
            _shade.Remove(_newestNotification);
        if (notification.ContentIntent?.Send() is not { } intent)
            return;
        if (_activity is null)
            Launch(intent);
        else
            _activity.NewIntent(intent);
    }

    private void NewToken()
    {
        var token = NewFirebaseToken();
        File.WriteAllText(Path.Combine(DataDir, "firebase-token"), token);
        MessagingService.OnNewToken(token);
    }

    /// <summary>Firebase starts the app's process, if it has ended, to hand it a message or token.</summary>
    private FirebaseMessagingService MessagingService
    {
        get
        {
            if (Application is null)
                StartProcess();
            return _messagingService ??= new PushNotificationFirebaseMessagingService();
        }
    }

    private static string NewFirebaseToken() => Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('/', '_').Replace('+', '-') + ":APA91b" + Guid.NewGuid().ToString("N");

    private string ReadOrCreate(string file, Func<string> create)
    {
        var path = Path.Combine(DataDir, file);
        if (!File.Exists(path))
            File.WriteAllText(path, create());
        return File.ReadAllText(path);
    }

    private IEnumerable<T> Find<T>() => Descendants(CurrentPage!).OfType<T>();

    private static IEnumerable<IVisualTreeElement> Descendants(IVisualTreeElement element) =>
        element.GetVisualChildren().SelectMany(child => Descendants(child).Prepend(child));

    private static void Render(IVisualTreeElement element, TextWriter text)
    {
        foreach (var child in element.GetVisualChildren())
        {
            switch (child)
            {
                case Label label: text.WriteLine($"  {label.Text}"); break;
                case Entry entry: text.WriteLine($"  [{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}]"); break;
                case CheckBox box: text.Write(box.IsChecked ? "  [x]" : "  [ ]"); break;
                case Button button: text.WriteLine($"  <{button.Text}>"); break;
                case WebView web: text.WriteLine($"  (web) {(web.Source as UrlWebViewSource)?.Url}"); break;
                case Page page when !string.IsNullOrEmpty(page.Title): text.WriteLine($"  -- {page.Title} --"); break;
            }

            Render(child, text);
        }
    }

    private static void ListenToHttp()
    {
        if (_listening)
            return;
        _listening = true;
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(new Observer<KeyValuePair<string, object?>>(e =>
                {
                    if (e.Key.EndsWith("HttpRequestOut.Start"))
                        Interlocked.Increment(ref _httpInFlight);
                    else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                        Interlocked.Decrement(ref _httpInFlight);
                }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
            }
        }));
    }

    private static bool _listening;

    private sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    /// <summary>The main thread's looper: work posted to it runs in the phone's loop.</summary>
    private sealed class Looper(Phone phone) : SynchronizationContext
    {
        /// <summary>
        /// Unlike the base SynchronizationContext, which queues to the thread pool, posted work
        /// joins the phone's queue and runs in the loop of RunOnMainThread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) => phone.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object? state) => d(state);
        /// <summary>
        /// The base class does nothing here; counting operations lets RunOnMainThread wait until an
        /// async void method the app started has finished.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref phone._pendingOperations);
        public override void OperationCompleted() => Interlocked.Decrement(ref phone._pendingOperations);
        /// <summary>
        /// Returns this context, where the base class returns a new one, so every copy shares the
        /// one operation count.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
    }

    private sealed class DispatcherSource(Dispatcher dispatcher) : IDispatcherProvider
    {
        public IDispatcher? GetForCurrentThread() => dispatcher;
    }

    private sealed class Dispatcher(Phone phone, int mainThread) : IDispatcher
    {
        public bool IsDispatchRequired => Environment.CurrentManagedThreadId != mainThread;

        public bool Dispatch(Action action)
        {
            phone.Post(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            // Unlike Android's looper, which runs the action when it is due, the action is posted
            // from another thread once the delay ends; RunOnMainThread does not wait for delays,
            // so a longer one runs during a later command.
            _ = System.Threading.Tasks.Task.Delay(delay).ContinueWith(_ => phone.Post(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new Timer(phone);
    }

    private sealed class Timer(Phone phone) : IDispatcherTimer
    {
        private System.Threading.Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start() => _timer ??= new System.Threading.Timer(_ => phone.Post(() =>
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }), null, Interval, IsRepeating ? Interval : System.Threading.Timeout.InfiniteTimeSpan);

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>MAUI's context for the stand-in handlers; its services answer MAUI's alert key.</summary>
    private sealed class Context(Phone phone, IServiceProvider services) : IMauiContext, IKeyedServiceProvider
    {
        public IServiceProvider Services => this;
        public IMauiHandlersFactory Handlers => services.GetRequiredService<IMauiHandlersFactory>();

        public object? GetService(Type serviceType) => services.GetService(serviceType);

        /// <summary>
        /// MAUI asks for this keyed function to show an alert; here no dialog appears and the alert
        /// waits for an ok, cancel or back command.
        /// </summary>
        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            DisplayAlertKey.Equals(serviceKey) && serviceType == typeof(Func<Page, AlertArguments, Task<bool>>)
                ? new Func<Page, AlertArguments, Task<bool>>(ShowAlert)
                : (services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for key {serviceKey}.");

        /// <summary>
        /// The page is ignored, and only one alert is kept at a time.
        /// </summary>
        private Task<bool> ShowAlert(Page page, AlertArguments arguments)
        {
            var answer = new TaskCompletionSource<bool>();
            phone._alert = (arguments, answer);
            return answer.Task;
        }
    }

    /// <summary>A plain handler: it makes its element "platform enabled" and draws nothing.</summary>
    private sealed class Handler(Context context) : IViewHandler
    {
        private IElement? _element;

        public bool HasContainer { get; set; }
        public object? ContainerView => null;
        /// <summary>
        /// The platform view is the element itself, not a native Android view.
        /// </summary>
        public object? PlatformView => _element;
        public IView? VirtualView => _element as IView;
        IElement? IElementHandler.VirtualView => _element;
        public IMauiContext? MauiContext => context;

        /// <summary>
        /// The context passed in is ignored; MauiContext stays the one given when the handler was
        /// made.
        /// </summary>
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => _element = view;
        /// <summary>
        /// Property updates, commands and layout do nothing here, unlike MAUI's handlers, which
        /// pass them on to the native view; the desired size is always zero.
        /// </summary>
        public void UpdateValue(string property) { }
        public void Invoke(string command, object? args) { }
        public void DisconnectHandler() => _element = null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
    }

    /// <summary>Secure storage and preferences, kept as JSON files in the phone's data folder.</summary>
    private sealed class JsonStore(string path) : ISecureStorage, IPreferences
    {
        /// <summary>
        /// Secure storage values are saved as plain JSON text here, whereas MAUI on Android
        /// encrypts them; each call reads and rewrites the whole file.
        /// </summary>
        private Dictionary<string, string> Load() =>
            File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))! : new();

        private void Save(Dictionary<string, string> values) => File.WriteAllText(path, JsonSerializer.Serialize(values));

        /// <summary>
        /// Preferences for a shared name are kept under "name/key" in the same file, where Android
        /// keeps a separate preferences file for each name.
        /// </summary>
        private static string Key(string key, string? sharedName) => sharedName is null ? key : $"{sharedName}/{key}";

        public Task<string?> GetAsync(string key) => Task.FromResult(Load().GetValueOrDefault(key));

        public Task SetAsync(string key, string value)
        {
            var values = Load();
            values[key] = value;
            Save(values);
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var values = Load();
            var removed = values.Remove(key);
            Save(values);
            return removed;
        }

        public void RemoveAll() => Save(new());

        public bool ContainsKey(string key, string? sharedName) => Load().ContainsKey(Key(key, sharedName));

        public void Remove(string key, string? sharedName) => Remove(Key(key, sharedName));

        public void Clear(string? sharedName)
        {
            var values = Load();
            foreach (var key in values.Keys.Where(k => sharedName is null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                values.Remove(key);
            Save(values);
        }

        public void Set<T>(string key, T value, string? sharedName) => SetAsync(Key(key, sharedName), JsonSerializer.Serialize(value));

        public T Get<T>(string key, T defaultValue, string? sharedName) =>
            Load().TryGetValue(Key(key, sharedName), out var json) ? JsonSerializer.Deserialize<T>(json)! : defaultValue;
    }

    /// <summary>Android's sizes for MAUI's named font sizes.</summary>
    private sealed class FontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body or NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            NamedSize.Title => 24,
            NamedSize.Header => 96,
            _ => 14,
        };
    }

    private sealed class PhoneAppInfo : IAppInfo
    {
        public string PackageName => Phone.PackageName;
        /// <summary>
        /// Name, version and build are fixed values here; MAUI on Android reads them from the
        /// installed package.
        /// </summary>
        public string Name => "OBVELOR";
        public string VersionString => "1.0";
        public Version Version => new(1, 0);
        public string BuildString => "1";
        /// <summary>
        /// No settings screen opens; the phone writes a line instead.
        /// </summary>
        public void ShowSettingsUI() => Current._screen.WriteLine($"[settings of {PackageName}]");
        /// <summary>
        /// The theme is always Light, whatever the system setting, unlike MAUI, which reads the
        /// device's UI mode.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }
}
