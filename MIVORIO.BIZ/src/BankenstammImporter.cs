/*
 * Reads one line of the bank master data format, which is fixed-width text. Each field has a set
 * length, and the fields follow in a set order given by _chunks. GetMappedContent walks that list
 * with a cursor. It cuts each field out of the line, trims it and stores it under its ChunkType,
 * so the result holds one entry per field.
 */
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ
{
  public class BankenstammImporter       // Import aus neuem Banken Stamm Format
  {
    /// <summary>
    /// Field widths in input order add up to 298 characters. Each ChunkType appears once, because a
    /// repeated type would make Dictionary.Add throw.
    /// </summary>
    private readonly IEnumerable<AsciiChunk> _chunks = new List<AsciiChunk>() // Länge des jeweiligen Inhalts
    {
      new AsciiChunk(ChunkType.Gruppe, 2),
      new AsciiChunk(ChunkType.BCNr, 5),
      new AsciiChunk(ChunkType.FilialID, 4),
      new AsciiChunk(ChunkType.BCNrNeu, 5),
      new AsciiChunk(ChunkType.SICNr, 6),
      new AsciiChunk(ChunkType.Hauptsitz, 5),
      new AsciiChunk(ChunkType.BCArt, 1),
      new AsciiChunk(ChunkType.GueltigAb, 8),
      new AsciiChunk(ChunkType.SIC, 1),
      new AsciiChunk(ChunkType.euroSIC, 1),
      new AsciiChunk(ChunkType.Sprache, 1),
      new AsciiChunk(ChunkType.Kurzbez, 15),
      new AsciiChunk(ChunkType.BankInstitut, 60),
      new AsciiChunk(ChunkType.Domizil, 35),
      new AsciiChunk(ChunkType.Postadresse, 35),
      new AsciiChunk(ChunkType.PLZ, 10),
      new AsciiChunk(ChunkType.Ort, 35),
      new AsciiChunk(ChunkType.Telefon, 18),
      new AsciiChunk(ChunkType.Fax, 18),
      new AsciiChunk(ChunkType.Vorwahl, 5),
      new AsciiChunk(ChunkType.Landcode, 2),
      new AsciiChunk(ChunkType.Postkonto, 12),
      new AsciiChunk(ChunkType.SWIFT, 14),
    };

    public Dictionary<ChunkType, string> GetMappedContent(string input)
    {
      var output = new Dictionary<ChunkType, string>();
      var cursor = 0;
      foreach (AsciiChunk chunk in _chunks)
      {
        // The cursor is the sum of all earlier widths. Example: Gruppe takes characters 0–1, so
        // BCNr starts at 2 and takes 2–6. A line shorter than cursor plus length makes Substring
        // throw.
        string val = input.Substring(cursor, chunk.Length);
        output.Add(chunk.Type, val.SecureTrim());
        cursor += chunk.Length;
      }

      return output;
    }
  }

  /// <summary>
  /// Pairs a field type with its width in characters; both are set once in the constructor.
  /// </summary>
  internal class AsciiChunk
  {
    public AsciiChunk(ChunkType type, int length)
    {
      Length = length;
      Type = type;
    }

    public int Length { get; }
    public ChunkType Type { get; }
  }
}
