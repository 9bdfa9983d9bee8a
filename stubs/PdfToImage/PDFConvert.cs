// Stand-in for the PdfToImage library: PDFConvert renders PDF pages to image files by running the ghostscript command `gs` (not the real library).
using System;
using System.Diagnostics;
using System.IO;

namespace PdfToImage
{
    public class PDFConvert
    {
        // The gs argument string of the last Convert.
        public string ParametersUsed { get; private set; } = "";

        // Writes the pages to outputFile; when the PDF has several pages they go to numbered files beside it
        // (q.pdf.png -> q.pdf001.png, q.pdf002.png ...). Returns true when gs succeeded and wrote output.
        public bool Convert(string inputFile, string outputFile, out string parametersUsed)
        {
            string input = Native(inputFile), output = Native(outputFile);
            string ext = Path.GetExtension(output);
            string pattern = output.Substring(0, output.Length - ext.Length) + "%03d" + ext;

            parametersUsed = ParametersUsed = "-q -dSAFER -dBATCH -dNOPAUSE -sDEVICE=png16m -r150x150 -dTextAlphaBits=4 -dGraphicsAlphaBits=4"
                + " -sOutputFile=" + Quote(pattern) + " " + Quote(input);

            var psi = new ProcessStartInfo("gs", ParametersUsed)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            using (Process p = Process.Start(psi))
            {
                p.StandardOutput.ReadToEnd();
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) return false;
            }
            // A one-page result keeps the name asked for.
            string first = pattern.Replace("%03d", "001"), second = pattern.Replace("%03d", "002");
            if (File.Exists(first) && !File.Exists(second)) File.Move(first, output);
            return File.Exists(output) || File.Exists(first);
        }

        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        private static string Quote(string s) { return "\"" + s.Replace("\"", "\\\"") + "\""; }
    }
}
