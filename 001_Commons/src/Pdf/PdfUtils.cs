using System.IO;
using System.Text;
using iText.Kernel.Pdf;

namespace Commons.Pdf
{
    public class PdfUtils
    {
        /// <summary>
        /// Reads inputfile and writes an encrypted copy to outputfile. A null password is treated
        /// like an empty one.
        /// </summary>
        public static void EncryptPDFwithPassword(string inputfile, string outputfile, string passwordUser,
            string passwordOwner)
        {
            // Passwords are turned into bytes with ASCII encoding before they go into the
            // encryption settings.
            var userPasswort = Encoding.ASCII.GetBytes(passwordUser ?? string.Empty);
            var ownerPassword = Encoding.ASCII.GetBytes(passwordOwner ?? string.Empty);
            var reader = new PdfReader(inputfile);

            var p = new WriterProperties();
            p.SetStandardEncryption(
                userPasswort,
                ownerPassword,
                2052, 10);

            // using a memory stream allows to write output files over same input files
            using (var ms = new MemoryStream())
            {
                // The encrypted document is built fully in memory, so outputfile may be the same
                // path as inputfile. The file is written only after Close has finished the
                // document.
                var writer = new PdfWriter(ms, p);
                var pdfDoc = new PdfDocument(reader, writer);
                pdfDoc.Close();
                // MemoryStream.ToArray still works after the stream is closed, so reading the
                // bytes after pdfDoc.Close is valid.
                File.WriteAllBytes(outputfile, ms.ToArray());
            }
        }

        /// <summary>
        /// Stream variant. It returns a new stream that the caller owns and must dispose.
        /// </summary>
        public static MemoryStream EncryptPDFwithPassword(MemoryStream streamIn, string passwordUser,
            string passwordOwner)
        {
            var userPasswort = Encoding.ASCII.GetBytes(passwordUser ?? string.Empty);
            var ownerPassword = Encoding.ASCII.GetBytes(passwordOwner ?? string.Empty);
            var reader = new PdfReader(streamIn);

            var p = new WriterProperties();
            p.SetStandardEncryption(
                userPasswort,
                ownerPassword,
                2052, 10);

            var returnStream = new MemoryStream();
            var writer = new PdfWriter(returnStream, p);
            // Keeps returnStream open after pdfDoc.Close so it can be returned. Its position is
            // where writing stopped, so callers may need to rewind it before reading.
            writer.SetCloseStream(false);
            var pdfDoc = new PdfDocument(reader, writer);
            pdfDoc.Close();
            return returnStream;
        }
    }
}
