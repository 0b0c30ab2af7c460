using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Tellevio.Base.XML;
using Tellevio.Helpers;
using Tellevio.PDF.Models;
using Tellevio.PDF.Models.UIValues;
using Tellevio.PDF.Settings;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Security.Tests
{
    public class PdfTests
    {
        [Fact]
        public void PdfSettingsListTheFilesOfTheTaskAndResetToDefaults()
        {
            var dir = TestFolder.New("pdf");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            foreach (var name in new[] { "a.pdf", "b.png", "c.docx", "d.txt", "sub/e.pdf" })
                File.WriteAllText(Path.Combine(dir, name), "");
            var settings = SettingsContainer.Instance;

            settings.InputFolder = dir;
            Assert.Equal(new[] { "a.pdf" }, settings.FilesToProcess.Select(f => Path.GetFileName(f.FilePath)));
            settings.InputIncludeSubdirectories = true;
            Assert.Equal(new[] { "a.pdf", "e.pdf" }, settings.FilesToProcess.Select(f => Path.GetFileName(f.FilePath)).OrderBy(n => n));
            settings.SelectedTaskValue = TasksSelections.Convert2PDF;
            Assert.Equal(ImportFileTypes.ImagesAndDocuments, settings.InputExtensions);
            Assert.Equal(new[] { "b.png", "c.docx" }, settings.FilesToProcess.Select(f => Path.GetFileName(f.FilePath)).OrderBy(n => n));
            Assert.All(settings.FilesToProcess, f => Assert.True(f.Selected && f.DependingFilesExist));

            settings.PDFVersion = PDFVersion.Version2_0;
            settings.ImageTextProbabilityThreshold = 0.9;
            settings.ResetSettings2Default();
            Assert.Equal(TasksSelections.PDF2DOCXviaOCR, settings.SelectedTaskValue);
            Assert.Equal(ImportFileTypes.PDF, settings.InputExtensions);
            Assert.Empty(settings.FilesToProcess);
            Assert.Equal(PDFVersion.Version1_7, settings.PDFVersion);
            Assert.Equal(PdfConformanceLevel.Flat, settings.PdfConformanceLevelValue);
            Assert.Equal(0.6, settings.ImageTextProbabilityThreshold);
        }

        [Fact]
        public void PdfSettingsFileRoundTrip()
        {
            var settings = SettingsContainer.Instance;
            settings.OCRLanguageFolder = TestFolder.New("pdf");
            settings.ProjectName = "Project 7";
            settings.PDFVersion = PDFVersion.Version1_4;
            settings.SelectedTaskValue = TasksSelections.PDF2PDFA;
            settings.OCRLanguagePackages.Add(new OCRLanguagePackagesforGriD { OCRLanguageName = "deu.traineddata", ActivateFolderOCR = true });
            var file = Path.Combine(TestFolder.New("pdf"), "settings.xml");
            Assert.True(TellevioXmlSerializer.Serialize(file, settings));

            var read = TellevioXmlSerializer.Deserialize<SettingsContainer>(file);
            Assert.NotSame(settings, read);
            Assert.Equal("Project 7", read.ProjectName);
            Assert.Equal(PDFVersion.Version1_4, read.PDFVersion);
            Assert.Equal(TasksSelections.PDF2PDFA, read.SelectedTaskValue);
            Assert.Equal("deu.traineddata", Assert.Single(read.OCRLanguagePackages).OCRLanguageName);
        }

        /// <summary>An RGB PNG of one colour.</summary>
        static byte[] Png(int width, int height, byte shade)
        {
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
                for (int y = 0; y < height; y++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(Enumerable.Repeat(shade, width * 3).ToArray());
                }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            foreach (var (type, data) in new[] { ("IHDR", header), ("IDAT", pixels.ToArray()), ("IEND", new byte[0]) })
            {
                var chunk = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                uint crc = 0xFFFFFFFF;
                foreach (var b in chunk)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                var number = new byte[4];
                BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
                png.Write(number);
                png.Write(chunk);
                BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
                png.Write(number);
            }
            return png.ToArray();
        }

        [Fact]
        public void ImagesOfAPdfAreClassified()
        {
            var builder = new PdfDocumentBuilder();
            var page = builder.AddPage(PageSize.A4);
            page.AddPng(Png(20, 20, 40), new PdfRectangle(50, 50, 250, 230));
            page.AddPng(Png(40, 25, 200), new PdfRectangle(50, 300, 450, 550));

            using var document = PdfDocument.Open(builder.Build());
            var read = document.GetPage(1);
            var classes = read.GetImages().Select(image => PdfImageAnalysisHelper.ClassifyImage(image, read));
            Assert.Equal(new[] { ImageType.LogoOrSignature, ImageType.NarrowBanner }, classes);
        }

        [Fact]
        public void ScrambleTextMarksLongerTextsWhenNotActivated()
        {
            Assert.Equal("ten chars!", ScrambleText.Scramble("ten chars!"));
            foreach (var text in new[] { "eleven char", "a longer text of several words that goes on for a while" })
            {
                var scrambled = ScrambleText.Scramble(text);
                Assert.NotEqual(text, scrambled);
                Assert.Equal(text.Length, scrambled.Length);
            }
        }
    }
}
