/*
 * Converts a Windows Workflow XAML document into a JSON tree, writing one object per activity
 * element. Write recurses through the elements and writes the activity type, an optional clr
 * namespace, the display name and the name. It then writes attributes as "arguments", declared
 * variables as "variables", property elements as "options" and the remaining child elements as
 * "children". Design-time and XAML-infrastructure names are filtered out by the IncludeInOutput
 * overloads. Values pass through Decode, which turns bracketed Visual Basic expressions into
 * JavaScript with a "javascript:" prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using update.Lib.Web.Json;

namespace update.Lib.Workflows
{
    public static class WorkflowTools
    {
        /// <summary>
        /// These namespaces are filtered out of arguments, options and children. XamlNamespace can
        /// be used here although it is declared below, because a const is resolved at compile time.
        /// </summary>
        private static readonly HashSet<string> _excludedNamespaces = new HashSet<string>
        {
            "http://schemas.microsoft.com/netfx/2009/xaml/activities/presentation",
            "http://schemas.microsoft.com/netfx/2010/xaml/activities/presentation",
            "http://schemas.openxmlformats.org/markup-compatibility/2006",
            "http://schemas.microsoft.com/netfx/2010/xaml/activities/debugger",
            WorkflowTools.XamlNamespace,
            "http://www.w3.org/2000/xmlns/",
            "clr-namespace:Microsoft.VisualBasic.Activities;assembly=System.Activities",
            "clr-namespace:System.Activities.Debugger;assembly=System.Activities"
        };

        /// <summary>
        /// "xmlns" catches the default namespace declaration, which is an unqualified attribute,
        /// while prefixed declarations fall under the xmlns namespace above. DisplayName is written
        /// separately as displayName.
        /// </summary>
        private static readonly HashSet<string> _excludedAttributeNames = new HashSet<string>
        {
            "xmlns",
            "DisplayName",
        };

        private static readonly HashSet<string> _excludedElementNames = new HashSet<string>
        {
            "TextExpression.NamespacesForImplementation",
            "TextExpression.ReferencesForImplementation",
        };

        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static void ToJson(XmlReader reader, IJsonWriter writer)
        {
            // The whole document is loaded into memory, and nothing is written if it has no root.
            var document = XDocument.Load(reader);

            var root = document.Root;
            if (root == null)
            {
                return;
            }

            Write(root, writer);
        }

        private static void Write(XElement element, IJsonWriter writer)
        {
            var attributes = element.Attributes();
            var displayName = attributes.Where(attr => attr.Name.LocalName == "DisplayName").Select(attr => attr.Value).FirstOrDefault();
            // When x:Class is present it supplies the name, and only its last dot-separated
            // segment is kept, so "Flows.Orders.Approve" gives "Approve".
            var @class = attributes.Where(attr => attr.Name.LocalName == "Class").Select(attr => attr.Value).FirstOrDefault();

            var elementName = element.Name.LocalName;
            var name = @class;
            if (name == null)
            {
                name = elementName;
            }
            else
            {
                var dot = name.LastIndexOf(".");
                if (dot >= 0)
                {
                    name = name.Substring(dot + 1);
                }
            }

            // A property element may carry either prefix: the element's own name, as in
            // "Sequence.Variables", or the class-derived name, as in "Approve.Foo" on a root whose
            // x:Class ends in Approve.
            var propertyPrefix = elementName + ".";
            var alternatePropertyPrefix = name + ".";

            writer.WriteObjectStart();

            writer.WritePropertyName("type");
            writer.Write(elementName);

            var @namespace = element.Name.NamespaceName;
            // Only clr-namespace URIs are written, without their scheme, so
            // "clr-namespace:Flows.Steps;assembly=Flows" gives "Flows.Steps;assembly=Flows".
            if (@namespace.StartsWith("clr-namespace:"))
            {
                @namespace = @namespace.Substring("clr-namespace:".Length);
                writer.WritePropertyName("namespace");
                writer.Write(@namespace);
            }

            if (displayName != null)
            {
                writer.WritePropertyName("displayName");
                writer.Write(displayName);
            }

            if (name != null)
            {
                writer.WritePropertyName("name");
                writer.Write(name);
            }

            // The filter is deferred, so attributes and nodes are evaluated again each time they
            // are enumerated below.
            attributes = attributes.Where(IncludeInOutput);
            Func<string, string> stripPrefix = s =>
            {
                if (s == null)
                {
                    return null;
                }

                if (s.StartsWith(propertyPrefix))
                {
                    return s.Substring(propertyPrefix.Length);
                }

                if (s.StartsWith(alternatePropertyPrefix))
                {
                    return s.Substring(alternatePropertyPrefix.Length);
                }

                return s;
            };

            var nodes = element.Elements().Where(n => (n.Name.LocalName.StartsWith(propertyPrefix) || n.Name.LocalName.StartsWith(alternatePropertyPrefix)) && IncludeInOutput(n));
            // "arguments" is written whenever there are attributes or property elements, even if
            // it ends up empty. "variables" and "options" are written only inside this branch.
            if (attributes.Any() || nodes.Any())
            {
                writer.WritePropertyName("arguments");
                writer.WriteObjectStart();

                foreach (var attribute in attributes)
                {
                    var propertyName = stripPrefix(attribute.Name.LocalName);

                    writer.WritePropertyName(propertyName);

                    WriteValue(attribute, writer);
                }

                // The arguments object is closed first, so variables and options become sibling
                // properties of the activity object.
                writer.WriteObjectEnd();
                var variablesNode = nodes.FirstOrDefault(n => stripPrefix(n.Name.LocalName) == "Variables");
                if (variablesNode != null)
                {
                    writer.WritePropertyName("variables");
                    writer.WriteObjectStart();

                    // Only Variable elements in the same namespace as the Variables element are
                    // read.
                    foreach (var variable in variablesNode.Elements(variablesNode.Name.Namespace + "Variable"))
                    {
                        var nameAttribute = variable.Attribute("Name");
                        var valueAttribute = variable.Attribute("Value");
                        var variableDefaultValue = variable.Attribute("Default");

                        Assumes.NotNull(nameAttribute);

                        writer.WritePropertyName(nameAttribute.Value);

                        // Value takes precedence over Default. A missing attribute or "{x:Null}"
                        // falls through, and JSON null is written when neither gives a value.
                        if (valueAttribute != null && valueAttribute.Value != "{x:Null}")
                        {
                            writer.Write(Decode(valueAttribute.Value));
                        }
                        else if (variableDefaultValue != null && variableDefaultValue.Value != "{x:Null}")
                        {
                            writer.Write(Decode(variableDefaultValue.Value));
                        }
                        else
                        {
                            writer.WriteNull();
                        }
                    }

                    writer.WriteObjectEnd();
                }

                writer.WritePropertyName("options");
                writer.WriteObjectStart();

                foreach (var node in nodes)
                {
                    var propertyName = stripPrefix(node.Name.LocalName);

                    // Variables has already been written above, so it is skipped here.
                    if (propertyName == "Variables")
                    {
                        continue;
                    }

                    writer.WritePropertyName(propertyName);

                    WriteValue(node, writer);
                }

                writer.WriteObjectEnd();
            }

            var children = element.Elements();
            // The test is made before filtering, so "children" can be an empty array when every
            // child is excluded or is a property element.
            if (children.Any())
            {
                writer.WritePropertyName("children");
                writer.WriteArrayStart();

                foreach (var child in children.Where(IncludeInOutput))
                {
                    if (child.Name.LocalName.StartsWith(propertyPrefix) || child.Name.LocalName.StartsWith(alternatePropertyPrefix))
                    {
                        continue;
                    }

                    Write(child, writer);
                }

                writer.WriteArrayEnd();
            }

            writer.WriteObjectEnd();
        }


        private static void WriteValue(XAttribute node, IJsonWriter writer)
        {
            var value = node.Value;

            // "{x:Null}" is the XAML null markup, so it becomes JSON null rather than a string.
            if (value == "{x:Null}")
            {
                writer.WriteNull();
            }
            else
            {
                writer.Write(Decode(value));
            }
        }

        private static void WriteValue(XElement node, IJsonWriter writer)
        {
            // Only the first child element is used. OutArgument text is decoded without the
            // javascript: prefix, InArgument and Literal are unwrapped by recursion, and any other
            // element is written as a nested activity object.
            if (node.HasElements)
            {
                var child = node.Elements().FirstOrDefault();
                if (child == null)
                {
                    writer.WriteNull();

                    return;
                }

                switch (child.Name.LocalName)
                {
                    case "OutArgument":

                        var value1 = child.Value;

                        if (value1 == "{x:Null}")
                        {
                            writer.WriteNull();
                        }
                        else
                        {
                            writer.Write(Decode(value1, false));
                        }
                        break;

                    case "InArgument":

                        WriteValue(child, writer);
                        break;

                    case "Literal":

                        WriteValue(child, writer);
                        break;

                    default:

                        Write(child, writer);
                        break;
                }
            }
            else
            {
                // An element without child elements has its text decoded the same way as an
                // attribute value.
                var value = node.Value;

                if (value == "{x:Null}")
                {
                    writer.WriteNull();
                }
                else
                {
                    writer.Write(Decode(value));
                }
            }
        }


        private static bool IncludeInOutput(XAttribute node)
        {
            var name = node.Name;
            // Unprefixed attributes have an empty namespace, so only the name list can exclude
            // them.
            if (_excludedNamespaces.Contains(name.NamespaceName))
            {
                return false;
            }

            if (_excludedAttributeNames.Contains(name.LocalName))
            {
                return false;
            }

            return true;
        }

        private static bool IncludeInOutput(XElement node)
        {
            var name = node.Name;
            if (_excludedNamespaces.Contains(name.NamespaceName))
            {
                return false;
            }

            if (_excludedElementNames.Contains(name.LocalName))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Example: "[x &lt;&gt; 5]" loses its brackets and becomes "javascript:x != 5", or "x !=
        /// 5" when autoAddScript is false. A bracketed, quoted "javascript:..." string keeps its
        /// prefix and loses its quotes.
        /// </summary>
        static string Decode(string value, bool autoAddScript = true)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // "{}" is the XAML escape for a literal value that starts with a brace, and it is
            // removed here.
            if (value.StartsWith("{}"))
            {
                value = value.Substring(2);
            }

            // Square brackets mark a Visual Basic expression. Values without them only pass
            // through VisualBasicToJavascript.
            var array = value.StartsWith("[") && value.EndsWith("]");
            if (array)
            {
                value = value.Substring(1, value.Length - 2);

                if (value.StartsWith("\"javascript:") && value.EndsWith("\""))
                {
                    value = value.Substring(1, value.Length - 2);
                }

                if (autoAddScript && !value.StartsWith("javascript:"))
                {
                    return "javascript:" + VisualBasicToJavascript(value);
                }
            }

            return VisualBasicToJavascript(value);
        }
        private static string VisualBasicToJavascript(string value)
        {
            // A Visual Basic doubled quote becomes an escaped quote, so say ""hi"" becomes say
            // \"hi\".
            value = value.Replace("\"\"", @"\""");

            if (value.StartsWith("%["))
            {
                value = value.Remove(0, 1);
            }

            // Only a leading "Not " is converted, so "Not done" becomes "!done", while a Not later
            // in the expression is left as it is.
            if (value.StartsWith("Not "))
            {
                value = "!" + value.Substring(4);
            }

            // These checks need the whole value to match, so True inside a larger expression stays
            // unchanged.
            if (value == "String.Empty")
            {
                return String.Empty;
            }

            if (value == "False")
            {
                return "false";
            }

            if (value == "True")
            {
                return "true";
            }

            // Every <> becomes !=, including any inside string literals.
            value = value.Replace("<>", "!=");

            return value;
        }
    }
}
