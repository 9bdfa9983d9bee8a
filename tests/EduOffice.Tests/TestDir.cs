using System;
using System.IO;

namespace EduOffice.Tests
{
    internal static class TestDir
    {
        public static string New()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eduoffice-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
