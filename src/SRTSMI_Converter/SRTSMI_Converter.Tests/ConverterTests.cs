/*
 * xUnit tests that write a subtitle file into a temporary folder, run
 * SRTSMIConverter.RunConverting on it, and read the converted file back with carriage returns
 * stripped. xUnit builds a new instance for each test, so every test gets its own folder, made in
 * the constructor and deleted with its contents in Dispose.
 */
using System;
using System.IO;
using Xunit;

namespace SRTSMI_Converter.Tests
{
    public class ConverterTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, which gives each instance a
        /// folder name that no other run uses.
        /// </summary>
        private readonly String dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // The converter writes to folder + "\\" + name, as on Windows; read the output at that same string.
        private String Convert(String name, String content, String outputFolder)
        {
            String file = Path.Combine(dir, name);
            File.WriteAllText(file, content);
            Assert.True(new SRTSMIConverter().RunConverting(file, outputFolder));
            // The expected extension is swapped: an ".srt" input is read back as ".smi", and any
            // other name as ".srt".
            String output = outputFolder + "\\" + Path.GetFileNameWithoutExtension(name) + (name.EndsWith(".srt") ? ".smi" : ".srt");
            return File.ReadAllText(output).Replace("\r", "");
        }

        [Fact]
        public void SrtBecomesSmiInANewOutputFolder()
        {
            String outputFolder = Path.Combine(dir, "out");
            String smi = Convert("movie.srt",
                "1\r\n00:00:01,000 --> 00:00:02,500\r\nTwo\r\nLines\r\n\r\n" +
                "2\r\n01:02:03,456 --> 01:02:05,000\r\nBye\r\n", outputFolder);

            Assert.True(Directory.Exists(outputFolder));
            Assert.StartsWith("<SAMI>\n", smi);
            // Start values are milliseconds, so 01:02:03,456 gives 3600000 + 120000 + 3000 + 456 =
            // 3723456. Each cue's end is its own "&nbsp;" sync, and a line break inside a cue
            // becomes "<br>".
            Assert.EndsWith("\n<SYNC Start=1000><P Class=ENCC>\nTwo<br>Lines\n<SYNC Start=2500><P Class=ENCC>&nbsp;\n" +
                "<SYNC Start=3723456><P Class=ENCC>\nBye\n<SYNC Start=3725000><P Class=ENCC>&nbsp;\n</BODY>\n</SAMI>", smi);
        }

        [Fact]
        public void SmiBecomesSrt()
        {
            String text = Convert("movie.smi",
                "<SAMI>\r\n<BODY>\r\n<SYNC Start=1000><P Class=ENCC>\r\nHello<br>World\r\n<SYNC Start=2000><P Class=ENCC>&nbsp;\r\n" +
                "<SYNC Start=3723456><P Class=ENCC>\r\nBye\r\n<SYNC Start=3725000><P Class=ENCC>&nbsp;\r\n</BODY>\r\n</SAMI>\r\n", dir);
            String[] srt = text.Split('\n');

            // A cue ends 10 ms before the next sync starts. For example, 2000 − 10 gives
            // 00:00:01,990, and 3723456 − 10 gives 01:02:03,446.
            Assert.Equal(new[] { "1", "00:00:01,000 --> 00:00:01,990", "Hello", "World", "" }, new ArraySegment<String>(srt, 0, 5));
            Assert.Equal(new[] { "2", "00:00:02,000 --> 01:02:03,446" }, new ArraySegment<String>(srt, 5, 2));
            Assert.Equal(new[] { "3", "01:02:03,456 --> 01:02:04,990", "Bye", "" }, new ArraySegment<String>(srt, 9, 4));
            // The next call expects a final sync with no successor to end 5000 ms after its start,
            // so 2000 becomes 00:00:07,000.
            Assert.DoesNotContain("&nbsp;", text);

            // A quoted start with another attribute; a last sync with no <P> and no text.
            Assert.Equal("1\n00:00:01,000 --> 00:00:01,990\nHi\n\n2\n00:00:02,000 --> 00:00:07,000\n\n\n", Convert("open.smi",
                "<SAMI>\r\n<BODY>\r\n<SYNC Start=\"1000\" End=1900><P Class=ENCC>\r\nHi\r\n<SYNC Start=2000>\r\n</BODY>\r\n</SAMI>\r\n", dir));
        }

        [Fact]
        public void NeitherSrtNorSmiIsRefused()
        {
            String file = Path.Combine(dir, "movie.vtt");
            File.WriteAllText(file, "WEBVTT\r\n\r\n00:00:01.000 --> 00:00:02.000\r\nHello\r\n");
            // Assert.Throws<Exception> passes only for that exact type, not for a subclass.
            Exception ex = Assert.Throws<Exception>(() => new SRTSMIConverter().RunConverting(file, dir));
            Assert.Equal("this is not SMI or SRT", ex.Message);
        }
    }
}
