/*
 * Central sound access built on FMOD Studio, reached through one lazily created instance.
 * Controllable sounds are created with InitInstance, which returns their index in a list. That
 * index is then passed to PlayInstance, SetMotorAsBroken, PlayOneSound and StopOneSound, while
 * StopSound, PauseSound and PlaySound act on the whole list. Fire-and-forget effects go through
 * PlayOneShot with fixed event paths, and bus volumes are set and read by bus path.
 */
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;

public class SoundManagerFMOD
{
    /// <summary>
    /// Created on the first GetInstance call and kept in this static field afterwards; it is not
    /// tied to any scene object.
    /// </summary>
    private static SoundManagerFMOD instance = null;

    /// <summary>
    /// Read from RuntimeManager when the singleton is built.
    /// </summary>
    FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;

    /// <summary>
    /// Instances are only ever added, never removed, so an index returned by InitInstance keeps
    /// pointing at the same instance.
    /// </summary>
    List<FMOD.Studio.EventInstance> eventInstance = new List<FMOD.Studio.EventInstance>();
    List<FMOD.Studio.EventInstance> randomEventInstance = new List<FMOD.Studio.EventInstance>();
    public struct RandomEvent
    {
        private string wind;
        private string Wind(string path)
        {
            return wind = path;
        }
    }

    public bool hasWaitedForRepair = true;
    public bool hasWaitedForNoAmmo = true;
    public bool hasWaitedForAlarm = true;

    private FMOD.Studio.PARAMETER_ID motorBrokenID;
    FMOD.ATTRIBUTES_3D attributes;
    public bool hasTouched = false;
    public bool isMasterShooting = false;
    public static SoundManagerFMOD GetInstance()
    {
        if (instance == null)
        {
            instance = new SoundManagerFMOD();
        }
        return instance;
    }

    /// <summary>
    /// Create a new FMOD instance from the given path
    /// </summary>
    /// <param name="path"></param>
    /// <returns>The INT of the list >> you'll use it to play sounds</returns>
    public int InitInstance(string path)
    {
        // Example: the third path registered gets index 2, since the new instance is appended and
        // Count - 1 is its position.
        eventInstance.Add(FMODUnity.RuntimeManager.CreateInstance(path));
        return eventInstance.Count - 1;
    }

    public void PlayInstance(int currentInstance, Transform instanceTR, Rigidbody instanceRB, bool Is2D = false)
    {
        // 3D sounds take their start position from the transform and are attached to the game
        // object so they follow it while playing. 2D sounds skip both steps.
        if (!Is2D)
        {
            eventInstance[currentInstance].set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(instanceTR.gameObject));
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(eventInstance[currentInstance], instanceTR, instanceRB);
        }

        eventInstance[currentInstance].start();

    }

    ///<summary>
    ///Create mutliples listeners for 2D sounds !! No need to repeat it after the first launch 
    ///</summary>
    public void SetListener(List<int> _count)
    {
        // Only the list's length matters: a list of 3 entries gives 3 listeners, each set to the
        // same attributes value.
        system.setNumListeners(_count.Count);
        for (int i = 0; i < _count.Count; i++)
        {
            system.setListenerAttributes(i, attributes);
        }

    }

    public void SetMotorAsBroken(float value, int current)
    {
        FMOD.Studio.EventDescription eventInstanceDescription;
        // The parameter ID is looked up by name on every call and stored in motorBrokenID before
        // the value is set on that one instance.
        eventInstance[current].getDescription(out eventInstanceDescription);
        FMOD.Studio.PARAMETER_DESCRIPTION param;
        eventInstanceDescription.getParameterDescriptionByName("MotorBroken", out param);
        motorBrokenID = param.id;
        eventInstance[current].setParameterByID(motorBrokenID, value);
    }
    #region Volumes
    public void SetVolumeMaster(float value)
    {
        // bus:/ is the master bus, so this volume scales all other buses.
        FMODUnity.RuntimeManager.GetBus("bus:/").setVolume(value);
    }
    public void SetVolumeSoundTrack(float value)
    {
        FMODUnity.RuntimeManager.GetBus("bus:/Soundtrack").setVolume(value);
    }
    public void SetVolumeFX(float value)
    {
        FMODUnity.RuntimeManager.GetBus("bus:/FX").setVolume(value);
    }
    public void SetVolumeVoice(float value)
    {
        FMODUnity.RuntimeManager.GetBus("bus:/Voice").setVolume(value);
    }
    public float GetVolumeMaster()
    {
        float value, finalValue;
        // getVolume reports both the volume set here and the final volume after other influences;
        // only the set volume is returned.
        FMODUnity.RuntimeManager.GetBus("bus:/").getVolume(out value, out finalValue);
        return value;
    }
    public float GetVolumeSoundTrack()
    {
        float value, finalValue;
        FMODUnity.RuntimeManager.GetBus("bus:/Soundtrack").getVolume(out value, out finalValue);
        return value;
    }
    public float GetVolumeFX()
    {
        float value, finalValue;
        FMODUnity.RuntimeManager.GetBus("bus:/FX").getVolume(out value, out finalValue);
        return value;
    }
    public float GetVolumeVoice()
    {
        float value, finalValue;
        FMODUnity.RuntimeManager.GetBus("bus:/Voice").getVolume(out value, out finalValue);
        return value;
    }
    #endregion

    #region PlayAttack&DamageSounds
    public void PlayCanon(Vector3 pos)
    {
        // One-shot events are created, started at the given position and released by
        // RuntimeManager. They are not kept in eventInstance, so StopSound does not reach them.
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/CanonFire", pos);
    }
    public void PlayLaser(Vector3 pos)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/Laser", pos);
    }
    public void PlayGeneratorHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/GeneratorHit", tr.position);
    }
    public void PlayMotorHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/MotorHit", tr.position);
    }
    public void PlaySailHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/SailHit", tr.position);
    }
    public void PlayCitadelleHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/CitadelleHit", tr.position);
    }
    #endregion

    #region PlaySecondarySounds
    public void PlayNoAmmo(Vector3 pos)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/NoAmmo", pos);
    }

    public void PlayReload(Vector3 pos)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/Reload", pos);
    }
    #endregion

    public void PlayAlarm0HP(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/Alarm0hp", tr.position);
    }
    public void PlayCanonHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/BulletHit", tr.position);
    }
    public void PlayFeedbackHit(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/HitFeedback", tr.position);
    }
    public void PlayBurst(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/whileBurst", tr.position);
    }
    public void PlayEndBurst(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/endBurst", tr.position);
    }
    public void PlayRepair(Vector3 tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/HammerTime", tr);
    }
    public void PlayThunder(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/ThunderWithTail", tr.position);
    }
    public void PlayRock(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/RockStorm", tr.position);
    }
    public void PlayStromZone(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/StormyZone", tr.position);
    }
    #region WinLooseSound

    public void PlayLoose(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/FuzeDefeat", tr.position);
    }
    public void PlayWin(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Main/CitadelleHit", tr.position);
    }
    #endregion

    #region UISounds

    public void PlayUIForward(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/UiWoodForward", tr.position);
    }
    public void PlayUIBackward(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/FX/Secondary/UiWoodBackward", tr.position);
    }
    #endregion

    public void PlayNootNoot(Transform tr)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/Voice/NootNoot", tr.position);
    }
    public void StopSound()
    {
        for (int i = 0; i < eventInstance.Count; i++)
        {
            // ALLOWFADEOUT lets each instance finish its fade-out. The instances stay in the list
            // and can be started again by index.
            eventInstance[i].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }
    public void PauseSound()
    {
        for (int i = 0; i < eventInstance.Count; i++)
        {
            eventInstance[i].setPaused(true);
        }
        // Pauses every tracked instance one by one and then all events through RuntimeManager,
        // which also covers one-shots.
        FMODUnity.RuntimeManager.PauseAllEvents(true);
    }
    public void PlaySound()
    {
        for (int i = 0; i < eventInstance.Count; i++)
        {
            eventInstance[i].setPaused(false);
        }
        FMODUnity.RuntimeManager.PauseAllEvents(false);
    }

    public void PlayOneSound(int instance)
    {
        eventInstance[instance].setPaused(false);
        // Unpausing all events here resumes every paused sound, not just this instance.
        FMODUnity.RuntimeManager.PauseAllEvents(false);
    }
    public void StopOneSound(int instance)
    {
        eventInstance[instance].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
