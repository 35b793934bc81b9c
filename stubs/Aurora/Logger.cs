// Stand-in for the Aurora host's logger: writes each line to the console.
using System;

namespace Aurora.Api
{
    public class Logger
    {
        private readonly string mName;

        public Logger(string name)
        {
            mName = name;
        }

        public void D(string msg) => Write(mName, "D", msg);
        public void W(string msg) => Write(mName, "W", msg);
        public void E(string msg) => Write(mName, "E", msg);
        public void FuncI(string id, string func) => Write(mName, "I", $"[{id}] {func}");

        public static void D(string msg, string name = "") => Write(name, "D", msg);
        public static void W(string msg, string name = "") => Write(name, "W", msg);
        public static void E(string msg, string name = "") => Write(name, "E", msg);

        private static void Write(string name, string level, string msg)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} [{name}] {msg}");
        }
    }
}
