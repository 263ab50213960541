// Stand-in for the AR SDK, not the SDK: the camera device, trackers, datasets and trackable
// behaviours, with only the members that src/ uses. A dataset's targets are the ImageTarget names in
// its .xml; activating it puts an object with an ImageTargetBehaviour in the scene for each target,
// and the host says through SetTrackingStatus when the camera sees or loses one.
// Types that src/ uses without `using Vuforia;` stay global, as they are in the SDK it was written for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace Vuforia
{
    // The namespace that myActivateDataSet imports.
    public static class Sdk { }
}

public class QCARBehaviour : MonoBehaviour { }

public class DefaultInitializationErrorHandler : MonoBehaviour { }

// A camera with trigger autofocus and no continuous one; what is asked of it is reported to the host.
public class CameraDevice
{
    public enum FocusMode { FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO }

    public static CameraDevice Instance { get; } = new CameraDevice();

    public bool SetFocusMode(FocusMode mode)
    {
        bool supported = mode != FocusMode.FOCUS_MODE_CONTINUOUSAUTO;
        Host.report("focus", mode + (supported ? "" : " (not supported)"));
        return supported;
    }

    public bool SetFlashTorchMode(bool on)
    {
        Host.report("torch", on ? "on" : "off");
        return true;
    }
}

public class Trackable
{
    public Trackable(string name) { Name = name; }
    public string Name { get; }
}

public abstract class Tracker
{
    public enum Type { IMAGE_TRACKER }
}

public class TrackerManager
{
    static TrackerManager instance;
    readonly ImageTracker imageTracker = new ImageTracker();

    public static TrackerManager Instance { get { return instance ?? (instance = new TrackerManager()); } }

    internal readonly StateManagerImpl stateManager = new StateManagerImpl();

    public Tracker GetTracker(Tracker.Type type) { return type == Tracker.Type.IMAGE_TRACKER ? imageTracker : null; }

    public StateManager GetStateManager() { return stateManager; }

    internal static void Reset() { instance = null; }
}

public class ImageTracker : Tracker
{
    readonly List<DataSet> dataSets = new List<DataSet>();
    readonly List<DataSet> activeDataSets = new List<DataSet>();

    public DataSet CreateDataSet()
    {
        DataSet dataSet = new DataSet();
        dataSets.Add(dataSet);
        return dataSet;
    }

    public bool ActivateDataSet(DataSet dataSet)
    {
        if (dataSet.Path == null || activeDataSets.Contains(dataSet)) return false;
        activeDataSets.Add(dataSet);
        foreach (Trackable t in dataSet.GetTrackables()) TrackerManager.Instance.stateManager.Create(t);
        return true;
    }

    public bool DeactivateDataSet(DataSet dataSet) { return activeDataSets.Remove(dataSet); }

    public IEnumerable<DataSet> GetDataSets() { return dataSets.ToList(); }

    public IEnumerable<DataSet> GetActiveDataSets() { return activeDataSets.ToList(); }

    public bool DestroyAllDataSets(bool destroyTrackables)
    {
        if (destroyTrackables)
        {
            foreach (Trackable t in dataSets.SelectMany(d => d.GetTrackables())) TrackerManager.Instance.stateManager.DestroyTrackableBehavioursForTrackable(t, true);
        }
        dataSets.Clear();
        activeDataSets.Clear();
        return true;
    }
}

public class DataSet
{
    public enum StorageType { STORAGE_ABSOLUTE }

    readonly List<Trackable> trackables = new List<Trackable>();

    public string Path { get; private set; }

    public static bool Exists(string path, StorageType storageType) { return File.Exists(path); }

    public bool Load(string path, StorageType storageType)
    {
        try
        {
            trackables.AddRange(XDocument.Load(path).Descendants("ImageTarget").Select(e => new Trackable((string)e.Attribute("name"))));
            Path = path;
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public IEnumerable<Trackable> GetTrackables() { return trackables.ToList(); }
}

public abstract class StateManager
{
    internal readonly List<TrackableBehaviour> behaviours = new List<TrackableBehaviour>();

    public IEnumerable<TrackableBehaviour> GetTrackableBehaviours() { return behaviours.ToList(); }
}

public class StateManagerImpl : StateManager
{
    internal void Create(Trackable trackable)
    {
        if (behaviours.Any(b => b.Trackable == trackable)) return;
        ImageTargetBehaviour target = new GameObject(trackable.Name).AddComponent<ImageTargetBehaviour>();
        target.Trackable = trackable;
        behaviours.Add(target);
    }

    public void DestroyTrackableBehavioursForTrackable(Trackable trackable, bool destroyGameObjects)
    {
        foreach (TrackableBehaviour b in behaviours.Where(b => b.Trackable == trackable).ToList())
        {
            behaviours.Remove(b);
            UnityEngine.Object.Destroy(destroyGameObjects ? (UnityEngine.Object)b.gameObject : b);
        }
    }

    public void ClearTrackableBehaviours()
    {
        behaviours.ForEach(b => UnityEngine.Object.Destroy(b.gameObject));
        behaviours.Clear();
    }
}

public interface ITrackableEventHandler
{
    void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
    public enum Status { LOST, DETECTED, TRACKED }

    readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
    Status status = Status.LOST;

    public Trackable Trackable { get; internal set; }

    public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { handlers.Add(handler); }

    // The host's call: the camera sees (TRACKED) or has lost (LOST) this target.
    public void SetTrackingStatus(Status newStatus)
    {
        Status previous = status;
        status = newStatus;
        foreach (ITrackableEventHandler h in handlers.ToList()) Host.Guard(() => h.OnTrackableStateChanged(previous, newStatus));
    }
}

public class ImageTargetBehaviour : TrackableBehaviour { }

// The types that the editor and cloud interfaces name.
public interface IEditorTrackableBehaviour { }

public class Marker { }

public class MultiTarget { }

public class TargetFinder
{
    public enum InitState { }
    public enum UpdateState { }
    public struct TargetSearchResult { }
}
