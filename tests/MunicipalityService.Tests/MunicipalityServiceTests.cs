/*
 * Tests the file-based municipality service on workbooks built in memory. Workbook writes a
 * minimal OpenXML package by hand: a zip with content types, relationships, a workbook listing
 * three sheets, and three worksheet parts, of which only the third holds rows. The tests cover
 * lookup by postcode and by municipality name, and a sheet with only its header row, which must
 * fail with a fixed message. They also cover a sheet whose second data row has an empty BFS
 * number, where Get must throw again on a second call.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using MunicipalityService;
using Xunit;

public class MunicipalityServiceTests
{
    // A workbook with three sheets; the service reads the third: header row, then PLZ, Zusatzziffer, Ortschaft, -, Kanton, BFSNr, Gemeinde.
    private static byte[] Workbook(params string[][] rows)
    {
        // A value that parses as a number becomes a number cell; anything else becomes an inline
        // string. So "8001" is stored as a number and "Zürich" as text, while an empty string
        // fails the parse and becomes an empty inline string.
        string Cell(string v) => double.TryParse(v, out _) ? $"<c><v>{v}</v></c>" : $"<c t=\"inlineStr\"><is><t>{v}</t></is></c>";
        var sheet = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
            + string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(Cell)) + "</row>")) + "</sheetData></worksheet>";
        var empty = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData/></worksheet>";
        // Namespace of the relationship types; appending officeDocument or worksheet forms the two
        // types used below.
        const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        var files = new[]
        {
            ("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/></Types>"),
            ("_rels/.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>"),
            ("xl/workbook.xml", $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{rel}\"><sheets>"
                + string.Concat(Enumerable.Range(1, 3).Select(i => $"<sheet name=\"S{i}\" sheetId=\"{i}\" r:id=\"r{i}\"/>")) + "</sheets></workbook>"),
            ("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                + string.Concat(Enumerable.Range(1, 3).Select(i => $"<Relationship Id=\"r{i}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{i}.xml\"/>")) + "</Relationships>"),
            ("xl/worksheets/sheet1.xml", empty),
            ("xl/worksheets/sheet2.xml", empty),
            ("xl/worksheets/sheet3.xml", sheet),
        };
        using (var ms = new MemoryStream())
        {
            // leaveOpen is true because disposing the archive is what writes the zip's central
            // directory. The memory stream must still be usable afterwards, so ToArray is called
            // only after that disposal.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (var (name, xml) in files)
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                        w.Write(xml);
            return ms.ToArray();
        }
    }

    [Fact]
    public void Finds_municipality_by_postcode_and_by_name()
    {
        var file = Workbook(
            new[] { "PLZ", "Zusatzziffer", "Ortschaftsname", "Gemeindename", "Kantonskürzel", "BFS-Nr", "Gemeinde" },
            new[] { "8001", "0", "Zürich", "Zürich", "ZH", "261", "Zürich" },
            new[] { "3011", "0", "Bern", "Bern", "BE", "351", "Bern" });

        var municipalities = MunicipalityServiceProvider.MunicipalityServiceFile(file).Get();

        var bern = Assert.Single(municipalities, m => m.PLZ == 3011);
        Assert.Equal(("Bern", "BE", 351), (bern.Ortschaftsname, bern.Kantonskürzel, bern.BFSNr));
        Assert.Equal(8001, Assert.Single(municipalities, m => m.Gemeindename == "Zürich").PLZ);
        Assert.DoesNotContain(municipalities, m => m.PLZ == 9999);
    }

    [Fact]
    public void Sheet_with_header_only_is_an_error()
    {
        var file = Workbook(new[] { "PLZ", "Zusatzziffer", "Ortschaftsname", "Gemeindename", "Kantonskürzel", "BFS-Nr", "Gemeinde" });

        var e = Assert.ThrowsAny<System.Exception>(() => MunicipalityServiceProvider.MunicipalityServiceFile(file).Get());
        Assert.Equal("Keine Daten gefunden im Excel sheet", e.Message);
    }

    [Fact]
    public void Sheet_that_fails_partway_leaves_no_rows_cached()
    {
        var service = MunicipalityServiceProvider.MunicipalityServiceFile(Workbook(
            new[] { "PLZ", "Zusatzziffer", "Ortschaftsname", "Gemeindename", "Kantonskürzel", "BFS-Nr", "Gemeinde" },
            new[] { "8001", "0", "Zürich", "Zürich", "ZH", "261", "Zürich" },
            new[] { "3011", "0", "Bern", "Bern", "BE", "", "Bern" }));

        // The second call shows that the failed first read leaves no partial rows behind for Get
        // to return: it still throws.
        Assert.ThrowsAny<System.Exception>(() => service.Get());
        Assert.ThrowsAny<System.Exception>(() => service.Get());
    }
}
