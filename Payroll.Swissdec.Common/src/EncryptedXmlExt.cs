/*
 * Recovers the key inside an XML Encryption EncryptedKey by trying the RSA private keys of a
 * caller-supplied certificate collection. DecryptEncryptedKeyFromKnownCertificates walks the
 * KeyInfo clauses in order and returns on the first clause that yields a key. RetrievalMethod and
 * nested EncryptedKey clauses recurse into the same method. RetrievalMethod references are
 * resolved against the document given to the constructor. A depth counter shared across the
 * recursion caps how far such references may chain.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace Payroll.Swissdec.Common
{
    public class EncryptedXmlExt : EncryptedXml
    {
        //------------------------------------------------------------------
        // constant definitions
        const int XML_DSIG_SEARCH_DEPTH = 20;

        //------------------------------------------------------------------
        // private member variables
        int xmlDsigSearchDepthCounter;
        /// <summary>
        /// Kept so RetrievalMethod URIs are resolved against the same document the base class was
        /// built on.
        /// </summary>
        readonly XmlDocument document;
        readonly Hashtable  keyNameMapping = new Hashtable(4);
        private static volatile ResourceManager _resMgr;

        //------------------------------------------------------------------
        // constructors
        public EncryptedXmlExt(XmlDocument doc) : base(doc)
        {        
            document = doc;
        }

        /// <summary>
        /// Returns the decrypted key bytes, or null when KeyInfo is missing or no clause leads to a
        /// key. With RSA, the cipher value is unwrapped with OAEP only when the EncryptionMethod's
        /// KeyAlgorithm equals XmlEncRSAOAEPUrl, and with PKCS #1 v1.5 padding otherwise.
        /// </summary>
        public byte[] DecryptEncryptedKeyFromKnownCertificates(EncryptedKey encryptedKey, X509Certificate2Collection knownCertificate2Collection)
        {
            if (encryptedKey == null)
                throw new ArgumentNullException("encryptedKey");
            if (encryptedKey.KeyInfo == null)
                return null;

            // Handle any EncryptedKey elements that have a KeyInfoName, KeyInfoX509Data or KeyInfoRetrievalMethod child element.
            var enumerator = encryptedKey.KeyInfo.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Look at the KeyInfoName clauses
                KeyInfoName keyInfoName = enumerator.Current as KeyInfoName;
                if (keyInfoName != null)
                {
                    string keyName = keyInfoName.Value;
                    object decryptionKey = keyNameMapping[keyName];
                    // A name with no mapping ends the whole clause loop, so later clauses are not
                    // tried.
                    if (decryptionKey == null)
                        break;
                    SymmetricAlgorithm symAlg = decryptionKey as SymmetricAlgorithm;
                    if (symAlg != null)
                        return DecryptKey(encryptedKey.CipherData.CipherValue, symAlg);

                    bool useOAEP = (encryptedKey.EncryptionMethod != null && encryptedKey.EncryptionMethod.KeyAlgorithm == XmlEncRSAOAEPUrl);
                    return DecryptKey(encryptedKey.CipherData.CipherValue, (RSA)decryptionKey, useOAEP);
                }
                // Look at the X509Data clause
                if (enumerator.Current is KeyInfoX509Data)
                {
                    // Only the collection is consulted here: the first certificate whose
                    // PrivateKey is an RSA key is used. If none has one, the break below ends the
                    // clause loop and null is returned.
                    var enumerator2 = knownCertificate2Collection.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        if (enumerator2.Current != null)
                        {
                            RSA privKey = enumerator2.Current.PrivateKey as RSA;
                            if (privKey != null)
                            {
                                bool useOAEP = (encryptedKey.EncryptionMethod != null && encryptedKey.EncryptionMethod.KeyAlgorithm == XmlEncRSAOAEPUrl);
                                return DecryptKey(encryptedKey.CipherData.CipherValue, privKey, useOAEP);
                            }
                        }
                    }
                    break;
                }
                // A KeyInfoNode, the raw-XML form of a KeyInfo child that has no typed clause
                // class, gets the same treatment as X509Data.
                if (enumerator.Current is KeyInfoNode)
                {
                    var enumerator2 = knownCertificate2Collection.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        RSA privKey = enumerator2.Current?.PrivateKey as RSA;
                        if (privKey != null)
                        {
                            bool useOAEP = encryptedKey.EncryptionMethod != null && encryptedKey.EncryptionMethod.KeyAlgorithm == XmlEncRSAOAEPUrl;
                            return DecryptKey(encryptedKey.CipherData.CipherValue, privKey, useOAEP);
                        }
                    }
                    break;
                }
                // Let's try to resolve remaining KeyInfo clauses
                KeyInfoRetrievalMethod keyInfoRetrievalMethod = enumerator.Current as KeyInfoRetrievalMethod;
                if (keyInfoRetrievalMethod != null)
                {
                    // In XAdES-BES, the RetrievalMethod points to an internal EncryptedKey element
                    String idref = ExtractIdFromLocalUri(keyInfoRetrievalMethod.Uri);
                    // ExtractIdFromLocalUri has already dropped the leading character and any
                    // xpointer(id(...)) wrapper. The referenced element is loaded as a fresh
                    // EncryptedKey and decrypted through this same method.
                    EncryptedKey internalEncryptedKey = new EncryptedKey();
                    internalEncryptedKey.LoadXml(GetIdElement(document, idref));
                    try
                    {
                        // The counter is raised before the recursive call and lowered in finally.
                        // As a result, a chain of RetrievalMethod references, including one that
                        // points back to itself, stops with an XmlException once it passes
                        // XML_DSIG_SEARCH_DEPTH (20) levels.
                        xmlDsigSearchDepthCounter++;
                        if (IsOverXmlDsigRecursionLimit())
                            throw new XmlException();
                        else
                            return DecryptEncryptedKeyFromKnownCertificates(internalEncryptedKey, knownCertificate2Collection);
                    }
                    finally
                    {
                        xmlDsigSearchDepthCounter--;
                    }
                }
                KeyInfoEncryptedKey keyInfoEncryptedKey = enumerator.Current as KeyInfoEncryptedKey;
                if (keyInfoEncryptedKey != null)
                {
                    // The nested EncryptedKey is decrypted first. Its bytes become the key of a
                    // symmetric algorithm created from this key's EncryptionMethod name, which
                    // then unwraps this key's cipher value. A null result moves on to the next
                    // clause.
                    byte[] key = DecryptEncryptedKeyFromKnownCertificates(keyInfoEncryptedKey.EncryptedKey, knownCertificate2Collection);
                    if (key != null)
                    {
                        SymmetricAlgorithm symAlg = (SymmetricAlgorithm)CryptoConfig.CreateFromName(encryptedKey.EncryptionMethod.KeyAlgorithm);
                        symAlg.Key = key;
                        return DecryptKey(encryptedKey.CipherData.CipherValue, symAlg);
                    }
                }
            }
            return null;
        }

        private bool IsOverXmlDsigRecursionLimit () {
            return (xmlDsigSearchDepthCounter > XML_DSIG_SEARCH_DEPTH);
        }

        /// <summary>
        /// Example: "#abc" gives "abc". For "#xpointer(id('abc'))", "id(" is at 9 and the first ")"
        /// at 17, so Substring(12, 5) gives "'abc'", and the quotes are stripped to "abc". A
        /// missing ")" raises CryptographicException.
        /// </summary>
        private string ExtractIdFromLocalUri (string uri) {
            String idref = uri.Substring(1);
            if (!idref.StartsWith("xpointer(id(", StringComparison.Ordinal))
                return idref;
            int start = idref.IndexOf("id(", StringComparison.Ordinal);
            int end = idref.IndexOf(")", StringComparison.Ordinal);
            if (end < 0 || end < (start + 3))
                throw new CryptographicException(GetResourceString("Cryptography_Xml_InvalidReference"));
            return idref.Substring(start + 3, end - start - 3).Replace("'", "").Replace("\"", "");
        }

        /// <summary>
        /// The message text is looked up by key for the current UI culture, with the
        /// ResourceManager created on first use.
        /// </summary>
        private static string GetResourceString(string key) {
            if (_resMgr == null)
                _resMgr = new ResourceManager("system.security", typeof(EncryptedXmlExt).Assembly);
            return _resMgr.GetString(key, null);
        }
    }
}
