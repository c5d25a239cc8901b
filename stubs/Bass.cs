// Stand-in for Bass.Net (namespace Un4seen.Bass): not the real library, makes no sound. It keeps BASS's state per handle,
// reads RIFF/PCM .wav files for real and lets playing channels advance in real time on a clock thread.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Un4seen.Bass
{
    [Flags]
    public enum BASSFlag { BASS_DEFAULT = 0, BASS_SAMPLE_FLOAT = 0x100, BASS_MIXER_BUFFER = 0x2000, BASS_RECORD_PAUSE = 0x8000, BASS_MIXER_PAUSE = 0x20000, BASS_STREAM_DECODE = 0x200000 }
    public enum BASSAttribute { BASS_ATTRIB_VOL = 2, BASS_ATTRIB_PAN = 3, BASS_ATTRIB_TEMPO = 0x10000, BASS_ATTRIB_TEMPO_PITCH = 0x10001 }
    public enum BASSActive { BASS_ACTIVE_STOPPED = 0, BASS_ACTIVE_PLAYING = 1 }
    public enum BASSData { BASS_DATA_FFT2048 = unchecked((int)0x80000003) }
    public enum BASSInit { BASS_DEVICE_DEFAULT = 0 }
    [Flags]
    public enum BASSSync { BASS_SYNC_POS = 0, BASS_SYNC_END = 2, BASS_SYNC_MIXTIME = 0x40000000, BASS_SYNC_ONETIME = unchecked((int)0x80000000) }
    public enum BASSFXType { BASS_FX_BFX_PEAKEQ = 0x10004, BASS_FX_BFX_PHASER = 0x1000B, BASS_FX_BFX_CHORUS = 0x1000D, BASS_FX_BFX_COMPRESSOR2 = 0x10011, BASS_FX_BFX_FREEVERB = 0x10016 }

    public delegate void DSPPROC(int handle, int channel, IntPtr buffer, int length, IntPtr user);
    public delegate void SYNCPROC(int handle, int channel, int data, IntPtr user);
    public delegate bool RECORDPROC(int handle, IntPtr buffer, int length, IntPtr user);

    public class BASS_DEVICEINFO
    {
        public string name;
        int flags;
        internal BASS_DEVICEINFO(string name, int flags) { this.name = name; this.flags = flags; }
        public bool IsEnabled => (flags & 1) != 0;
        public bool IsDefault => (flags & 2) != 0;
    }

    /// <summary>
    /// Only freq is filled here; Bass.Net's BASS_CHANNELINFO also carries chans, flags, ctype and
    /// other fields that this stub lacks.
    /// </summary>
    public class BASS_CHANNELINFO { public int freq; }

    internal class Dsp { public int H, Pri; public DSPPROC P; public IntPtr U; }
    internal class Sync { public int H; public BASSSync T; public long Pos; public SYNCPROC P; public IntPtr U; }

    // One BASS channel. Kind: 0 file stream, 1 mixer, 2 tempo stream, 3 recording. State: 0 stopped, 1 playing, 3 paused.
    internal class Chan
    {
        public int Handle, Kind, Freq, Chans, State, Tag, Bits, Align;
        public bool Float, Decode, Freed;
        public long Pos, Frames = -1, DataStart;
        public double Due;
        public FileStream Fs;
        public Chan Src, Mixer;
        public BASSFlag MixFlags;
        public RECORDPROC Rec;
        public IntPtr RecUser;
        public List<Chan> Members = new List<Chan>();
        public List<Dsp> Dsps = new List<Dsp>();
        public List<Sync> Syncs = new List<Sync>();
        public Dictionary<BASSAttribute, float> Attr = new Dictionary<BASSAttribute, float>();
        public Dictionary<BASSAttribute, double[]> Slides = new Dictionary<BASSAttribute, double[]>();
        public Dictionary<int, Dictionary<int, object>> Fx = new Dictionary<int, Dictionary<int, object>>();
        public Chan(int kind, int freq, int chans, BASSFlag f)
        {
            Kind = kind; Freq = freq; Chans = chans;
            Float = (f & BASSFlag.BASS_SAMPLE_FLOAT) != 0; Decode = (f & BASSFlag.BASS_STREAM_DECODE) != 0;
        }
        public int Bps => Chans * (Float ? 4 : 2);
    }

    public static class Bass
    {
        static readonly object G = new object();
        static readonly Dictionary<int, Chan> All = new Dictionary<int, Chan>();
        static readonly List<Action> Pending = new List<Action>();
        static readonly Stopwatch Watch = Stopwatch.StartNew();
        static int next = 0x10000;
        static double lastTick;
        internal static bool inited;
        static bool recInited;
        static readonly Timer Clock = new Timer(Tick, null, 20, Timeout.Infinite);

        // Runs f under the lock, then calls the sync/record callbacks it queued, outside the lock (as BASS calls them from its own thread).
        internal static T Do<T>(Func<T> f)
        {
            T r;
            lock (G) r = f();
            Flush();
            return r;
        }

        static void Flush()
        {
            if (Monitor.IsEntered(G)) return;
            Action[] a;
            lock (G) { a = Pending.ToArray(); Pending.Clear(); }
            foreach (Action x in a) x();
        }

        internal static Chan C(int h) { Chan c; return All.TryGetValue(h, out c) ? c : null; }
        internal static int Add(Chan c) { c.Handle = ++next; All[c.Handle] = c; return c.Handle; }

        // The clock: playing (non-decode) channels are read in real time and the samples dropped, as a silent device would.
        static void Tick(object o)
        {
            lock (G)
            {
                double now = Watch.Elapsed.TotalSeconds, dt = now - lastTick;
                lastTick = now;
                foreach (Chan c in All.Values.ToList())
                {
                    if (c.State != 1 || c.Decode) continue;
                    c.Due += dt * c.Freq;
                    int n = (int)c.Due;
                    c.Due -= n;
                    if (n == 0) continue;
                    float[] s = Read(c, n, true);
                    if (c.Kind == 3 && c.Rec != null)
                    {
                        Chan r = c;
                        byte[] b = ToBytes(s, c.Float);
                        Pending.Add(() => { if (!Pinned(b, p => r.Rec(r.Handle, p, b.Length, r.RecUser))) lock (G) r.State = 0; });
                    }
                    else if (s.Length < n * c.Chans) c.State = 0;
                }
            }
            Flush();
            Clock.Change(20, Timeout.Infinite);
        }

        static T Pinned<T>(byte[] b, Func<IntPtr, T> f)
        {
            GCHandle g = GCHandle.Alloc(b, GCHandleType.Pinned);
            try { return f(g.AddrOfPinnedObject()); } finally { g.Free(); }
        }

        static long PosF(Chan c) => c.Kind == 2 ? PosF(c.Src) : c.Pos;
        static long LenF(Chan c) => c.Kind == 2 ? LenF(c.Src) : c.Frames;
        static void SetPosF(Chan c, long f) { if (c.Kind == 2) SetPosF(c.Src, f); else c.Pos = f; }
        static int Active(Chan c) => c == null || c.Freed ? 0 : !c.Decode ? c.State : c.Kind == 1 ? 1 : c.Kind == 2 ? Active(c.Src) : c.Pos < c.Frames ? 1 : 0;

        // Reads up to n frames (float samples, interleaved) at the channel's position; advances it if adv, runs the DSPs, fires the syncs.
        internal static float[] Read(Chan c, int n, bool adv)
        {
            int C = c.Chans;
            long p0 = PosF(c);
            float[] s;
            if (c.Freed || n <= 0) return new float[0];
            if (c.Kind == 0)
            {
                int k = (int)Math.Max(0, Math.Min(n, c.Frames - c.Pos));
                s = DecodeWav(c, k);
                if (adv) c.Pos += k;
            }
            else if (c.Kind == 2)
            {
                double f = Math.Max(0.05, 1 + Att(c, BASSAttribute.BASS_ATTRIB_TEMPO) / 100.0);
                int m = (int)Math.Round(n * f), SC = c.Src.Chans;
                float[] t = Read(c.Src, m, adv);
                int got = t.Length / SC, k = got >= m ? n : (int)(got / f);
                s = new float[k * C];
                for (int i = 0; i < k; i++)
                    for (int j = 0; j < C; j++) s[i * C + j] = t[Math.Min(got - 1, (int)(i * f)) * SC + j % SC];
            }
            else
            {
                s = new float[n * C];
                if (c.Kind == 1)
                    foreach (Chan m in c.Members.ToList())
                    {
                        if ((m.MixFlags & BASSFlag.BASS_MIXER_PAUSE) != 0) continue;
                        float[] t = Read(m, n, adv);
                        float v = Att(m, BASSAttribute.BASS_ATTRIB_VOL), pan = Att(m, BASSAttribute.BASS_ATTRIB_PAN);
                        for (int i = 0; i < t.Length / m.Chans; i++)
                            for (int j = 0; j < C; j++)
                                s[i * C + j] += t[i * m.Chans + j % m.Chans] * v * (C != 2 ? 1 : Math.Min(1, j == 0 ? 1 - pan : 1 + pan));
                    }
                if (adv) c.Pos += n;
            }
            if (c.Dsps.Count > 0)
            {
                byte[] b = ToBytes(s, c.Float);
                Pinned(b, p => { foreach (Dsp d in c.Dsps.ToList()) d.P(d.H, c.Handle, p, b.Length, d.U); return 0; });
                s = FromBytes(b, c.Float);
            }
            long p1 = PosF(c), len = LenF(c);
            if (adv)
                foreach (Sync y in c.Syncs.ToList())
                {
                    int type = (int)y.T & 0xFFFF;
                    long q = y.Pos / c.Bps;
                    if ((type == 0 && p0 <= q && q < p1) || (type == 2 && len >= 0 && p0 < len && p1 >= len))
                    {
                        Sync z = y;
                        Pending.Add(() => z.P(z.H, c.Handle, 0, z.U));
                        if ((y.T & BASSSync.BASS_SYNC_ONETIME) != 0) c.Syncs.Remove(y);
                    }
                }
            return s;
        }

        static float[] DecodeWav(Chan c, int k)
        {
            byte[] b = new byte[k * c.Align];
            c.Fs.Position = c.DataStart + c.Pos * c.Align;
            int got = 0, r;
            while (got < b.Length && (r = c.Fs.Read(b, got, b.Length - got)) > 0) got += r;
            int bs = c.Bits / 8;
            float[] s = new float[k * c.Chans];
            for (int i = 0; i < s.Length; i++)
            {
                int o = i / c.Chans * c.Align + i % c.Chans * bs, v = 0;
                if (c.Tag == 3) { s[i] = BitConverter.ToSingle(b, o); continue; }
                if (bs == 1) { s[i] = (b[o] - 128) / 128f; continue; }
                for (int j = 0; j < bs; j++) v |= b[o + j] << (8 * (j + 4 - bs));
                s[i] = v / 2147483648f;
            }
            return s;
        }

        static Chan OpenWav(string file, BASSFlag flags)
        {
            FileStream f;
            try { f = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read); } catch (Exception) { return null; }
            try
            {
                BinaryReader r = new BinaryReader(f);
                string riff = Encoding.ASCII.GetString(r.ReadBytes(4));
                r.ReadInt32();
                if (riff != "RIFF" || Encoding.ASCII.GetString(r.ReadBytes(4)) != "WAVE") throw new InvalidDataException();
                int tag = 0, chans = 0, rate = 0, align = 0, bits = 0;
                while (f.Position + 8 <= f.Length)
                {
                    string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                    long size = r.ReadUInt32(), after = f.Position + size + (size & 1);
                    if (id == "fmt ")
                    {
                        tag = r.ReadUInt16(); chans = r.ReadUInt16(); rate = r.ReadInt32(); r.ReadInt32(); align = r.ReadUInt16(); bits = r.ReadUInt16();
                        if (tag == 0xFFFE && size >= 26) { r.ReadBytes(8); tag = r.ReadUInt16(); }
                    }
                    else if (id == "data" && chans > 0 && rate > 0 && align >= chans * bits / 8
                        && ((tag == 1 && bits % 8 == 0 && bits >= 8 && bits <= 32) || (tag == 3 && bits == 32)))
                        return new Chan(0, rate, chans, flags) { Fs = f, Tag = tag, Bits = bits, Align = align, DataStart = f.Position, Frames = Math.Min(size, f.Length - f.Position) / align };
                    f.Position = after;
                }
            }
            catch (Exception) { }
            f.Dispose();
            return null;
        }

        static byte[] ToBytes(float[] s, bool flt)
        {
            byte[] b = new byte[s.Length * (flt ? 4 : 2)];
            if (flt) Buffer.BlockCopy(s, 0, b, 0, b.Length);
            else for (int i = 0; i < s.Length; i++)
                {
                    short v = (short)Math.Max(-32768, Math.Min(32767, Math.Round(s[i] * 32768.0)));
                    b[2 * i] = (byte)v; b[2 * i + 1] = (byte)(v >> 8);
                }
            return b;
        }

        static float[] FromBytes(byte[] b, bool flt)
        {
            float[] s = new float[b.Length / (flt ? 4 : 2)];
            if (flt) Buffer.BlockCopy(b, 0, s, 0, s.Length * 4);
            else for (int i = 0; i < s.Length; i++) s[i] = BitConverter.ToInt16(b, 2 * i) / 32768f;
            return s;
        }

        // Magnitude spectrum of 2048 Hann-windowed frames (channels averaged), 1024 bins, as BASS_DATA_FFT2048.
        static float[] Fft(float[] s, int C)
        {
            const int N = 2048;
            double[] re = new double[N], im = new double[N];
            for (int i = 0; i < s.Length / C; i++)
            {
                double m = 0;
                for (int j = 0; j < C; j++) m += s[i * C + j];
                re[i] = m / C * (0.5 - 0.5 * Math.Cos(2 * Math.PI * i / (N - 1)));
            }
            for (int i = 1, j = 0; i < N; i++)
            {
                int bit = N >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j) { double t = re[i]; re[i] = re[j]; re[j] = t; }
            }
            for (int len = 2; len <= N; len <<= 1)
                for (int i = 0; i < N; i += len)
                    for (int k = 0; k < len / 2; k++)
                    {
                        double wr = Math.Cos(-2 * Math.PI * k / len), wi = Math.Sin(-2 * Math.PI * k / len);
                        int p = i + k, q = p + len / 2;
                        double xr = re[q] * wr - im[q] * wi, xi = re[q] * wi + im[q] * wr;
                        re[q] = re[p] - xr; im[q] = im[p] - xi; re[p] += xr; im[p] += xi;
                    }
            float[] r = new float[N / 2];
            for (int i = 0; i < r.Length; i++) r[i] = (float)(Math.Sqrt(re[i] * re[i] + im[i] * im[i]) * 2 / N);
            return r;
        }

        static float Att(Chan c, BASSAttribute a)
        {
            double[] sl;
            if (c.Slides.TryGetValue(a, out sl))
            {
                double k = (Watch.Elapsed.TotalMilliseconds - sl[2]) / sl[3];
                if (k < 1) return (float)(sl[0] + (sl[1] - sl[0]) * k);
                c.Slides.Remove(a);
                c.Attr[a] = (float)sl[1];
            }
            float v;
            return c.Attr.TryGetValue(a, out v) ? v : a == BASSAttribute.BASS_ATTRIB_VOL ? 1f : 0f;
        }

        static void Free(Chan c)
        {
            All.Remove(c.Handle);
            c.Freed = true;
            if (c.Fs != null) c.Fs.Dispose();
            if (c.Mixer != null) c.Mixer.Members.Remove(c);
            foreach (Chan m in c.Members) m.Mixer = null;
        }

        static int GetData(int h, int length, Action<byte[]> put) => Do(() =>
        {
            Chan c = C(h);
            if (c == null || (c.Decode && Active(c) == 0)) return -1;
            bool fft = length == (int)BASSData.BASS_DATA_FFT2048, flt = c.Float || (length & 0x40000000) != 0;
            float[] s = Read(c, fft ? 2048 : (length & 0x0FFFFFFF) / (c.Chans * (flt ? 4 : 2)), c.Decode);
            put(ToBytes(fft ? Fft(s, c.Chans) : s, fft || flt));
            return fft ? s.Length / c.Chans * c.Bps : s.Length * (flt ? 4 : 2);
        });

        /// <summary>
        /// freq and win are ignored and no output device is opened, unlike BASS, which opens the
        /// chosen device at that sample rate. Only devices -1, 0 and 1 are accepted.
        /// </summary>
        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win) => Do(() => !inited && device >= -1 && device <= 1 && (inited = true));

        public static bool BASS_Free() => Do(() =>
        {
            if (!inited) return false;
            foreach (Chan c in All.Values.Where(x => x.Kind != 3).ToList()) Free(c);
            inited = false;
            return true;
        });

        /// <summary>
        /// No plugin is loaded: any existing file gets a fresh handle, where BASS returns 0 unless
        /// the file is a plugin it can load.
        /// </summary>
        public static int BASS_PluginLoad(string file) => File.Exists(file) ? Do(() => ++next) : 0;

        /// <summary>
        /// Only RIFF WAVE files with integer PCM of 8 to 32 bits or 32-bit float will open, and
        /// offset and length are ignored. BASS also opens MP3, OGG and AIFF and honours both
        /// arguments.
        /// </summary>
        public static int BASS_StreamCreateFile(string file, long offset, long length, BASSFlag flags) => Do(() =>
        {
            Chan c = inited ? OpenWav(file, flags) : null;
            return c == null ? 0 : Add(c);
        });

        public static bool BASS_StreamFree(int handle) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || c.Kind == 3) return false;
            Free(c);
            return true;
        });

        public static bool BASS_ChannelPlay(int handle, bool restart) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || c.Decode) return false;
            if (restart) SetPosF(c, 0);
            c.State = 1;
            return true;
        });

        public static bool BASS_ChannelPause(int handle) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || c.Decode || c.State != 1) return false;
            c.State = 3;
            return true;
        });

        public static bool BASS_ChannelStop(int handle) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null) return false;
            c.State = 0;
            return true;
        });

        public static BASSActive BASS_ChannelIsActive(int handle) => Do(() => (BASSActive)Active(C(handle)));

        public static long BASS_ChannelGetPosition(int handle) => Do(() => { Chan c = C(handle); return c == null ? -1 : PosF(c) * c.Bps; });

        public static bool BASS_ChannelSetPosition(int handle, long pos) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || pos < 0 || (LenF(c) >= 0 && pos / c.Bps > LenF(c))) return false;
            SetPosF(c, pos / c.Bps);
            return true;
        });

        public static long BASS_ChannelGetLength(int handle) => Do(() => { Chan c = C(handle); return c == null || LenF(c) < 0 ? -1 : LenF(c) * c.Bps; });

        public static double BASS_ChannelBytes2Seconds(int handle, long pos) => Do(() => { Chan c = C(handle); return c == null || pos < 0 ? -1 : (double)(pos / c.Bps) / c.Freq; });

        public static long BASS_ChannelSeconds2Bytes(int handle, double pos) => Do(() => { Chan c = C(handle); return c == null || pos < 0 ? -1 : (long)(pos * c.Freq) * c.Bps; });

        public static BASS_CHANNELINFO BASS_ChannelGetInfo(int handle) => Do(() => { Chan c = C(handle); return c == null ? null : new BASS_CHANNELINFO { freq = c.Freq }; });

        // Peak of the next 20 ms: low word left, high word right (0..32768). A decode channel is read (advanced) by it.
        public static int BASS_ChannelGetLevel(int handle) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || (c.Decode && Active(c) == 0)) return -1;
            if (!c.Decode && c.State != 1) return 0;
            float[] s = Read(c, c.Freq / 50, c.Decode);
            float l = 0, r = 0;
            for (int i = 0; i + c.Chans - 1 < s.Length; i += c.Chans)
            {
                l = Math.Max(l, Math.Abs(s[i]));
                r = Math.Max(r, Math.Abs(s[i + c.Chans - 1]));
            }
            return Math.Min(32768, (int)(l * 32768)) | (Math.Min(32768, (int)(r * 32768)) << 16);
        });

        public static int BASS_ChannelGetData(int handle, IntPtr buffer, int length) => GetData(handle, length, b => Marshal.Copy(b, 0, buffer, b.Length));

        public static int BASS_ChannelGetData(int handle, float[] buffer, int length) => GetData(handle, length, b => Buffer.BlockCopy(b, 0, buffer, 0, Math.Min(b.Length, buffer.Length * 4)));

        /// <summary>
        /// Any attribute is stored on any channel, such as a tempo on a plain file stream, where it
        /// is then never read. BASS rejects attributes that do not apply to the channel.
        /// </summary>
        public static bool BASS_ChannelSetAttribute(int handle, BASSAttribute attrib, float value) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null) return false;
            c.Slides.Remove(attrib);
            c.Attr[attrib] = value;
            return true;
        });

        public static bool BASS_ChannelGetAttribute(int handle, BASSAttribute attrib, ref float value)
        {
            lock (G)
            {
                Chan c = C(handle);
                if (c == null) return false;
                value = Att(c, attrib);
                return true;
            }
        }

        public static bool BASS_ChannelSlideAttribute(int handle, BASSAttribute attrib, float value, int time) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null) return false;
            c.Slides[attrib] = new double[] { Att(c, attrib), value, Watch.Elapsed.TotalMilliseconds, Math.Max(1, time) };
            return true;
        });

        public static int BASS_ChannelSetDSP(int handle, DSPPROC proc, IntPtr user, int priority) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || proc == null) return 0;
            int i = c.Dsps.FindIndex(x => x.Pri < priority);
            c.Dsps.Insert(i < 0 ? c.Dsps.Count : i, new Dsp { H = ++next, P = proc, U = user, Pri = priority });
            return next;
        });

        /// <summary>
        /// Only position and end syncs ever fire. Mixtime syncs are queued until the lock is
        /// released, like the rest, whereas BASS calls a mixtime sync at once in its update thread.
        /// </summary>
        public static int BASS_ChannelSetSync(int handle, BASSSync type, long param, SYNCPROC proc, IntPtr user) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null || proc == null) return 0;
            c.Syncs.Add(new Sync { H = ++next, T = type, Pos = param, P = proc, U = user });
            return next;
        });

        // FX are kept as handles with their parameters; they do not change the samples. Each type takes its own parameter class.
        static readonly Dictionary<BASSFXType, Type> FxClasses = new Dictionary<BASSFXType, Type>
        {
            { BASSFXType.BASS_FX_BFX_PEAKEQ, typeof(AddOn.Fx.BASS_BFX_PEAKEQ) }, { BASSFXType.BASS_FX_BFX_CHORUS, typeof(AddOn.Fx.BASS_BFX_CHORUS) },
            { BASSFXType.BASS_FX_BFX_PHASER, typeof(AddOn.Fx.BASS_BFX_PHASER) }, { BASSFXType.BASS_FX_BFX_FREEVERB, typeof(AddOn.Fx.BASS_BFX_FREEVERB) },
            { BASSFXType.BASS_FX_BFX_COMPRESSOR2, typeof(AddOn.Fx.BASS_BFX_COMPRESSOR2) }
        };
        static readonly Dictionary<int, Type> FxClass = new Dictionary<int, Type>();

        /// <summary>
        /// priority is ignored. A type missing from FxClasses throws KeyNotFoundException rather
        /// than returning 0, which is what BASS does for an unsupported effect type.
        /// </summary>
        public static int BASS_ChannelSetFX(int handle, BASSFXType type, int priority) => Do(() =>
        {
            Chan c = C(handle);
            if (c == null) return 0;
            c.Fx[++next] = new Dictionary<int, object>();
            FxClass[next] = FxClasses[type];
            return next;
        });

        public static bool BASS_ChannelRemoveFX(int handle, int fx) => Do(() => { Chan c = C(handle); return c != null && c.Fx.Remove(fx); });

        static Dictionary<int, object> FxParams(int fx) => All.Values.Select(c => c.Fx.TryGetValue(fx, out var p) ? p : null).FirstOrDefault(p => p != null);
        static int Band(object par) => (par as AddOn.Fx.BASS_BFX_PEAKEQ)?.lBand ?? 0;

        public static bool BASS_FXSetParameters(int handle, object par) => Do(() =>
        {
            Dictionary<int, object> p = FxParams(handle);
            if (p == null || par == null || par.GetType() != FxClass[handle]) return false;
            p[Band(par)] = par.GetType().GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(par, null);
            return true;
        });

        public static bool BASS_FXGetParameters(int handle, object par) => Do(() =>
        {
            Dictionary<int, object> p = FxParams(handle);
            object o;
            if (p == null || par == null || par.GetType() != FxClass[handle] || !p.TryGetValue(Band(par), out o)) return false;
            foreach (FieldInfo f in par.GetType().GetFields()) f.SetValue(par, f.GetValue(o));
            return true;
        });

        /// <summary>
        /// Always returns one enabled default device named Default, unlike BASS, which lists the
        /// system's recording devices. BASS_RecordInit and BASS_RecordSetDevice accept only that
        /// device.
        /// </summary>
        public static BASS_DEVICEINFO[] BASS_RecordGetDeviceInfos() => new[] { new BASS_DEVICEINFO("Default", 3) };

        public static bool BASS_RecordInit(int device) => Do(() => !recInited && device >= -1 && device <= 0 && (recInited = true));

        public static bool BASS_RecordSetDevice(int device) => Do(() => recInited && device == 0);

        // The recording device hears silence: the RECORDPROC is called with zeroed buffers while the channel is playing.
        public static int BASS_RecordStart(int freq, int chans, BASSFlag flags, RECORDPROC proc, IntPtr user) => Do(() =>
            !recInited ? 0 : Add(new Chan(3, freq, chans, flags) { State = (flags & BASSFlag.BASS_RECORD_PAUSE) != 0 ? 3 : 1, Rec = proc, RecUser = user }));

        public static bool BASS_RecordFree() => Do(() =>
        {
            if (!recInited) return false;
            foreach (Chan c in All.Values.Where(x => x.Kind == 3).ToList()) Free(c);
            recInited = false;
            return true;
        });
    }
}
