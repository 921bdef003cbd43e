/*
 * Pulls pieces out of a SOAP message given as a string. GetPrefix parses the XML and finds the
 * prefix bound to the envelope namespace. GetBody, GetHeader and GetEnvelope each call it first,
 * parse the text again, then cut out the text between the first opening tag prefix:tag and the
 * first closing tag by plain string search over OuterXml. The async methods only run their
 * blocking counterparts on the thread pool, and every method returns an empty string instead of
 * throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Threading.Tasks;

namespace com.galnotia.sw.core.system.net
{
    public class Soap : BaseClass
    {
        #region Public Methods & Operators

        public static async Task<string> GetPrefixAsync(string SoapData, string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/") => await Task.Run(() => GetPrefix(SoapData, NameSpace));

        public static async Task<string> GetBodyAsync(string SoapData, string BodyTag = "body", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/") => await Task.Run(() => GetBody(SoapData, BodyTag, NameSpace));

        public static async Task<string> GetHeaderAsync(string SoapData, string BodyTag = "header", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/") => await Task.Run(() => GetHeader(SoapData, BodyTag, NameSpace));

        public static async Task<string> GetEnvelopeAsync(string SoapData, string BodyTag = "envelope", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/") => await Task.Run(() => GetEnvelope(SoapData, BodyTag, NameSpace));

        /// <summary>
        /// Walks only the document's top-level nodes, such as a declaration and the root element,
        /// and returns the first non-empty prefix any of them maps to the namespace. A namespace
        /// declared only on a deeper element is therefore not found.
        /// </summary>
        public static string GetPrefix(string SoapData, string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/")
        {
            MemoryStream soapdataMS = null;

            try
            {
                string strResult = string.Empty;

                using (soapdataMS = new MemoryStream(Encoding.UTF8.GetBytes(SoapData)))
                {
                    XmlDocument xdocSoapData = new XmlDocument();
                    // With the resolver set to null, the loader does not fetch external DTDs or
                    // entities referenced by the text.
                    xdocSoapData.XmlResolver = null;
                    xdocSoapData.Load(soapdataMS);

                    for (int i = 0; i < xdocSoapData.ChildNodes.Count; i++)
                    {
                        XmlNode xmlNode = xdocSoapData.ChildNodes[i];
                        // The namespace passes through Uri.AbsoluteUri before lookup, so a value
                        // that is not an absolute URI throws and ends in an empty result.
                        strResult = xmlNode.GetPrefixOfNamespace(new Uri(NameSpace).AbsoluteUri);

                        if (strResult != null && strResult.Length > 0)
                            return strResult;
                    }
                }

                return string.Empty;
            }
            catch (Exception)
            {
                // Malformed XML, null input and a bad namespace all come back as an empty string,
                // the same value as a prefix that was not found.
                return string.Empty;
            }
            finally
            {
            }
        }

        public static string GetBody(string SoapData, string BodyTag = "body", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/")
        {
            MemoryStream soapdataMS = null;

            try
            {
                // Without a prefix the tag names cannot be built, so a missing one becomes an
                // exception and an empty result.
                string SoapPrefix = GetPrefix(SoapData, NameSpace);
                if (string.IsNullOrWhiteSpace(SoapPrefix))
                    throw new Exception("Could not load soap prefix");

                using (soapdataMS = new MemoryStream(Encoding.UTF8.GetBytes(SoapData)))
                {
                    XmlDocument xdocSoapData = new XmlDocument();
                    xdocSoapData.XmlResolver = null;
                    xdocSoapData.Load(soapdataMS);

                    // Search runs in an upper-cased copy so tag case does not matter, and the
                    // positions found are applied to the original OuterXml. The opening pattern
                    // has no closing bracket, so the tag may carry attributes.
                    int bodyStartPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("<{0}:{1}", SoapPrefix.ToUpper(), BodyTag.ToUpper()));
                    // Content starts just after the next > following the opening tag. If the
                    // opening tag is absent, this search starts at -1 and throws, giving an empty
                    // result.
                    int startPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(">", bodyStartPosition) + 1;

                    // Worked example with prefix s: if the > ending <s:Body> sits at position 19,
                    // content starts at 20. With <m:a/> following, the closing tag starts at 26,
                    // so end is 25 and Substring(20, 6) yields <m:a/>. A self-closing body has no
                    // closing tag, which gives a negative length that throws and returns empty.
                    int bodyEndPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("</{0}:{1}>", SoapPrefix.ToUpper(), BodyTag.ToUpper())) - 1;

                    return xdocSoapData.OuterXml.Substring(startPosition, (bodyEndPosition - startPosition) + 1);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same search as GetBody with "header" as the default tag, returning the inner text of the
        /// first header element, or empty when there is none.
        /// </summary>
        public static string GetHeader(string SoapData, string BodyTag = "header", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/")
        {
            MemoryStream soapdataMS = null;

            try
            {
                string SoapPrefix = GetPrefix(SoapData, NameSpace);
                if (string.IsNullOrWhiteSpace(SoapPrefix))
                    throw new Exception("Could not load soap prefix");

                using (soapdataMS = new MemoryStream(Encoding.UTF8.GetBytes(SoapData)))
                {
                    XmlDocument xdocSoapData = new XmlDocument();
                    xdocSoapData.XmlResolver = null;
                    xdocSoapData.Load(soapdataMS);

                    int bodyStartPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("<{0}:{1}", SoapPrefix.ToUpper(), BodyTag.ToUpper()));
                    int startPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(">", bodyStartPosition) + 1;

                    int bodyEndPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("</{0}:{1}>", SoapPrefix.ToUpper(), BodyTag.ToUpper())) - 1;

                    return xdocSoapData.OuterXml.Substring(startPosition, (bodyEndPosition - startPosition) + 1);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Same search with "envelope" as the default tag. The result is what lies inside the
        /// envelope element, such as its header and body, not the envelope tags themselves.
        /// </summary>
        public static string GetEnvelope(string SoapData, string BodyTag = "envelope", string NameSpace = "http://schemas.xmlsoap.org/soap/envelope/")
        {
            MemoryStream soapdataMS = null;

            try
            {
                string SoapPrefix = GetPrefix(SoapData, NameSpace);
                if (string.IsNullOrWhiteSpace(SoapPrefix))
                    throw new Exception("Could not load soap prefix");

                using (soapdataMS = new MemoryStream(Encoding.UTF8.GetBytes(SoapData)))
                {
                    XmlDocument xdocSoapData = new XmlDocument();
                    xdocSoapData.XmlResolver = null;
                    xdocSoapData.Load(soapdataMS);

                    int bodyStartPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("<{0}:{1}", SoapPrefix.ToUpper(), BodyTag.ToUpper()));
                    int startPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(">", bodyStartPosition) + 1;

                    int bodyEndPosition = xdocSoapData.OuterXml.ToUpper().IndexOf(string.Format("</{0}:{1}>", SoapPrefix.ToUpper(), BodyTag.ToUpper())) - 1;

                    return xdocSoapData.OuterXml.Substring(startPosition, (bodyEndPosition - startPosition) + 1);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            finally
            {
            }
        }

        #endregion
    }
}
