// Stand-in for the Bass.Net add-ons BASS_FX, BASSmix and BASSWASAPI: not the real libraries, makes no sound.
// Tempo streams and mixers are channels of the Bass stand-in; there is no WASAPI device.
using System;
using Un4seen.Bass;

namespace Un4seen.Bass.AddOn.Fx
{
    public enum BASSFXChan { BASS_BFX_CHANALL = -1 }

    public class BASS_BFX_PEAKEQ
    {
        public int lBand;
        public float fBandwidth, fQ, fCenter, fGain;
        public BASSFXChan lChannel = BASSFXChan.BASS_BFX_CHANALL;
    }

    public class BASS_BFX_CHORUS { public float fDryMix, fWetMix, fFeedback, fRate; }

    public class BASS_BFX_PHASER { public float fDryMix, fWetMix, fFeedback, fRate; }

    public class BASS_BFX_FREEVERB { public float fDryMix, fWetMix, fRoomSize, fDamp; }

    public class BASS_BFX_COMPRESSOR2 { public float fGain, fThreshold, fRatio, fAttack; }

    public static class BassFx
    {
        // The tempo stream reads its (decode) source, faster or slower by BASS_ATTRIB_TEMPO; its position and length are the source's.
        public static int BASS_FX_TempoCreate(int channel, BASSFlag flags) => Bass.Do(() =>
        {
            Chan s = Bass.C(channel);
            return s == null || !s.Decode ? 0 : Bass.Add(new Chan(2, s.Freq, s.Chans, flags) { Src = s });
        });
    }
}

namespace Un4seen.Bass.AddOn.Mix
{
    public static class BassMix
    {
        public static int BASS_Mixer_StreamCreate(int freq, int chans, BASSFlag flags) => Bass.Do(() => Bass.inited ? Bass.Add(new Chan(1, freq, chans, flags)) : 0);

        public static bool BASS_Mixer_StreamAddChannel(int handle, int channel, BASSFlag flags) => Bass.Do(() =>
        {
            Chan m = Bass.C(handle), c = Bass.C(channel);
            if (m == null || m.Kind != 1 || c == null || !c.Decode || c.Mixer != null) return false;
            c.Mixer = m;
            c.MixFlags = flags;
            m.Members.Add(c);
            return true;
        });

        public static BASSFlag BASS_Mixer_ChannelFlags(int handle, BASSFlag flags, BASSFlag mask) => Bass.Do(() =>
        {
            Chan c = Bass.C(handle);
            if (c == null || c.Mixer == null) return (BASSFlag)(-1);
            return c.MixFlags = (c.MixFlags & ~mask) | (flags & mask);
        });
    }
}

namespace Un4seen.BassWasapi
{
    public delegate int WASAPIPROC(IntPtr buffer, int length, IntPtr user);

    public enum BASSWASAPIInit { BASS_WASAPI_EXCLUSIVE = 1 }

    public class BASS_WASAPI_DEVICEINFO
    {
        public string name;
        public int mixfreq, mixchans;
        public float defperiod;
        int flags = 0;
        public bool IsEnabled => (flags & 1) != 0;
        public bool IsInput => (flags & 16) != 0;
    }

    public class BASS_WASAPI_INFO { public int freq, chans; }

    // No WASAPI device exists here: the device list is empty, so nothing can be initialised or started.
    public static class BassWasapi
    {
        public static BASS_WASAPI_DEVICEINFO BASS_WASAPI_GetDeviceInfo(int device) => null;
        public static bool BASS_WASAPI_Init(int device, int freq, int chans, BASSWASAPIInit flags, float buffer, float period, WASAPIPROC proc, IntPtr user) => false;
        public static BASS_WASAPI_INFO BASS_WASAPI_GetInfo() => null;
        public static bool BASS_WASAPI_Start() => false;
        public static bool BASS_WASAPI_Stop(bool reset) => false;
        public static bool BASS_WASAPI_Free() => false;
    }
}
