using System;
using System.IO;
using System.Xml.Schema;
using System.Xml.XPath;

namespace TranslationTool.CommandLine.CommandLineParser
{
    /// <summary>
    /// Basic class to parse config files
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// Prepares the given config file for xml processing
        /// </summary>
        /// <param name="xmlLocation">Full Path to the searched file</param>
        /// <returns>Navigator to proceed the searched file</returns>
        public static XPathNavigator LoadConfigurationFile(string xmlLocation)
        {
            // The path is tried as given first, then under the application base directory; the
            // error message names only the second path.
            XPathNavigator xpathNavigator;

            //Check if the configuration exists
            if (File.Exists(xmlLocation))
            {
                // open the file and do what ever is needed ...
                using (var stream = new FileStream(xmlLocation, FileMode.Open))
                {
                    // XPathDocument reads the whole stream when it is built, so the navigator
                    // stays usable after the stream is disposed.
                    var document = new XPathDocument(stream);
                    xpathNavigator = document.CreateNavigator();
                }
            }
            else
            {
                // Try to get absolute file path of the config file
                string absolutePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, xmlLocation);
                if (File.Exists(absolutePath))
                {
                    // open the file and do what ever is needed ...
                    using (FileStream stream = new FileStream(absolutePath, FileMode.Open))
                    {
                        XPathDocument document = new XPathDocument(stream);
                        xpathNavigator = document.CreateNavigator();
                    }
                }
                else
                {
                    // Cannot find the configration file
                    throw new FileNotFoundException(string.Format("Couldn't load file with path '{0}'", absolutePath), Path.GetFileName(absolutePath));
                }
            }

            return xpathNavigator;
        }

        /// <summary>
        /// Prepares the given xsd file for validation
        /// </summary>
        /// <param name="xsdLocation">Full path to the xsd file</param>
        /// <returns>Set with all valid schemes</returns>
        public XmlSchemaSet LoadSchema(string xsdLocation)
        {
            // A missing schema file throws FileNotFoundException; read errors are thrown by
            // ValidationEventHandler.
            if (File.Exists(xsdLocation))
            {
                XmlSchema schema;
                using (var stream = new FileStream(xsdLocation, FileMode.Open))
                {
                    schema = XmlSchema.Read(stream, ValidationEventHandler);
                }

                var xsdSchema = new XmlSchemaSet();
                xsdSchema.Add(schema);

                return xsdSchema;
            }

            // Incorrect path to xsd file
            throw new FileNotFoundException(string.Format("Couldn't find file with path '{0}'", xsdLocation), Path.GetFileName(xsdLocation));
        }

        /// <summary>
        /// Used to validation the given config file
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Structure with occurring errors</param>
        public void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Throwing here turns the first reported error into an exception for the caller of
            // LoadSchema or CheckValidity; an event without an exception is ignored.
            if (e.Exception != null)
            {               
                throw e.Exception;
            }
        }
    }
}
