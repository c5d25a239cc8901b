// Stand-in for the program's string decoder: its strings stay hidden, so this hands each one back unchanged.
namespace PlayNow
{
    public static class StringDecoder
    {
        public static string DecodeString(string text)
        {
            return text;
        }
    }
}
