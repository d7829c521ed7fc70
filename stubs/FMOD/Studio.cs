// Stand-in for FMOD Studio's API handles (namespaces FMOD and FMOD.Studio, as used through FMOD's Unity
// integration), written for this project: there is no audio. Handles are structs holding a reference
// to shared state, so a copy reaches the same event. The speaker is the console: each event that
// starts playing prints one line `sound: <event path>`.
using System;
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
    }

    // Nothing here hears positions, so no attribute is kept.
    public struct ATTRIBUTES_3D
    {
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
    }

    public struct PARAMETER_ID
    {
        internal uint data1;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public PARAMETER_ID id;
    }

    internal class EventState
    {
        internal string Path;
        internal bool Playing;
        internal bool Paused;
        internal Dictionary<PARAMETER_ID, float> Parameters = new Dictionary<PARAMETER_ID, float>();
    }

    internal class SystemState
    {
        internal int Listeners = 1;
    }

    // The Studio system (RuntimeManager.StudioSystem): it keeps the number of listeners, 1 to 8, and
    // takes attributes only for those. An unset handle reports an invalid handle.
    public struct System
    {
        internal SystemState State;

        public RESULT setNumListeners(int numlisteners)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (numlisteners < 1 || numlisteners > 8)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            State.Listeners = numlisteners;
            return RESULT.OK;
        }

        public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            return listener >= 0 && listener < State.Listeners ? RESULT.OK : RESULT.ERR_INVALID_PARAM;
        }
    }

    public struct EventDescription
    {
        // One id per parameter name, shared by all events (any name is accepted).
        private static readonly Dictionary<string, PARAMETER_ID> parameterIds = new Dictionary<string, PARAMETER_ID>();

        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            PARAMETER_ID id;
            if (!parameterIds.TryGetValue(name, out id))
            {
                id = new PARAMETER_ID { data1 = (uint)parameterIds.Count + 1 };
                parameterIds[name] = id;
            }
            parameter = new PARAMETER_DESCRIPTION { id = id };
            return RESULT.OK;
        }
    }

    public struct EventInstance
    {
        // RuntimeManager.PauseAllEvents: pauses or resumes every event at once.
        internal static bool AllPaused;

        internal EventState State;

        internal EventInstance(string path)
        {
            State = new EventState { Path = path };
        }

        // Only a start prints, and not when it or all events are paused (it is not heard): resuming it
        // later does not print either. Starting an instance that is already playing restarts it silently.
        public RESULT start()
        {
            if (!State.Playing && !State.Paused && !AllPaused)
            {
                Console.Out.WriteLine("sound: " + State.Path);
            }
            State.Playing = true;
            return RESULT.OK;
        }

        // Both modes stop at once: there is no fade to wait for.
        public RESULT stop(STOP_MODE mode)
        {
            State.Playing = false;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            State.Paused = paused;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription();
            return RESULT.OK;
        }

        public RESULT setParameterByID(PARAMETER_ID id, float value)
        {
            State.Parameters[id] = value;
            return RESULT.OK;
        }
    }

    public struct Bus
    {
        // Volumes per bus path, 1 until set.
        private static readonly Dictionary<string, float> volumes = new Dictionary<string, float>();

        internal string Path;

        public RESULT setVolume(float volume)
        {
            volumes[Path] = volume;
            return RESULT.OK;
        }

        // There is no mixer, so the final volume is the set volume (parent buses do not scale it).
        public RESULT getVolume(out float volume, out float finalvolume)
        {
            if (!volumes.TryGetValue(Path, out volume))
            {
                volume = 1;
            }
            finalvolume = volume;
            return RESULT.OK;
        }
    }
}
