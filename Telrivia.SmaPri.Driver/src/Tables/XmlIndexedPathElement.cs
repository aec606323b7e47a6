/*
 * Builds an XML tree from path/value pairs and writes it as indented text. Each Add walks the path
 * from the root, creating one child per distinct step in first-seen order, so "input[2]" and
 * "input[3]" become separate siblings named "input". The walk ends either by adding an attribute
 * or by setting the text of the last element. write then emits the elements recursively, with two
 * more spaces per level, escaping attribute values and text.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace Telrivia.SmaPri.Driver.Tables
{
    /// <summary>
    /// "/response/format[0]/input[2]/@name" のようなパスと値から組み立てる XML 要素です。
    /// "[n]" は同名の兄弟要素の番号、"@x" は属性、"@" のない最後の名前は要素のテキストを表します。
    /// </summary>
    internal class XmlIndexedPathElement
    {
        private string mName;
        private string mText;
        private List<KeyValuePair<string, string>> mAttributes = new List<KeyValuePair<string, string>>();
        private List<XmlIndexedPathElement> mChildren = new List<XmlIndexedPathElement>();
        /// <summary>
        /// Keyed by the whole step including any "[n]", so a repeated step reuses its child, while
        /// mChildren keeps the output order.
        /// </summary>
        private Dictionary<string, XmlIndexedPathElement> mChildrenByStep = new Dictionary<string, XmlIndexedPathElement>();

        /// <param name="path">ルート要素のパス (例: "/response")</param>
        public XmlIndexedPathElement(string path)
        {
            // Only leading slashes are removed; "/response" gives the name "response".
            mName = path.TrimStart('/');
        }

        /// <summary>
        /// ルート要素からのパスに値を設定します。
        /// </summary>
        public void Add(string path, string value)
        {
            string[] steps = path.TrimStart('/').Split('/');
            // The first step must be the root's own name, so a root made from "/response" accepts
            // "/response/format[0]/@id"; any other first step throws ArgumentException.
            if (steps[0] != mName)
            {
                throw new ArgumentException(path, "path");
            }
            XmlIndexedPathElement element = this;
            for (int i = 1; i < steps.Length; i++)
            {
                string step = steps[i];
                // An attribute step ends the walk, and any steps after it are ignored;
                // "/response/format[0]/input[2]/@name" goes root, format, input, then adds
                // attribute name. A repeated attribute is appended again, not replaced.
                if (step.StartsWith("@", StringComparison.Ordinal))
                {
                    element.mAttributes.Add(new KeyValuePair<string, string>(step.Substring(1), value));
                    return;
                }
                XmlIndexedPathElement child;
                if (!element.mChildrenByStep.TryGetValue(step, out child))
                {
                    int bracket = step.IndexOf('[');
                    // The "[n]" part is dropped from the element name; the number only keys the
                    // lookup and is never parsed.
                    child = new XmlIndexedPathElement(bracket < 0 ? step : step.Substring(0, bracket));
                    element.mChildrenByStep.Add(step, child);
                    element.mChildren.Add(child);
                }
                element = child;
            }
            // Reached only when the path has no attribute step; adding the same path again
            // overwrites the text.
            element.mText = value;
        }

        /// <summary>
        /// 要素を XML として書き出します。
        /// </summary>
        public void write(StringBuilder buffer, string indent)
        {
            buffer.Append(indent).Append('<').Append(mName);
            foreach (KeyValuePair<string, string> attribute in mAttributes)
            {
                buffer.Append(' ').Append(attribute.Key).Append("=\"").Append(SecurityElement.Escape(attribute.Value)).Append('"');
            }
            // Self-closing only when there are no children and the text is null; empty text still
            // gives an open and a close tag.
            if (mChildren.Count == 0 && mText == null)
            {
                buffer.Append(" />\n");
                return;
            }
            buffer.Append('>').Append(SecurityElement.Escape(mText ?? string.Empty));
            if (mChildren.Count > 0)
            {
                buffer.Append('\n');
                foreach (XmlIndexedPathElement child in mChildren)
                {
                    child.write(buffer, indent + "  ");
                }
                // Indents the closing tag to line up with the opening tag when the children were
                // written on their own lines.
                buffer.Append(indent);
            }
            buffer.Append("</").Append(mName).Append(">\n");
        }
    }
}
