/*
 * Collects helpers for the SOAP exchange: loading certificates, installing them in and finding
 * them in X509 stores, and turning SOAP response documents into serializable types. Each
 * deserializing method first runs TestFaultResponse, which raises a FaultException for a
 * recognized declaration fault in the Body. It then locates elements through the type's
 * XmlRootAttribute. GetXmlNamespaceManager supplies the prefixes for those XPath checks and can be
 * overridden. The helpers that use a store open and close it within the call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using NLog;

namespace Payroll.Swissdec.Common
{
    public abstract class Utils
    {
        public static X509Certificate2 CreateCertificate2FromFile(string certificateFilename)
        {
            return new X509Certificate2(certificateFilename);
        }

        /// <summary>
        /// A null or empty password ignores flags and loads with default storage, unlike
        /// InstallCertificate, which passes flags either way.
        /// </summary>
        public static X509Certificate2 CreateCertificate2FromFile(string certificateFilename, string password, X509KeyStorageFlags flags)
        {
            if (!string.IsNullOrEmpty(password))
            {
                return new X509Certificate2(certificateFilename, password, flags);
            }
            return new X509Certificate2(certificateFilename);
        }

        public static void SaveCertificateP12(X509Certificate2 certificate, string filename, string password)
        {
            // The PFX bytes are protected with password, and File.WriteAllBytes replaces any
            // existing file at filename.
            byte[] certificateData = certificate.Export(X509ContentType.Pfx, password);
            File.WriteAllBytes(filename, certificateData);
        }

        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, string certificateFilename, string password, X509KeyStorageFlags flags)
        {
            var store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // Without a password the file is still read with the given flags, so a
                // password-less PFX keeps the requested key storage.
                X509Certificate2 cert = new X509Certificate2(certificateFilename, password, flags);

                // The store is closed in the finally block even if Add throws.
                store.Add(cert);
                return cert;
            }
            finally
            {
                store.Close();
            }
        }

        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, byte[] certificateFile, string password, X509KeyStorageFlags flags)
        {
            var store = new X509Store(storeName, storeLocation);
            store.Open(OpenFlags.ReadWrite);
            try
            {
                // Same rule as the file overload: the flags apply with or without a password.
                X509Certificate2 cert = new X509Certificate2(certificateFile, password, flags);

                store.Add(cert);
                return cert;
            }
            finally
            {
                store.Close();
            }
        }

        /// <summary>
        /// Overloads without flags use PersistKeySet so the imported private key stays stored after
        /// the certificate object is released. Overloads without a password pass null.
        /// </summary>
        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, byte[] certificateFile, string password)
        {
            return InstallCertificate(storeName, storeLocation, certificateFile, password, X509KeyStorageFlags.PersistKeySet);
        }

        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, byte[] certificateFile)
        {
            return InstallCertificate(storeName, storeLocation, certificateFile, null);
        }

        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, string certificateFilename, string password)
        {
            return InstallCertificate(storeName, storeLocation, certificateFilename, password, X509KeyStorageFlags.PersistKeySet);
        }

        public static X509Certificate2 InstallCertificate(StoreName storeName, StoreLocation storeLocation, string certificateFilename)
        {
            return InstallCertificate(storeName, storeLocation, certificateFilename, null);
        }

        /// <summary>
        /// Returns the folder holding a key file matching keyFileName, searching the machine key
        /// folder first, then each subfolder of the user's RSA key folder. When neither has it, the
        /// return value is an error message rather than a path, so callers must tell the two apart.
        /// Directory.GetFiles and GetDirectories throw if a searched folder does not exist.
        /// </summary>
        public static string FindKeyLocation(string keyFileName)
        {
            string machineKeyPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Microsoft\\Crypto\\RSA\\MachineKeys";

            string[] keyFiles = Directory.GetFiles(machineKeyPath, keyFileName);
            if (keyFiles.Length > 0)
            {
                return machineKeyPath;
            }
            string[] allUserKeys = Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Crypto\\RSA\\");
            if (allUserKeys.Length == 0)
            {
                Logger.Error("Private key exists but is not accessible");
                return "Private key exists but is not accessible";
            }
            // Assume that the current user corresponds to the current security context.
            foreach (string f in allUserKeys)
            {
                keyFiles = Directory.GetFiles(f, keyFileName);
                if (keyFiles.Length > 0)
                {
                    return f;
                }
            }
            Logger.Error("Private key exists but is not accessible");
            return "Private key exists but is not accessible";
        }

        /// <summary>
        /// NLog logger named after the declaring class, shared by all helpers here.
        /// </summary>
        protected static readonly ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Requires exactly one XmlRootAttribute on T, inherited ones included. Only the first
        /// element anywhere in the document matching its name and namespace is deserialized.
        /// Example: with ElementName Result and namespace N, the first Result element in N is read.
        /// No match gives default(T), which is null for a class.
        /// </summary>
        public T GetType<T>(XmlDocument xmlDoc)
        {
            TestFaultResponse(xmlDoc, GetXmlNamespaceManager(xmlDoc));
            object[] objs = typeof(T).GetCustomAttributes(typeof(XmlRootAttribute), true);
            if (objs.Length == 1)
            {
                XmlRootAttribute rootAttribute = (XmlRootAttribute) objs[0];
                XmlNodeList nodes = xmlDoc.GetElementsByTagName(rootAttribute.ElementName, rootAttribute.Namespace);
                if (nodes.Count == 0)
                {
                    return default(T);
                }
                StringReader stringReader = new StringReader(nodes[0].OuterXml);

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T) serializer.Deserialize(stringReader);
            }
            else
            {
                Logger.Error("You need to specify the attribute System.Xml.Serialization.XmlRootAttribute on the type " + typeof(T).Name);
                throw new ArgumentException("You need to specify the attribute System.Xml.Serialization.XmlRootAttribute on the type " + typeof(T).Name);
            }
        }

        /// <summary>
        /// Works like GetType but deserializes every matching element in document order. No match
        /// returns null, not an empty array.
        /// </summary>
        protected T[] GetTypes<T>(XmlDocument xmlDoc)
        {
            TestFaultResponse(xmlDoc, GetXmlNamespaceManager(xmlDoc));
            object[] objs = typeof(T).GetCustomAttributes(typeof(XmlRootAttribute), true);
            if (objs.Length == 1)
            {
                XmlRootAttribute rootAttribute = (XmlRootAttribute) objs[0];
                XmlNodeList nodes = xmlDoc.GetElementsByTagName(rootAttribute.ElementName, rootAttribute.Namespace);
                if (nodes.Count == 0)
                {
                    return null;
                }
                T[] typedObject = new T[nodes.Count];
                int idx = 0;
                foreach (XmlNode e in nodes)
                {
                    StringReader stringReader = new StringReader(e.OuterXml);
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    typedObject[idx] = (T) serializer.Deserialize(stringReader);
                    ++idx;
                }
                return typedObject;
            }
            else
            {
                Logger.Error("You need to specify the attribute System.Xml.Serialization.XmlRootAttribute on the type " + typeof(T).Name);
                throw new ArgumentException("You need to specify the attribute System.Xml.Serialization.XmlRootAttribute on the type " + typeof(T).Name);
            }
        }

        /// <summary>
        /// The first attempt matches the literal qualified name. For example, "ns1:Item" is found
        /// only where the document uses that exact prefix, whatever namespace the prefix maps to.
        /// </summary>
        protected static string GetOuterXmlByNodeName(XmlDocument xmlDoc, string praefix, string ns, string nodeName)
        {
            XmlNodeList nodes = xmlDoc.GetElementsByTagName(praefix + ":" + nodeName);
            if (nodes.Count > 0)
            {
                return nodes[0].OuterXml;
            }
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
            namespaceManager.AddNamespace(praefix, ns);
            string xpath = "//" + praefix + ":" + nodeName;
            // The XPath fallback binds the prefix to ns, so any prefix in the document matches; if
            // nothing is found, null is returned.
            return xmlDoc.DocumentElement.SelectSingleNode(xpath, namespaceManager)?.OuterXml;
        }

        /// <summary>
        /// The string is parsed twice: once into a document for the fault check, then as a whole by
        /// XmlSerializer. The string's root element must therefore be the one T deserializes from.
        /// </summary>
        protected T GetTypeXml<T>(string xml)
        {
            TestFaultResponse(xml);
            StringReader stringReader = new StringReader(xml);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            return (T) serializer.Deserialize(stringReader);
        }

        /// <summary>
        /// Builds ten characters from 'A' to 'Z'. Because 26 * r + 65 lies in [65, 91), its floor
        /// is 65..90. For example, r = 0.5 gives 78, which is 'N'.
        /// </summary>
        public static string GetRandomRequestID()
        {
            var result = new System.Text.StringBuilder();
            var rnd = new Random();
            for (var i = 0; i < 10; i++)
            {
                var c = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * rnd.NextDouble() + 65)));
                result.Append(c);
            }

            return result.ToString();
        }

        /// <summary>
        /// Appends the current date and time down to the millisecond; the extension is always
        /// .xml.
        /// </summary>
        public static string GetUniqueFileName(string filename)
        {
            // Example: "data\out.txt" becomes "data/out" plus a 17-digit yyyyMMddHHmmssfff stamp
            // plus ".xml". A bare "out.txt" has an empty directory, so no slash is added.
            DateTime now = DateTime.Now;
            string directoryName = Path.GetDirectoryName(filename);
            if (!"".Equals(directoryName))
            {
                directoryName = directoryName + "/";
            }
            return directoryName + Path.GetFileNameWithoutExtension(filename) + now.ToString("yyyyMMddHHmmssfff") + ".xml";
        }

        /// <summary>
        /// Both soap and soapenv map to the SOAP 1.1 envelope namespace, so XPath written with
        /// either prefix works. TestFaultResponse relies on the soap prefix, so an override must
        /// keep that binding.
        /// </summary>
        public virtual XmlNamespaceManager GetXmlNamespaceManager(XmlDocument doc)
        {
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("soap", "http://schemas.xmlsoap.org/soap/envelope/");
            namespaceManager.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            namespaceManager.AddNamespace("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
            namespaceManager.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");
            namespaceManager.AddNamespace("soapenc", "http://schemas.xmlsoap.org/soap/encoding/");
            namespaceManager.AddNamespace("e", "http://www.w3.org/2001/04/xmlenc#");
            return namespaceManager;
        }

        /// <summary>
        /// The writer appends straight into the new document. The using block must end before the
        /// document is read, because closing the writer commits the content.
        /// </summary>
        public XmlDocument SerializeToXml<T>(T source, XmlSerializerNamespaces ns)
        {
            XmlDocument xmlDocument = new XmlDocument();
            using (XmlWriter writer = xmlDocument.CreateNavigator().AppendChild())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, source, ns);
            }
            return xmlDocument;
        }

        public static void StoreCertificate(X509Certificate2 cert, RSA rsa, string password)
        {
            // CopyWithPrivateKey returns a certificate bound to rsa. The PFX round trip re-imports
            // it with PersistKeySet so the key outlives this method and the store entry can use
            // it.
            using (X509Certificate2 copy = cert.CopyWithPrivateKey(rsa))
            {
                // The export and the import use the same password.
                var cert2 = new X509Certificate2(copy.Export(X509ContentType.Pfx, password), password, X509KeyStorageFlags.PersistKeySet);
                // The store is opened before Add is called.
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadWrite);
                try
                {
                    store.Add(cert2);
                }
                finally
                {
                    store.Close();
                }
            }
        }

        /// <summary>
        /// The thumbprint is compared by ordinal, case-sensitive equality against the uppercase hex
        /// Thumbprint, so lowercase input or input with spaces does not match. No match logs and
        /// throws, and the store is closed either way.
        /// </summary>
        public static X509Certificate2 GetSUACertificateFromStore(string thumbprint)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    X509Certificate2 current = enumerator.Current;
                    if (thumbprint.Equals(current.Thumbprint))
                    {
                        return current;
                    }
                }
                Logger.Error("Unable to find certificate");
                throw new Exception("Unable to find certificate");
            }
            finally
            {
                store.Close();
            }
        }

        private void TestFaultResponse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            this.TestFaultResponse(doc, GetXmlNamespaceManager(doc));
        }

        /// <summary>
        /// Throws only when the Fault's inner XML contains a faultcode or faultstring marker and
        /// also one of the three declaration fault names. Any other Fault returns quietly and
        /// deserialization goes on. The XPath is absolute, so soap:Envelope must be the document
        /// root for a Fault to be seen.
        /// </summary>
        private void TestFaultResponse(XmlNode xmlNode, XmlNamespaceManager xmlNamespaceManager)
        {
            XmlNode xmlFaultNode = xmlNode.SelectSingleNode("/soap:Envelope/soap:Body/soap:Fault", xmlNamespaceManager);
            if (null == xmlFaultNode)
            {
                return;
            }
            string innerXml = xmlFaultNode.InnerXml;
            bool isSoapFault = IsSoapFault(innerXml);
            bool isSdFault = IsSdFault(innerXml);
            if (!isSoapFault || !isSdFault)
            {
                return;
            }
            // faultcode and faultstring are looked up as unprefixed, no-namespace children, and a
            // missing one becomes an empty string.
            string code = xmlFaultNode.SelectSingleNode("faultcode")?.InnerXml ?? String.Empty;
            string str = xmlFaultNode.SelectSingleNode("faultstring")?.InnerXml ?? String.Empty;
            System.ServiceModel.FaultReason faultReason = new System.ServiceModel.FaultReason(str);
            System.ServiceModel.FaultCode faultCode = new System.ServiceModel.FaultCode(code);
            throw new System.ServiceModel.FaultException(faultReason, faultCode, "");
        }

        /// <summary>
        /// Uses plain substring tests on the raw text, so one of these names appearing in any
        /// element name or text content counts.
        /// </summary>
        public bool IsSdFault(string xml)
        {
            if (String.IsNullOrEmpty(xml))
                return false;

            return xml.Contains("SalaryDeclarationFault") || xml.Contains("IncidentDeclarationFault") || xml.Contains("OrganizationAuthenticationFault");
        }

        /// <summary>
        /// Uses the same substring approach: the word faultcode or faultstring anywhere in the text
        /// is enough.
        /// </summary>
        public bool IsSoapFault(string xml)
        {
            if (String.IsNullOrEmpty(xml))
                return false;

            return xml.Contains("faultcode") || xml.Contains("faultstring");
        }
    }
}
