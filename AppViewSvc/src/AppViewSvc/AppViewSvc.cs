/*
 * Runs a Windows service that periodically collects virtualization inventory and performance
 * statistics and patches them into stored application data. A thread timer fires the first
 * collection one second after start and then hourly. A second thread waits on a machine-wide named
 * event, so another process can ask for an immediate run, which the thread triggers by
 * rescheduling the same timer. Each run closes the log and hands collectAndPatchData to
 * AppViewStorage.patchData. collectAndPatchData loads settings and has VimConnector fill the data.
 * OnStop ends the waiting thread before disabling the timer, because that thread calls Change on
 * it.
 */
using System;
using System.Configuration.Install;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using VimApi;
using VimUtils;

using AppViewCommon;

namespace AppViewSvc
{
  /// <summary>
  ///    AppView service class
  /// </summary>
  public class AppViewSvc : ServiceBase
  {
    private System.ComponentModel.IContainer components;
    AppViewCommon.AppViewData appViewData = new AppViewCommon.AppViewData();
    VimConnector vim = new VimConnector();    
        
    private static string APPVIEW_IMMEDIATE_COLLECT_EVENT_NAME = @"Global\AppViewImmediateCollectEvent";
    private Timer collectionTimer;
    /// <summary>
    /// Volatile so the waiting thread, once OnStop wakes it through the event, reads the true value
    /// written on the service control thread.
    /// </summary>
    private volatile bool stopImmediateCollect;

    /// <summary>
    /// Auto-reset: each Set releases one wait and the event resets itself, so each request wakes
    /// the collect thread once. The Global prefix puts the name in the machine-wide namespace.
    /// </summary>
    private static System.Threading.EventWaitHandle immediateCollectEvent = new EventWaitHandle(false, EventResetMode.AutoReset, APPVIEW_IMMEDIATE_COLLECT_EVENT_NAME);
    private Thread immediateCollectThread;

    protected override void Dispose( bool disposing )
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.ServiceName = "TorvaRaAppViewSvc";
    }


    /// <summary>
    /// Static field initializers, including the event above, run before this body, so the event
    /// already exists when its access control is applied.
    /// </summary>
    static AppViewSvc()
    {
      try
      {
        immediateCollectEvent.SetAccessControl(SecurityUtils.createEventSecurity());
      }
      catch (PlatformNotSupportedException)
      {
        // Mono keeps no access control lists on named objects
      }
    }
      
    static void Main()
    {
      ServiceBase.Run(new AppViewSvc());
    }

    public AppViewSvc()
    {
      // This call is required by the Windows.Forms Component Designer.
      InitializeComponent();
    }

    protected override void OnStart(string[] args)
    {
      // Start service
      try
      {
        stopImmediateCollect = false;
        
        TimerCallback callback = new System.Threading.TimerCallback(OnCollectionTimer);
        // Due time 1000 ms and period 3,600,000 ms (60 × 60 × 1000).
        collectionTimer = new System.Threading.Timer(callback, null, 1000, 60 * 60 * 1000); // execute immediatelly, repeat every hour
        
        immediateCollectThread = new Thread(ImmediateCollectThreadFunc);
        immediateCollectThread.Start();
        
        logEvent("AppVIEW service started", true);
      }
      catch (Exception e)
      {
		logEvent(String.Format("Error during service start: {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
    }

    protected override void OnStop()
    {
      // Stop service
      try
      {
        // The flag is set before the event so the woken thread sees it and leaves its loop. Join
        // then waits for that thread, so it can no longer call Change on the timer once the timer
        // is disabled below.
        stopImmediateCollect = true;
        immediateCollectEvent.Set();
        immediateCollectThread.Join();
       
        // Both arguments are Timeout.Infinite, so no further callbacks are scheduled. A callback
        // that is already running is not interrupted.
        collectionTimer.Change(-1, -1); // stop timer
        collectionTimer = null;

        logEvent("AppVIEW service stopped", true);
      }
      catch (Exception e)
      {
		logEvent(String.Format("Error during service stop: {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
    }

    private static void logEvent(string msg)
    {
      logEvent(msg, false);
    }
    private static void logEvent(string msg, bool flush)
    {
      AppViewLog.logEvent(msg, flush);
    }
    private static void logEventRaw(string msg)
    {
      AppViewLog.logEventRaw(msg);
    }
    
    /// <summary>
    ///     Collection timer callback
    /// </summary>
    private void OnCollectionTimer(Object stateInfo)
    {
      logEvent("Collection Timer", true);
      collect();
    }

    /// <summary>
    /// Errors from closing the log or patching are logged and swallowed, so a failed run does not
    /// escape the timer callback and the next hourly run still happens.
    /// </summary>
    private void collect()
    {
      try
      {
        AppViewLog.closeLog();
        // collectAndPatchData is passed as the callback, with null custom data.
        AppViewStorage.patchData(collectAndPatchData, null);
      }
      catch (Exception e)
      {
        logEvent(String.Format("Collect. Error collecting and patching data: {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
    }

    /// <summary>
    /// Returns early, leaving data untouched, when data is null or no settings load. Otherwise it
    /// decrypts the stored password and VimConnector fills data in place. Failures are only logged.
    /// </summary>
    public void collectAndPatchData(AppViewData data, Object customData)
    {
      if (data == null)
      {
        return;
      }

      ConfigOptions config = null;
      // try to load settings
      logEvent("Collect. Loading settings...", true);

      try
      {
        config = AppViewConfig.loadConfig();
      }
      catch (Exception exc)
      {
        logEvent(String.Format("Collect. Error loading settings: {0}.\n\tStack - {1}", exc.Message, exc.StackTrace), true);
      }
      if (config == null)
      {
        logEvent("Collect. Settings are not set", true);
        return;
      }

      logEvent("Collect. Settings loaded", true);


      //
      // load VC/ESX 
      //
      try
      {
        logEvent("Collect. Data before collect\n" + data.ToString());
        logEvent("Collect. Loading data from VC or ESX...", true);
        if (vim.getESXVCStats(config.urlAdress, config.userName, ConfigOptions.decryptString(config.password), data))
        {
          logEvent("Collect. Loading data from VC or ESX succeeded");
          logEvent("Collect. Saving data...");
          logEvent("Collect. Data after collect\n" + data.ToString(), true);
        }
        else
        {
          logEvent("Collect. Loading data from VC or ESX failed", true);
        }
      }
      catch (Exception e)
      {
		logEvent(String.Format("Collect. Error collecting and patching data: {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
    }

    /// <summary>
    /// Loops until the stop flag is seen or the wait reports an error. AcquireWaitHandle yields
    /// null after a successful wait and an error text otherwise.
    /// </summary>
    public void ImmediateCollectThreadFunc()
    {
      try
      {
        logEvent("Enter immediate collect thread", true);

        while (true)
        {
          string err = SyncUtils.AcquireWaitHandle(immediateCollectEvent);
          if (err != null)
          {
            logEvent(String.Format("Error in immediate collect thread during event wait: {0}", err), true);
            break;
          }
          
          if (stopImmediateCollect)
          {
            break;
          }

          logEvent("Performing immediate collect...", true);
          // A due time of 0 fires a collection now and restarts the hourly period from this
          // moment.
          collectionTimer.Change(0, 60 * 60 * 1000); // execute immediatelly, repeat every hour
        }
        logEvent("Exit immediate collect thread", true);
      }
      catch (Exception e)
      {
		logEvent(String.Format("Error in immediate collect thread: {0}.\n\tStack - {1}", e.Message, e.StackTrace), true);
      }
    }
  }
}
