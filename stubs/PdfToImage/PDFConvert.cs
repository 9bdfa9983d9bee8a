// Stand-in for the PdfToImage library: PDFConvert renders PDF pages to image files by running the ghostscript command `gs` (not the real library).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace PdfToImage
{
    public class PDFConvert
    {
        public string OutputFormat { get; set; } = "png16m";
        public int ResolutionX { get; set; } = 150;
        public int ResolutionY { get; set; } = 150;
        public int FirstPageToConvert { get; set; } = -1;
        public int LastPageToConvert { get; set; } = -1;
        public int TextAlphaBit { get; set; } = 4;
        public int GraphicsAlphaBit { get; set; } = 4;

        // The gs argument string of the last Convert.
        public string ParametersUsed { get; private set; } = "";

        // Writes the pages to outputFile; when the PDF has several pages they go to numbered files beside it
        // (q.pdf.png -> q.pdf001.png, q.pdf002.png ...). Returns true when gs succeeded and wrote output.
        public bool Convert(string inputFile, string outputFile, out string parametersUsed)
        {
            string input = Native(inputFile), output = Native(outputFile);
            bool singlePage = FirstPageToConvert > 0 && FirstPageToConvert == LastPageToConvert;
            string ext = Path.GetExtension(output);
            string pattern = singlePage ? output : output.Substring(0, output.Length - ext.Length) + "%03d" + ext;

            var args = new StringBuilder("-q -dSAFER -dBATCH -dNOPAUSE");
            args.Append(" -sDEVICE=").Append(OutputFormat);
            args.AppendFormat(CultureInfo.InvariantCulture, " -r{0}x{1}", ResolutionX, ResolutionY);
            if (FirstPageToConvert > 0) args.Append(" -dFirstPage=").Append(FirstPageToConvert);
            if (LastPageToConvert > 0) args.Append(" -dLastPage=").Append(LastPageToConvert);
            if (TextAlphaBit > 0) args.Append(" -dTextAlphaBits=").Append(TextAlphaBit);
            if (GraphicsAlphaBit > 0) args.Append(" -dGraphicsAlphaBits=").Append(GraphicsAlphaBit);
            args.Append(" -sOutputFile=").Append(Quote(pattern)).Append(' ').Append(Quote(input));
            parametersUsed = ParametersUsed = args.ToString();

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
            if (singlePage) return File.Exists(output);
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
