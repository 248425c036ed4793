/*
 * Contract for checking a file's digital signature and validating XML.
 */
using System.Xml;

namespace Update.Helper
{
    public interface ICertificateValidator
    {
        bool AssertDigitalSignatureIsValid(string filePath);
        bool IsXmlValid(XmlDocument doc);
        bool IsXmlValid(string filePath);
    }
}
