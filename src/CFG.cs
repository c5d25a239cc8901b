namespace PlayNow
{
    // Settings keys and file names that no line shows carry their member's name; "" is the default device (MainForm.AudioOutput.cs: Length == 0);
    // "\r" is what the encrypted branch of ReadFileLines must drop to split as File.ReadAllLines does. No licence key.
    internal static class CFG
    {
        public const string WasAPIDevice = "WasAPIDevice";
        public const string WasAPIDeviceDefault = "";
        public const string WasAPIRate = "WasAPIRate";
        public const string WasAPIRateDefault = "";
        public const string BWLFileDelete = "\r";
        public const string BWLFileReplace = "";
        public const string locale_file = "locale_file";
        public const string user_file = "user_file";
        public const string user_key = "";
        public const string userKey = "";
    }
}
