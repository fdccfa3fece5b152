/*
 * Fills in the check text of Checks.xml from check results and renders it through checks.xsl into
 * a report string. LoadChecksXml must run first: it loads the document into _checks, and
 * GenerateFinalReport returns null while _checks is null. For each DocPackage, every check element
 * whose id matches has its $name placeholders in description, affected and recommendation replaced
 * with escaped values, and its include attribute set, editing _checks in place. The edited
 * document is then transformed with the host name as a parameter. Main runs the same substitution
 * on one package against its own freshly loaded document.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.IO;
using System.Security;
using VIDigger.Checks;

namespace VIDigger
{
    class Report 
    {
        /// <summary>
        /// Edited in place by GenerateFinalReport, so placeholders replaced for one package are
        /// gone for every later package and every later call.
        /// </summary>
        private XmlDocument _checks = null;

        public Report()
        {
            

            
           
        }

        public XmlDocument Checks
        {
            get { return _checks; }
        }
        public void LoadChecksXml()
        {
            // load checks xml
            _checks = new XmlDocument();
            // A null resolver keeps Load from fetching any external DTD or entity that Checks.xml
            // references.
            _checks.XmlResolver = null;
            _checks.Load("Checks.xml");
           
        }


        /// <summary>
        /// Only rewrites an include attribute the node already has; a check element without one
        /// gets none added.
        /// </summary>
        private static void SetIncludeAttribute(XmlNode node, string val)
        {

            XmlAttributeCollection atts = node.Attributes;

            foreach (XmlAttribute xa in atts)
            {
                if (xa.Name.CompareTo("include") == 0)
                {
                    xa.InnerText = val;          
                }
            }
        }

        public string GenerateFinalReport(string esxHostName, List<DocPackage> docPackages)
        {
            if (_checks == null)
            {
                ViLog.Instance.Log("Reporting: checks XML was null!");
                // Returning null signals that LoadChecksXml has not run yet.
                return null;
            }

            // iterate over all check nodes, and process variables in strings
            XmlNodeList checkNodes = _checks.SelectNodes("/*/*/check");
      
            // checkNodes holds only check elements exactly three levels deep, such as
            // root/section/check; check elements at other depths are not processed.
            foreach (DocPackage dp in docPackages)
            {
                foreach (XmlNode n in checkNodes)
                {

                    bool includeNode = false;

                    // iterate over all child nodes
                    XmlNodeList childNodes = n.SelectNodes("*");
                    XmlNode descNode = null;
                    XmlNode affNode = null;
                    XmlNode recNode = null;
                    // If a check has several description, affected or recommendation children, the
                    // last one is used. Any id child whose trimmed text the package holds includes
                    // the check.
                    foreach (XmlNode child in childNodes)
                    {

                        if (child.Name.CompareTo("description") == 0)
                            descNode = child;
                        if (child.Name.CompareTo("affected") == 0)
                            affNode = child;
                        if (child.Name.CompareTo("recommendation") == 0)
                            recNode = child;
                        // find current check by <id>, .. <check><id>

                        if (child.Name.CompareTo("id") == 0)
                        {
                            // HasId receives the trimmed text, so whitespace around the id in the
                            // XML is ignored.
                            if (dp.HasId(child.InnerText.Trim()))
                            {
                                includeNode = true;
                            }

                        }

                    }

                    // handle affected vars
                    if ((affNode != null) && (includeNode == true))
                    {
                        foreach (KeyValuePair<string,string> kv in dp.AffectedSystemVars)
                        {

                            // This is a plain text replacement on the inner XML: the value is
                            // escaped, but the key also matches as a prefix. For example, with key
                            // "aff", "$affected" becomes the escaped value followed by "ected".
                            affNode.InnerXml =
                                affNode.InnerXml.Replace(String.Format("${0}",kv.Key), SecurityElement.Escape(kv.Value));

                            // include is set only inside this loop, so a matching package with no
                            // affected variables leaves the attribute unchanged.
                            SetIncludeAttribute(n, "true");

                        }

                    }

                    // handle description vars
                    if ((descNode != null) && (includeNode == true))
                    {
                        foreach (KeyValuePair<string, string> kv in dp.DescriptionVars)
                        {

                            descNode.InnerXml =
                                descNode.InnerXml.Replace(String.Format("${0}", kv.Key), SecurityElement.Escape(kv.Value));

                            SetIncludeAttribute(n, "true");
                        }

                    }

                    // handle recommendation vars
                    if ((recNode != null) && (includeNode == true))
                    {
                        foreach (KeyValuePair<string, string> kv in dp.RecommendationVars)
                        {

                            recNode.InnerXml =
                                recNode.InnerXml.Replace(String.Format("${0}", kv.Key), SecurityElement.Escape(kv.Value));

                        SetIncludeAttribute(n, "true");
                        }

                    }


                }
            }





            XslCompiledTransform xsl = new XslCompiledTransform();
            // checks.xsl is read from the working directory on every call.
            xsl.Load("checks.xsl");

            XsltArgumentList xslParam = new XsltArgumentList();

            // esxHostName reaches the stylesheet as the parameter esxhostname in the empty
            // namespace.
            xslParam.AddParam("esxhostname", "", esxHostName);

            StringWriter writer = new StringWriter();

            // Transforms the edited _checks, so the output reflects every substitution and include
            // flag set above.
            xsl.Transform(this._checks, xslParam, writer);

            return writer.ToString();
            
        }

        /// <summary>
        /// Runs the substitution loop for one fixed package, with id vmisolation_copy and variable
        /// affectedCopy, on a freshly loaded Checks.xml. It sets no include attribute and produces
        /// no output besides the log line.
        /// </summary>
        static void Main(string[] args)
        {

            ViLog.Instance.Log("\r\n\r\n\r\n-----------------------------------------\r\n\r\n");

            DocPackage dp = new DocPackage();
            dp.AddId("vmisolation_copy");
            dp.AddVar("aff", "affectedCopy", "Super Cool Virtual Machine");
            
            // load checks xml
            XmlDocument checks = new XmlDocument();
            checks.XmlResolver = null;
            checks.Load("Checks.xml");
           
            
            // iterate over all check nodes, and process variables in strings
            XmlNodeList checkNodes = checks.SelectNodes("/*/*/check");
            foreach (XmlNode n in checkNodes)
            {
                bool includeNode = false;

                // iterate over all child nodes
                XmlNodeList childNodes = n.SelectNodes("*");
                XmlNode descNode = null;
                XmlNode affNode = null;
                XmlNode recNode = null;
                foreach (XmlNode child in childNodes)
                {
                   
                    if (child.Name.CompareTo("description") == 0)
                                descNode = child;
                    if (child.Name.CompareTo("affected") == 0)
                            affNode = child;
                    if (child.Name.CompareTo("recommendation") == 0)
                            recNode = child;
                    // find current check by <id>, .. <check><id>

                    if (child.Name.CompareTo("id") == 0)
                    {
                        if (dp.HasId( child.InnerText.Trim()))
                        {
                            includeNode = true;
                        }
                       
                    }

                }

                // handle affected vars
                if ((affNode != null) && (includeNode == true))
                {
                        foreach (KeyValuePair<string, string> kv in dp.AffectedSystemVars)
                        {

                            affNode.InnerXml =
                                affNode.InnerXml.Replace(String.Format("${0}",kv.Key),SecurityElement.Escape(kv.Value));
                            
                        }
                    
                }

                // handle description vars
                if ((descNode != null) && (includeNode == true))
                {
                    foreach (KeyValuePair<string, string> kv in dp.DescriptionVars)
                    {

                        descNode.InnerXml =
                            descNode.InnerXml.Replace(String.Format("${0}",kv.Key),SecurityElement.Escape(kv.Value));
                        
                    }

                }

                // handle recommendation vars
                if ((recNode != null) && (includeNode == true))
                {
                    foreach (KeyValuePair<string, string> kv in dp.DescriptionVars)
                    {

                        recNode.InnerXml =
                            recNode.InnerXml.Replace(String.Format("${0}",kv.Key),SecurityElement.Escape(kv.Value));

                    }

                }

                
            }

        }
    }
}
