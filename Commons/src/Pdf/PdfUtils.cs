using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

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
            var userPasswort = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(passwordUser ?? string.Empty));
            var ownerPassword = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(passwordOwner ?? string.Empty));
            var pdfDoc = PdfReader.Open(inputfile, PdfDocumentOpenMode.Modify);
            SetEncryption(pdfDoc, userPasswort, ownerPassword);

            // using a memory stream allows to write output files over same input files
            using (var ms = new MemoryStream())
            {
                // The encrypted document is built fully in memory, so outputfile may be the same
                // path as inputfile. The file is written only after the document is saved.
                pdfDoc.Save(ms, false);
                pdfDoc.Close();
                File.WriteAllBytes(outputfile, ms.ToArray());
            }
        }

        /// <summary>
        /// Stream variant. It returns a new stream that the caller owns and must dispose.
        /// </summary>
        public static MemoryStream EncryptPDFwithPassword(MemoryStream streamIn, string passwordUser,
            string passwordOwner)
        {
            var userPasswort = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(passwordUser ?? string.Empty));
            var ownerPassword = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(passwordOwner ?? string.Empty));
            var pdfDoc = PdfReader.Open(streamIn, PdfDocumentOpenMode.Modify);
            SetEncryption(pdfDoc, userPasswort, ownerPassword);

            var returnStream = new MemoryStream();
            // Keeps returnStream open after saving so it can be returned. Its position is
            // where writing stopped, so callers may need to rewind it before reading.
            pdfDoc.Save(returnStream, false);
            pdfDoc.Close();
            return returnStream;
        }

        /// <summary>
        /// AES 128 bit without encrypting the metadata; printing is the only permission.
        /// </summary>
        private static void SetEncryption(PdfDocument pdfDoc, string userPassword, string ownerPassword)
        {
            var security = pdfDoc.SecuritySettings;
            security.UserPassword = userPassword;
            security.OwnerPassword = ownerPassword;
            pdfDoc.SecurityHandler.SetEncryptionToV4UsingAES(false);
            security.PermitPrint = true;
            security.PermitFullQualityPrint = true;
            security.PermitModifyDocument = false;
            security.PermitExtractContent = false;
            security.PermitAnnotations = false;
            security.PermitFormsFill = false;
            security.PermitAssembleDocument = false;
        }
    }
}
