/*
 * Exercises the Commons helpers with xUnit: writing and reading zip archives, round-tripping a
 * string through the byte-level zip helpers, the country list, enum texts from resources, the
 * culture for each language, the per-language designation fields, and password encryption of a
 * PDF. The two tests that write files each work in a fresh temp directory and remove it at the
 * end. The two tests that need French change the thread's UI culture and restore it in a finally
 * block. Test parallelization is turned off for the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Commons;
using Commons.API.Common;
using Commons.API.i18n;
using Commons.Pdf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

// The test host under Mono crashes now and then while test classes load types in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Commons.Tests
{
    public class CommonsTests
    {
        /// <summary>
        /// Smallest implementer of I18nBezeichnung, with four designation slots. The culture test
        /// below shows that French writes slot 1 and leaves slot 0 alone.
        /// </summary>
        private class Item : I18nBezeichnung
        {
            public string Bezeichnung0 { get; set; }
            public string Bezeichnung1 { get; set; }
            public string Bezeichnung2 { get; set; }
            public string Bezeichnung3 { get; set; }
        }

        /// <summary>
        /// The GUID in "N" format gives a new directory name on each call, so the recursive delete
        /// at the end of a test removes only that test's files.
        /// </summary>
        private static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "commons-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ZipsFilesAndReadsThemBack()
        {
            var dir = TempDir();
            var a = Path.Combine(dir, "a.txt");
            var b = Path.Combine(dir, "b.txt");
            // The content is three lines with a trailing newline, which the line count below must
            // report as 3, not 4.
            File.WriteAllText(a, "eins\nzwei\ndrei\n");
            File.WriteAllText(b, "vier");
            var zip = Path.Combine(dir, "out.zip");

            Assert.True(ZipUtils.WriteZipArchiv(zip, new List<string> { a, b }));

            var read = new Dictionary<string, string>();
            // The callback receives each entry's stream and name. The keys read back are bare
            // names such as "a.txt", not the full temp paths handed to WriteZipArchiv.
            Assert.True(ZipUtils.ProcessFilesInZip(zip, (s, name) => read[name] = new StreamReader(s).ReadToEnd()));
            Assert.Equal("eins\nzwei\ndrei\n", read["a.txt"]);
            Assert.Equal("vier", read["b.txt"]);
            // The list passes a.txt first, so the first file is a.txt with 3 lines; b.txt would
            // give 1.
            Assert.Equal(3, ZipUtils.ExtractLinesCountInFirstFileInZip(zip));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void GzipsAStringAndBack()
        {
            // The "ü" checks that non-ASCII characters survive the trip to bytes and back.
            var bytes = ZipUtils.Zip("Grüezi mitenand");
            Assert.Equal("Grüezi mitenand", ZipUtils.Unzip(bytes));
        }

        [Fact]
        public void CountryListStartsWithSwitzerland()
        {
            var countries = new CountryProvider().GetCountries();
            Assert.Equal("CHE", countries[0].ThreeLetterISOCode);
            Assert.Equal("CH", countries[0].TwoLetterISOCode);
            // Requiring more than one entry rules out a list holding only Switzerland.
            Assert.True(countries.Count > 1);
        }

        [Fact]
        public void CountryIsNotEqualToAnotherKindOfObject()
        {
            var ch = new CountryProvider().GetCountries()[0];
            // Only a different type is checked: a country compared with the string of its own ISO
            // code must still be unequal.
            Assert.False(ch.Equals("CHE"));
        }

        [Fact]
        public void EnumDescriptionComesFromTheResources()
        {
            Assert.Equal("ZH", Canton.ZH.GetDescription());
            Assert.Equal("Heimadresse", Utils.Description(AdressTyp.Heimadresse));
            Assert.Equal("Ja", Utils.GetLocalizedBoolean(true));
        }

        [Fact]
        public void CalculationErrorsShowTheirOwnText()
        {
            // Both texts differ from the member names. The first is a separate German word, and
            // the second has spaces where the name has underscores.
            Assert.Equal("Verbuchungsfehler", BerechnungErrors.VerbuchungNichtMoeglich.GetDescription());
            Assert.Equal("PK Not defined", BerechnungErrors.PK_Not_defined.GetDescription());
        }

        [Fact]
        public void CultureByLanguage()
        {
            Assert.Equal("fr", CultureInfoProvider.CultureInfoByLanguage(Language.Französisch).TwoLetterISOLanguageName);
            // Italian has index 2. This fits the slot numbering that the next test shows for
            // French (slot 1).
            Assert.Equal(2, CultureInfoProvider.ByLanguage(Language.IT).Index);
        }

        [Fact]
        public void I18nFieldFollowsTheCurrentLanguage()
        {
            // The UI culture belongs to the thread, and later tests run on it too. It is restored
            // in finally so that a failed assertion does not leave French behind.
            var saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-CH");
                var item = new Item { Bezeichnung0 = "Lohn" };
                // The padded input is stored trimmed, and only in the slot of the current
                // language. GetBezeichnung then reads that same slot back.
                I18nUtils.SetBezeichnung(item, " Salaire ");
                Assert.Equal("Salaire", item.Bezeichnung1);
                Assert.Equal("Lohn", item.Bezeichnung0);
                Assert.Equal("Salaire", item.GetBezeichnung());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void EncryptedPdfOpensOnlyWithThePassword()
        {
            var dir = TempDir();
            var file = Path.Combine(dir, "doc.pdf");
            // PdfSharp builds an unencrypted one-page document as input.
            var doc = new PdfDocument();
            doc.AddPage();
            doc.Save(file);

            // The source and target are the same path, so the file is encrypted in place.
            PdfUtils.EncryptPDFwithPassword(file, file, "geheim", "owner");

            // Any exception counts when the file is opened without a password. With "geheim" it
            // opens and still has its single page.
            Assert.ThrowsAny<Exception>(() => PdfReader.Open(file, PdfDocumentOpenMode.Import));
            Assert.Equal(1, PdfReader.Open(file, "geheim", PdfDocumentOpenMode.Import).PageCount);
            Directory.Delete(dir, true);
        }
    }
}
