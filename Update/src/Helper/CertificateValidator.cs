/*
 * Checks update files. An executable's Authenticode signer certificate must chain to a trusted
 * root, and an XML document must carry an XMLDSig signature that verifies. The path overload of
 * IsXmlValid loads the file and hands the document to the other overload.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace Update.Helper
{
    public class CertificateValidator : ICertificateValidator
    {
        /// <summary>
        /// 文件带有Authenticode签名，且签名证书链到受信任的根证书
        /// </summary>
        public bool AssertDigitalSignatureIsValid(string filePath)
        {
            // An unsigned file makes CreateFromSignedFile throw, so the caller gets an exception
            // rather than false.
            X509Certificate2 certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
            using (X509Chain chain = new X509Chain())
            {
                // Revocation is not looked up, so building the chain needs no CRL or OCSP access.
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(certificate);
            }
        }

        /// <summary>
        /// 文档带有XML签名，且签名校验通过
        /// </summary>
        public bool IsXmlValid(XmlDocument doc)
        {
            XmlNodeList nodes = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (nodes.Count == 0)
            {
                return false;
            }
            SignedXml signedXml = new SignedXml(doc);
            // Only the first Signature element found anywhere in the document is checked.
            signedXml.LoadXml((XmlElement)nodes[0]);
            // With no arguments, CheckSignature verifies against the key carried in the
            // signature's KeyInfo.
            return signedXml.CheckSignature();
        }

        public bool IsXmlValid(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the load from fetching external DTDs or entities.
            doc.XmlResolver = null;
            // Whitespace must stay as it was signed, or the digest would differ.
            doc.PreserveWhitespace = true;
            doc.Load(filePath);
            return IsXmlValid(doc);
        }
    }
}
