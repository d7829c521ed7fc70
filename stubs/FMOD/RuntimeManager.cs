// Stand-in for FMOD Studio's Unity integration (FMODUnity: RuntimeManager, RuntimeUtils,
// StudioListener), written for this project: events and buses are the handles of FMOD/Studio.cs;
// playing an event prints `sound: <event path>` to the console.
using FMOD;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System { State = new SystemState() };

        public static EventInstance CreateInstance(string path)
        {
            return new EventInstance(path);
        }

        // Nothing here hears positions, so there is nothing to follow.
        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody)
        {
        }

        // A one-shot prints each time it is played, except while all events are paused
        // (PauseAllEvents(true)): like an event started on the paused master bus, it is not heard.
        public static void PlayOneShot(string path, Vector3 position)
        {
            CreateInstance(path).start();
        }

        public static Bus GetBus(string path)
        {
            return new Bus { Path = path };
        }

        // Pauses or resumes every event at once; each instance keeps its own paused flag.
        public static void PauseAllEvents(bool paused)
        {
            EventInstance.AllPaused = paused;
        }
    }

    public static class RuntimeUtils
    {
        public static ATTRIBUTES_3D To3DAttributes(GameObject go)
        {
            return new ATTRIBUTES_3D();
        }
    }

    // The listener component on each player; which listener slot it stands for.
    public class StudioListener : MonoBehaviour
    {
        public int ListenerNumber;
    }
}
