// Test helpers: open MainForm as the launcher builds it, hand it the state that start-up would have loaded
// (start-up itself stops at a hidden file name), and reach its private members.
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using PlayNow;

namespace PlayNow.Tests
{
    static class App
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        // The main window, built and shown, with its Load handler (InitializeMainForm) detached.
        public static MainForm Open(JObject settings = null)
        {
            var form = new MainForm();
            form.Load -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "InitializeMainForm");
            form.GeneralSettings = settings ?? new JObject();
            form.FX_settings = new JToken[] { Fx(), Fx(), Fx(), Fx() };
            var table = new DataTable();
            foreach (string name in Get<string[]>(form, "columnNames"))
                table.Columns.Add(name, name == "" ? typeof(JToken[]) : typeof(string));
            Set(form, "PlaylistTable", table);
            Set(form, "TrackWidth", Get<Panel>(form, "trackPanel").Width);
            form.Show();
            Application.DoEvents();
            return form;
        }

        // A MainForm with no window and no fields set, for the rules that read only what a test gives them.
        public static MainForm Bare() => (MainForm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm));

        // The track's handles as PlayTrack makes them: a decode source stream and its tempo stream as channelHandle.
        public static int Play(MainForm form, string wav)
        {
            int source = Un4seen.Bass.Bass.BASS_StreamCreateFile(wav, 0L, 0L, Un4seen.Bass.BASSFlag.BASS_STREAM_DECODE | Un4seen.Bass.BASSFlag.BASS_SAMPLE_FLOAT);
            int channel = Un4seen.Bass.AddOn.Fx.BassFx.BASS_FX_TempoCreate(source, Un4seen.Bass.BASSFlag.BASS_SAMPLE_FLOAT);
            Set(form, "sourceStream", source);
            Set(form, "channelHandle", channel);
            Set(form, "TrackLength", Un4seen.Bass.Bass.BASS_ChannelGetLength(channel));
            return channel;
        }

        public static JObject Fx() => new JObject { { "q", 0 }, { "0", 0 }, { "1", 0 }, { "2", 0 }, { "3", 0 } };

        public static T Get<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, All);
                if (field != null) return (T)field.GetValue(target);
                var property = type.GetProperty(name, All);
                if (property != null) return (T)property.GetValue(target);
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object target, string name, object value)
        {
            var field = target.GetType().GetField(name, All);
            if (field != null) field.SetValue(target, value);
            else target.GetType().GetProperty(name, All).SetValue(target, value);
        }

        // Calls a private method; an exception it throws comes out unwrapped.
        public static object Call(object target, string name, params object[] args)
        {
            foreach (var method in target.GetType().GetMethods(All))
                if (method.Name == name && method.GetParameters().Length == args.Length)
                    try { return method.Invoke(target, args); }
                    catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            throw new MissingMethodException(name);
        }

        // Writes a 16-bit PCM .wav: a sine of the given frequency, left at full and right at half level.
        public static string Wav(double seconds = 1, int rate = 44100, double hz = 440)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            int frames = (int)(seconds * rate);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(0x46464952); w.Write(36 + frames * 4); w.Write(0x45564157);
                w.Write(0x20746D66); w.Write(16); w.Write((short)1); w.Write((short)2); w.Write(rate); w.Write(rate * 4); w.Write((short)4); w.Write((short)16);
                w.Write(0x61746164); w.Write(frames * 4);
                for (int i = 0; i < frames; i++)
                {
                    double s = Math.Sin(2 * Math.PI * hz * i / rate);
                    w.Write((short)(s * 32767)); w.Write((short)(s * 16383));
                }
            }
            return path;
        }
    }
}
