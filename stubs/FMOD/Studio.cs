// Stand-in for FMOD Studio's API handles (namespaces FMOD and FMOD.Studio, as used through FMOD's Unity
// integration), written for this project: there is no audio. Handles are structs holding a reference
// to shared state, so a copy reaches the same event; a default (unset) handle answers every call with
// RESULT.ERR_INVALID_HANDLE instead of throwing. The speaker is the console: each event that starts
// playing prints one line `sound: <event path>`.
using System;
using System.Collections.Generic;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    // Only the position is kept: nothing here computes distance or doppler.
    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public struct PARAMETER_ID
    {
        public uint data1;
        public uint data2;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }

    // The console speaker and the global pause (RuntimeManager.PauseAllEvents).
    internal static class Speaker
    {
        internal static bool AllPaused;

        // An event started while it or all events are paused is not heard, so it is not printed;
        // resuming it later does not print either (only a start prints).
        internal static void Start(string path, bool paused)
        {
            if (!paused && !AllPaused)
            {
                Console.Out.WriteLine("sound: " + path);
            }
        }
    }

    internal class EventState
    {
        internal string Path;
        internal bool Playing;
        internal bool Paused;
        internal ATTRIBUTES_3D Attributes;
        internal Dictionary<PARAMETER_ID, float> Parameters = new Dictionary<PARAMETER_ID, float>();
    }

    // The Studio system. Nothing in src creates one (SoundManagerFMOD never sets its field), so only
    // the unset handle exists and every call reports an invalid handle.
    public struct System
    {
        public RESULT setNumListeners(int numlisteners)
        {
            return RESULT.ERR_INVALID_HANDLE;
        }

        public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes)
        {
            return RESULT.ERR_INVALID_HANDLE;
        }
    }

    public struct EventDescription
    {
        // One id per parameter name, shared by all events (any name is accepted).
        private static readonly Dictionary<string, PARAMETER_ID> parameterIds = new Dictionary<string, PARAMETER_ID>();

        internal string Path;

        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = new PARAMETER_DESCRIPTION();
            if (Path == null || name == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            PARAMETER_ID id;
            if (!parameterIds.TryGetValue(name, out id))
            {
                id = new PARAMETER_ID { data1 = (uint)parameterIds.Count + 1 };
                parameterIds[name] = id;
            }
            parameter.name = name;
            parameter.id = id;
            return RESULT.OK;
        }
    }

    public struct EventInstance
    {
        internal EventState State;

        internal EventInstance(string path)
        {
            State = new EventState { Path = path };
        }

        // Starting an instance that is already playing restarts it silently (no second line).
        public RESULT start()
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (!State.Playing)
            {
                State.Playing = true;
                Speaker.Start(State.Path, State.Paused);
            }
            return RESULT.OK;
        }

        // Both modes stop at once: there is no fade to wait for.
        public RESULT stop(STOP_MODE mode)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            State.Playing = false;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            State.Paused = paused;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            State.Attributes = attributes;
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription();
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            description.Path = State.Path;
            return RESULT.OK;
        }

        public RESULT setParameterByID(PARAMETER_ID id, float value)
        {
            if (State == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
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
            if (Path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            volumes[Path] = volume;
            return RESULT.OK;
        }

        // There is no mixer, so the final volume is the set volume (parent buses do not scale it).
        public RESULT getVolume(out float volume, out float finalvolume)
        {
            volume = 0;
            finalvolume = 0;
            if (Path == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (!volumes.TryGetValue(Path, out volume))
            {
                volume = 1;
            }
            finalvolume = volume;
            return RESULT.OK;
        }
    }
}
