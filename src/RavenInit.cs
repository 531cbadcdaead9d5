/*
 * Keeps a Raven Unity3d SDK instance alive across scenes and checks that its local asset pack
 * matches CurrentDataVersion.dataVersion. On Awake it builds the pack URL, subscribes to the
 * static EventEmitter events, creates the SDK and compares versions. On a mismatch it clears local
 * storage and adds a Scheduler to run InitiateAssetPackDownloadTask, which calls back into
 * RavenInit.inst.SDK. Download and unpacking progress is reported as OTAEvent analytics tagged
 * with a step number, and a failed download schedules another attempt. FindResource looks up paths
 * through the SDK.
 */
using System.Text;
using VelteNor.Analytics.Events;
using Raven;
using ValviLix.External.Analytics;

/// <summary>
/// Scheduler task that starts the download on the singleton's SDK, so RavenInit's Awake has to have
/// run first.
/// </summary>
public class InitiateAssetPackDownloadTask : ITask
{
    public void Run()
    {
        LogEmitter.Debug("InitiateAssetPackDownloadTask Called");
        RavenInit.inst.SDK.DownloadAssetPack();
    }
}

/**
 * The parent game object and container to hold the RavenSDK instance.
 */
public class RavenInit : MonoSingleton<RavenInit>
{
    private const string ROOT_REMOTE_URL_PROD = "https://storage.example/raven-storage/popdash";
    private const string ROOT_REMOTE_URL_DEV = "https://storage.example/raven-storage-dev/popdash";
    private const string DEVICE_PLATFORM = "android";
    private const string ASSET_PATH_FILE_NAME = "assetpack.tar";
    private const string ASSET_PATH_DIR_NAME = "assetpack";

    public Unity3d SDK;

    /// <summary>
    /// Set once in Awake and attached to every OTAEvent sent below.
    /// </summary>
    private string assetPackUrl_;

    protected RavenInit()
    {
    }

    private void Awake()
    {
        // Both the component and its GameObject are marked to survive scene loads.
        DontDestroyOnLoad(this);
        DontDestroyOnLoad(gameObject);
        this.assetPackUrl_ = assembleAssetPackUrl();

        // These handlers turn SDK progress into analytics; DownloadFailed also schedules a retry.
        EventEmitter.EventRaised += EventEmitted;
        EventEmitter.DownloadCompleted += DownloadCompleted;
        EventEmitter.DownloadFailed += DownloadFailed;

        SDK = new Unity3d(gameObject,
            this.assetPackUrl_,
            ASSET_PATH_FILE_NAME,
            ASSET_PATH_DIR_NAME,
            UnityEngine.Application.persistentDataPath);

        StringBuilder sb = new StringBuilder();
        // Any difference counts, higher or lower, since the versions are compared with string
        // equality.
        if (!GotLatestAssetPack())
        {
            sb.Append("Current assetpack version (");
            sb.Append(SDK.GetAssetPackVersion());
            sb.Append(") is below required version (");
            sb.Append(CurrentDataVersion.dataVersion);
            sb.Append("). Updating assetpack");

            UnityEngine.Debug.Log(sb.ToString());
            // Local storage is cleared before the download is scheduled, and the Scheduler
            // component is added only on this path.
            SDK.ResetLocalStorage();

            this.downloadTask_ = new InitiateAssetPackDownloadTask();
            scheduler_ = gameObject.AddComponent("Scheduler") as Scheduler;
            // Runs after a delay of 2 in the Scheduler's units; a failed download later
            // reschedules with 5.
            scheduler_.Schedule(downloadTask_, 2);
        }
        else
        {
            sb.Append("Current assetpack version (");
            sb.Append(SDK.GetAssetPackVersion());
            sb.Append(") is up-to-date!");

            UnityEngine.Debug.Log(sb.ToString());
        }

        UnityEngine.Debug.Log("Raven SDK - version: 0.0.4");
        UnityEngine.Debug.Log("Raven SDK - assetpack url: " + this.assetPackUrl_);
    }

    /// <summary>
    /// Reads inst.SDK, so it needs the singleton's Awake to have created the SDK first.
    /// </summary>
    public static bool GotLatestAssetPack()
    {
        return CurrentDataVersion.dataVersion.Equals(inst.SDK.GetAssetPackVersion());
    }

    /// <summary>
    /// Builds root/prod/&lt;dataVersion&gt;/android-&lt;high|low&gt;-assetpack.tar. With
    /// dataVersion "12" on a high-detail device it ends in /prod/12/android-high-assetpack.tar, and
    /// both the root and the prod or dev segment follow isProd.
    /// </summary>
    private string assembleAssetPackUrl()
    {
        StringBuilder sb = new StringBuilder();
        if (isProd())
        {
            sb.Append(ROOT_REMOTE_URL_PROD);
        }
        else
        {
            sb.Append(ROOT_REMOTE_URL_DEV);
        }

        sb.Append("/");

        if (isProd())
        {
            sb.Append("prod");
        }    
        else
        {
            sb.Append("dev");
        }

        sb.Append("/");
        sb.Append(CurrentDataVersion.dataVersion);

        sb.Append("/");
        sb.Append(DEVICE_PLATFORM);

        sb.Append("-");
        // Pack quality follows the device detail level, so low-detail devices fetch a different
        // file for the same version.
        if (Game.CalculateDetailLevel() == Game.DetailLevels.HighDetail)
        {
            sb.Append("high");
        }
        else
        {
            sb.Append("low");
        }

        sb.Append("-");
        sb.Append(ASSET_PATH_FILE_NAME);

        return sb.ToString();
    }

    private bool isProd()
    {
        return true;
    }

    /// <summary>
    /// Maps SDK progress events to steps 1 and 3 to 6; step 2 is used by both download handlers
    /// below.
    /// </summary>
    private void EventEmitted(EventType eventType, System.EventArgs e)
    {
        OTAEvent otaEvent = null;
        if (eventType.Equals(EventType.DOWNLOAD_STARTED))
        {
            otaEvent = new OTAEvent(
                "download_started",
                1,
                assetPackUrl_);
        }
        else if (eventType.Equals(EventType.WRITE_TO_DISK_STARTED))
        {
            otaEvent = new OTAEvent(
                "write_to_disk_started",
                3,
                assetPackUrl_);
        }
        else if (eventType.Equals(EventType.WRITE_TO_DISK_COMPLETED))
        {
            otaEvent = new OTAEvent(
                "write_to_disk_completed",
                4,
                assetPackUrl_);
        }
        else if (eventType.Equals(EventType.UNPACKING_STARTED))
        {
            otaEvent = new OTAEvent(
                "unpacking_started",
                5,
                assetPackUrl_);
        }
        else if (eventType.Equals(EventType.UNPACKING_COMPLETED))
        {
            otaEvent = new OTAEvent(
                "unpacking_completed",
                6,
                assetPackUrl_);
        }

        otaEvent.Send();
    }

    private void DownloadCompleted(object sender, DownloadEventArgs e)
    {
        OTAEvent otaEvent = new OTAEvent(
            "download_completed",
            2,
            assetPackUrl_,
            e.HttpMessage);
        otaEvent.Send();
    }

    private void DownloadFailed(object sender, DownloadEventArgs e)
    {
        LogEmitter.Debug("Calling DownloadFailed event handler in RavenInit");
        OTAEvent otaEvent = new OTAEvent(
            "download_failed",
            2,
            assetPackUrl_,
            e.HttpMessage);
        otaEvent.Send();

        // Retries with a delay of 5 on the Scheduler created in Awake's outdated-version path.
        scheduler_.Schedule(new InitiateAssetPackDownloadTask(), 5);
        LogEmitter.Debug("Scheduled another Download task in RavenInit");
    }

    private void LogEmitted(string message, System.EventArgs e)
    {
        UnityEngine.Debug.Log(message);
    }

    public string FindResource(string path)
    {
        // Null or empty paths return null without asking the SDK.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return SDK.FindResource(path);
    }

    /// <summary>
    /// Assigned only when Awake finds the pack version does not match.
    /// </summary>
    private Scheduler scheduler_;

    private InitiateAssetPackDownloadTask downloadTask_;
}
