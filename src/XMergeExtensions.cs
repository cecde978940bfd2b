/*
 * Merges one XML tree into another in place, pairing child elements by name alone through XEquals
 * and recursing into each pair, while unmatched children are appended.
 */
using System.Linq;
using System.Xml.Linq;

namespace MODManager_v3 {
    public static class XMergeExtensions {
        public static bool XEquals(this XElement element, XElement other) {
            bool rValue = false;
            if (rValue = (element.Name == other.Name)) {
                rValue = true;
            }
            return rValue;
        }

        public static void XMerge(this XElement element, XElement other) {
            foreach (var otherElement in other.Elements()) {
                // The target's children are re-read on each pass, so a later source sibling with
                // the same name merges into one appended earlier.
                var match = element.Elements().FirstOrDefault(e => e.XEquals(otherElement));
                if (match != null) {
                    match.XMerge(otherElement);
                } else {
                    if (otherElement.HasElements) {
                        // The copy starts with the attributes only and is then merged, so its
                        // children go through the same name matching.
                        var el = new XElement(otherElement.Name, otherElement.Attributes());
                        el.XMerge(otherElement);
                        element.Add(el);
                    } else {
                        element.Add(otherElement);
                    }
                }
            }
        }
    }
}
