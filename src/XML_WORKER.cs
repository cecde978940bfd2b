/*
 * Loads, repairs, edits and saves the XML files of mods, such as modDesc.xml and the storeData
 * part of item files. XML_Document turns raw bytes into text, choosing UTF-8 or code page 1251,
 * then parses it. On an XmlException it applies small text repairs and reparses until the document
 * loads or the repair gives up. MODDESC and MODEDITOR wrap an XML_Document and expose typed
 * get/set properties that read elements and attributes and create missing ones on write, so edits
 * land in the shared in-memory tree until Save_Document or Save_ModDesc writes it into a zip
 * archive or a folder. Text with per-language child elements goes through CelectedTag, which picks
 * one language by priority.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Media;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using static MODManager_v3.L10N;

namespace MODManager_v3
{
    /// <summary>
    /// Groups a static loader and language selector, an instance Save, and nested classes that each
    /// wrap one parsed document.
    /// </summary>
    public class XML_WORKER
    {
        /// <summary>
        /// Loads a file with the shared GLOBAL.LoadOptions_. Any failure, whether a missing file or
        /// bad XML, is logged by message only and gives null, so callers must check the result.
        /// </summary>
        public static XDocument ReadXML(string path)
        {
            try
            {
                return XDocument.Load(path, GLOBAL.LoadOptions_);
            }
            catch (Exception ex)
            {
                GLOBAL.Logger_.Error(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Выбор валидного тага по приоритету
        /// </summary>
        public static XElement CelectedTag(XElement xElement, string tag, XDocument Document)
        {
            // When the element has child elements, they are treated as per-language variants such
            // as <title><en>..</en><de>..</de></title>. With no children the element is plain text
            // and is returned as is at the end.
            IEnumerable<XElement> IELang = xElement.Elements();//Теги с похожим описанием
            if (IELang.Count() > 0)
            {
                List<string> Lang = new List<string>();
                foreach (XElement xe in IELang)
                {
                    string code = xe.Name.LocalName;
                    // A child whose name matches the first entry of GLOBAL.LangPriority_, ignoring
                    // case, wins at once. With priority "de" and children en, de, the de child is
                    // returned without looking further.
                    if (string.Compare(code, GLOBAL.LangPriority_[0], StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // The result is looked up again under the first <tag> child of the root,
                        // not under xElement itself, so the two agree only when xElement is that
                        // first child.
                        return Document.Root.Element(tag).Element(code);
                    }
                    else if (code.Length == 2) { Lang.Add(code); }
                }
                // Only two-letter child names become candidates. Get_PrioritiLanguage picks one of
                // them and that child is returned; a code with no matching child makes Element
                // return null.
                string priorityCode = SHARED_FUNCTIONS.Get_PrioritiLanguage(Lang);
                return Document.Root.Element(tag).Element(priorityCode);
            }
            return xElement;
        }

        /// <summary>
        /// Выбор валидного тага по приоритету
        /// </summary>
        public static XElement CelectedTag(XElement xElement, string tag, XElement Document)
        {
            // Same selection as the XDocument overload, but the <tag> child is found directly
            // under the given container, which MODEDITOR passes as its storeData element.
            IEnumerable<XElement> IELang = xElement.Elements();//Теги с похожим описанием
            if (IELang.Count() > 0)
            {
                List<string> Lang = new List<string>();
                foreach (XElement xe in IELang)
                {
                    string code = xe.Name.LocalName;
                    if (string.Compare(code, GLOBAL.LangPriority_[0], StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return Document.Element(tag).Element(code);
                    }
                    else if (code.Length == 2) { Lang.Add(code); }
                }
                string priorityCode = SHARED_FUNCTIONS.Get_PrioritiLanguage(Lang);
                return Document.Element(tag).Element(priorityCode);
            }
            return xElement;
        }

        /// <summary>
        /// Сохранить Xml
        /// </summary>
        /// <returns></returns>
        public bool Save(XDocument document, string path)
        {
            // Creates the target folder when it is missing, then writes the document. Any failure
            // is logged and reported as false rather than thrown.
            try
            {
                if (!FILE_WORKER.ExistsDirectory(Path.GetDirectoryName(path)))
                {
                    FILE_WORKER.CreateDirectory(Path.GetDirectoryName(path));
                }
                document.Save(path); return true;
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Holds one document both as text and as an XDocument. The byte constructor decodes, trims
        /// and parses with repair; the XDocument constructor copies the given tree and leaves
        /// TxtDocument unset.
        /// </summary>
        public class XML_Document
        {
            /// <summary>
            /// Null when parsing and every repair failed; the save methods then log and return
            /// false.
            /// </summary>
            public XDocument Document { get; set; }

            /// <summary>
            /// Decoded text; after a successful repair it holds the repaired text instead.
            /// </summary>
            public string TxtDocument { get; set; }

            /// <summary>
            /// Set by ValidationEncoding: UTF8 on the UTF-8 paths, ASCII whenever the fallback
            /// decoder was used.
            /// </summary>
            public Encoding EncodingAs { get; set; }

            /// <summary>
            /// True when the bytes broke UTF-8 rules and were decoded with code page 1251.
            /// </summary>
            public bool ErrorEncoding { get; set; }

            /// <summary>
            /// True once the first parse threw an XmlException, whether or not the repair later
            /// succeeded.
            /// </summary>
            public bool ErrorFound { get; set; }

            //Устранение ошибков с Xml-Document
            //If "&" in the file and its name is still deleted-"&amp;"

            readonly string IdThread = Thread.CurrentThread.ManagedThreadId.ToString();
            /// <summary>
            /// Messages of the XmlExceptions that led to a repair attempt, in the order XmlDoctor
            /// saw them. The message that ends the loop is not added.
            /// </summary>
            public List<string> ListXmlExceptionMessage { get; set; } = new List<string>();
            /// <summary>
            /// Compared with each new exception message in TesterXmlRepair; a match ends the
            /// repair.
            /// </summary>
            string OldExceptionMessage { get; set; } = "";

            /// <summary>
            /// Protect is reset before LoadTxtAsXml runs, because the repair loop counts its passes
            /// in it.
            /// </summary>
            public XML_Document(byte[] _byteDocument)
            {
                TxtDocument = ValidationEncoding(_byteDocument).Trim();
                Protect = 0;//Устранение бесконечного цикла
                Document = LoadTxtAsXml(TxtDocument);
            }
            /// <summary>
            /// new XDocument(other) makes a deep copy, so later edits here do not touch the
            /// caller's tree.
            /// </summary>
            public XML_Document(XDocument _byteDocument)
            {
                Protect = 0; //Устранение бесконечного цикла
                Document = new XDocument(_byteDocument);
            }
            /// <summary>
            /// Returns the decoded text and sets EncodingAs and ErrorEncoding as side effects.
            /// </summary>
            private string ValidationEncoding(byte[] _byteDocument)
            {
                try
                {
                    // A UTF-8 byte order mark is skipped and the rest is decoded as UTF-8. A file
                    // of exactly the three mark bytes fails this test and goes through the scan
                    // below, where the mark passes as one three-byte sequence.
                    if (_byteDocument.Length > 2 && _byteDocument[0] == 0xef && _byteDocument[1] == 0xbb && _byteDocument[2] == 0xbf && _byteDocument.Length != 3)
                    {
                        EncodingAs = Encoding.UTF8; return Encoding.UTF8.GetString(_byteDocument, 3, _byteDocument.Length - 3);
                    }
                    // Without a mark, the bytes are checked against UTF-8 sequence rules. The
                    // first invalid sequence switches the whole file to code page 1251 and sets
                    // ErrorEncoding. Bytes below 128 pass unchecked; a lead byte at the very end
                    // fails its length test.
                    for (int i = 0; i < _byteDocument.Length; i++)
                    {
                        if (_byteDocument[i] > 127)
                        {
                            // A lead byte of the form 110xxxxx opens a two-byte sequence: the next
                            // byte must be a 10xxxxxx continuation, and ++i steps over it. For
                            // example 0xC3 then 0xA9 passes, while 0xC3 then 0x41 fails.
                            if (_byteDocument[i] >> 5 == 6)
                            {
                                if (i > _byteDocument.Length - 2 || _byteDocument[i + 1] >> 6 != 2)
                                {
                                    ErrorEncoding = true;
                                    EncodingAs = Encoding.ASCII;
                                    return Encoding.GetEncoding(1251).GetString(_byteDocument);
                                }
                                ++i;
                            }
                            else if (_byteDocument[i] >> 4 == 14)
                            {
                                // A lead byte of the form 1110xxxx opens a three-byte sequence;
                                // both following bytes must be continuations, and i moves past
                                // them.
                                if (i > _byteDocument.Length - 3 || _byteDocument[i + 1] >> 6 != 2 || _byteDocument[i + 2] >> 6 != 2)
                                {
                                    ErrorEncoding = true;
                                    EncodingAs = Encoding.ASCII;
                                    return Encoding.GetEncoding(1251).GetString(_byteDocument);
                                }
                                i += 2;
                            }
                            else if (_byteDocument[i] >> 3 == 30)
                            {
                                // A lead byte of the form 11110xxx opens a four-byte sequence with
                                // three continuations.
                                if (i > _byteDocument.Length - 4 || _byteDocument[i + 1] >> 6 != 2 || _byteDocument[i + 2] >> 6 != 2 || _byteDocument[i + 3] >> 6 != 2)
                                {
                                    ErrorEncoding = true;
                                    EncodingAs = Encoding.ASCII;
                                    return Encoding.GetEncoding(1251).GetString(_byteDocument);
                                }
                                i += 3;
                            }
                            else
                            {
                                // Any other byte above 127, such as a stray continuation byte, is
                                // invalid on its own.
                                ErrorEncoding = true;
                                EncodingAs = Encoding.ASCII;
                                return Encoding.GetEncoding(1251).GetString(_byteDocument);
                            }
                        }
                    }
                }
                catch (Exception ex) { GLOBAL.Logger_.Error($"(ID{IdThread}){ex.Message}"); }
                // Reached when the scan passes, pure ASCII included, or when it threw; the whole
                // array is then decoded as UTF-8.
                EncodingAs = Encoding.UTF8;
                return Encoding.UTF8.GetString(_byteDocument);
            }
            /// <summary>
            /// First plain parse. Only an XmlException starts the repair path; other exceptions go
            /// on to the constructor's caller.
            /// </summary>
            private XDocument LoadTxtAsXml(string _TxtDocument)
            {
                try
                {
                    return XDocument.Load(new StringReader(_TxtDocument), GLOBAL.LoadOptions_);
                }
                catch (XmlException ex)
                {
                    GLOBAL.Logger_.Info($"(ID{IdThread}) Attempt to correct the document >>" + Environment.NewLine + ex.Message);
                    ErrorFound = true;
                    return TesterXmlRepair(_TxtDocument);
                }
            }

            /// <summary>
            /// Counts repair passes. TesterXmlRepair gives up once it reaches 30, which bounds the
            /// mutual recursion with XmlDoctor.
            /// </summary>
            int Protect { get; set; }

            /// <summary>
            /// Each pass reparses the given text. Success keeps the repaired text in TxtDocument;
            /// failure either ends the repair with null or hands the exception to XmlDoctor, which
            /// edits the text and calls back here.
            /// </summary>
            private XDocument TesterXmlRepair(string _TxtDocument)
            {
                try
                {
                    var _Document = XDocument.Load(new StringReader(_TxtDocument), GLOBAL.LoadOptions_);
                    GLOBAL.Logger_.Info($"(ID{IdThread}) Document has been fixed!");
                    TxtDocument = _TxtDocument;
                    return _Document;
                }
                catch (XmlException ex)
                {
                    // Protect starts at 0 and grows by one per failed pass, so XmlDoctor runs at
                    // most 30 times before null is returned.
                    if (ex.Message == OldExceptionMessage || Protect == 30)
                    {
                        GLOBAL.Logger_.Warn($"(ID{IdThread}) Failed to fix the document!");
                        return null;
                    }
                    Protect++;
                    return XmlDoctor(_TxtDocument, ex);
                }
            }
            /// <summary>
            /// Chooses a repair by the name of the System.Xml method found in the exception's stack
            /// trace. Every branch feeds its result back to TesterXmlRepair.
            /// </summary>
            private XDocument XmlDoctor(string _TxtDocument, XmlException ex)
            {
                try
                {
                    // Recorded before the branch is chosen, so the list also holds messages whose
                    // repair changed nothing.
                    ListXmlExceptionMessage.Add(ex.Message);

                    // Trace names map to fixes: HandleEntityReference to ParseEntityName,
                    // ThrowExpectingWhitespace to inserting a space, and ParseCDataOrComment to
                    // stripping one-line comments. Any other error resubmits the text unchanged,
                    // so it fails the same way and only counts toward the limit of 30.
                    if (ex.StackTrace.IndexOf ("HandleEntityReference") != -1)
                        return TesterXmlRepair(ParseEntityName(_TxtDocument, ex.LineNumber, ex.LinePosition));
                    else
                    if (ex.StackTrace.IndexOf("ThrowExpectingWhitespace") != -1)
                        return TesterXmlRepair(ThrowExpectingWhitespace(_TxtDocument, ex.LineNumber, ex.LinePosition));
                    else
                    if (ex.StackTrace.IndexOf("ParseCDataOrComment") != -1)
                        return TesterXmlRepair(ParseCDataOrComment(_TxtDocument));
                    else
                        return TesterXmlRepair(_TxtDocument);
                }
                catch (Exception e)
                { GLOBAL.Logger_.Error($"(ID{IdThread}) {e.Message}"); return TesterXmlRepair(_TxtDocument); }
                
            }
            /// <summary>
            /// Исправляет '&'
            /// </summary>
            private string ParseEntityName(string textDoc, long lineNumber, long linePosition)
            {
                try
                {
                    // Lines are split on '\n' only, so a '\r' stays at the end of each line and
                    // comes back when the lines are joined. lineNumber is the 1-based value from
                    // the XmlException.
                    var lines = textDoc.Split(new string[] { "\n" }, StringSplitOptions.None);
                    string lineContent = lines[lineNumber - 1];

                    // Default replacement: a space, used when the fallback character is not '<'.
                    string temp = " ";
                    // The first '&' on the reported line that starts no valid entity is replaced,
                    // and that is not necessarily the one at linePosition. For example, "<a>Tom &
                    // Jerry</a>" becomes "<a>Tom &amp; Jerry</a>". A '&' in column 0 fails this test.
                    int index = Regex.Match(lineContent, "&(?!(?:amp|lt|gt|quot|apos|#[0-9]+|#x[0-9a-fA-F]+);)").Index;
                    if (index > 0) temp = "&amp;";
                    else
                    {
                        // With no '&' past column 0, the character at linePosition - 2 is
                        // replaced. It becomes "&lt;" when it is '<' and a space otherwise.
                        // Position 7 gives index 5. A position below 2 throws, and the text comes
                        // back unchanged.
                        index = Convert.ToInt32(linePosition) - 2;
                        if (lineContent[index] == '<') //Исправляет '<'
                            temp = "&lt;";
                    }
                    // Exactly one character at index is swapped for temp, so each pass fixes one
                    // spot and the next parse reports the next error.
                    lineContent = lineContent.Substring(0, index) + temp + lineContent.Substring(index + 1);
                    lines[lineNumber - 1] = lineContent;
                    return String.Join("\n", lines);
                }
                catch (Exception ex) { GLOBAL.Logger_.Error($"(ID{IdThread}) {ex.Message}"); return textDoc; }
            }

            /// <summary>
            /// Inserts one space before the character at the reported 1-based position. For &lt;a
            /// b="1"c="2"&gt; with position 9, the space goes in at index 8, giving &lt;a b="1"
            /// c="2"&gt;. A line or position out of range is logged and the text comes back
            /// unchanged, which only uses up a pass.
            /// </summary>
            private string ThrowExpectingWhitespace(String textDoc, int lineNumber, int linePosition)
            {
                try
                {
                    string[] lines = textDoc.Split('\n');
                    string lineContent = lines[lineNumber - 1];
                    lines[lineNumber - 1] = lineContent.Insert(linePosition - 1, " ");
                    return String.Join("\n", lines);
                }
                catch (Exception ex) { GLOBAL.Logger_.Error($"(ID{IdThread}) {ex.Message}"); return textDoc; }
            }
            /// <summary>
            /// Исключает комментарии в <!-- -->
            /// https://regex101.com/r/kP0yH5/1 
            /// </summary>
            private string ParseCDataOrComment(string textDoc)
            {
                try
                {
                    // The pattern is lazy, and '.' does not match a newline. On one line, each
                    // comment is removed up to its own "-->", so markup between two comments stays.
                    // Comments spanning several lines are left alone.
                    Regex regex = new Regex("<!--.+?-->");
                    // The whole document is scanned, not only the reported line, so every one-line
                    // comment is deleted, well-formed ones included; TxtDocument and the tree keep
                    // the stripped text.
                    return regex.Replace(textDoc, "");
                }
                catch (Exception ex) { GLOBAL.Logger_.Error($"(ID{IdThread}) {ex.Message}"); return textDoc; }
            }

            #region Методы Save_Document
            /// <summary>
            /// Сохраняет zip или xml файл. Если файл zip то ModDesc не нужен
            /// </summary>
            public bool Save_Document(TYPE.ModTYPE ModTYPE, string ModPath, string ModDesc)
            {
                // Saves the document this object holds; DocSave decides between the zip and folder
                // cases.
                return DocSave(ModTYPE, ModPath, ModDesc, Document);
            }

            /// <summary>
            /// Сохраняет zip или xml файл. Если файл zip то ModDesc не нужен
            /// </summary>
            public bool Save_Document(TYPE.ModTYPE ModTYPE, string ModPath, string ModDesc, XDocument doc)
            {
                // Saves a caller-supplied tree through the same path, leaving Document untouched.
                return DocSave(ModTYPE, ModPath, ModDesc, doc);
            }

            /// <summary>
            /// Используется ТОЛЬКО для изменения modDesc.xml в активированных модах
            /// </summary>
            public bool Save_ModDesc(TYPE.ModTYPE ModTYPE_, string ModPath_)
            {
                // Uses modDesc.xml as the entry or file name inside the mod, whether zipped or a
                // folder.
                return DocSave(ModTYPE_, ModPath_, "modDesc.xml", Document);
            }
            /// <summary>
            /// A null tree is logged and gives false. Zip mods get the text from ToString with
            /// every "&amp;gt;" turned back into '&gt;', encoded as UTF-8 without a byte order mark
            /// and passed to ZIP_WORKER.ZipUpdate as entry ModDesc. Folder mods save the tree
            /// itself to ModPath\ModDesc through FILE_WORKER_, so the "&amp;gt;" change applies
            /// only to zips.
            /// </summary>
            private bool DocSave(TYPE.ModTYPE ModTYPE, string ModPath, string ModDesc, XDocument doc)
            {
                try
                {
                    if (doc != null)
                    {
                        // The replacement covers the whole text, attribute values included.
                        string txtDocument = doc.ToString().Replace("&gt;", ">");

                        if (ModTYPE == TYPE.ModTYPE.ZIP) //Сохранить Zip
                        {
                            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(txtDocument)))
                            {
                                ms.Seek(0, System.IO.SeekOrigin.Begin);//Перемещает позицию в этом потоке на начало потока.
                                return ZIP_WORKER.ZipUpdate(ModPath, ModDesc, ms);
                            }
                        }
                        else //Сохранить Directory
                        {
                            return GLOBAL.FILE_WORKER_.SaveXDocument(doc, Path.Combine(ModPath, ModDesc));
                        }
                    }
                    else { GLOBAL.Logger_.Error("Save Document Error: == null"); return false; }
                }
                catch (Exception ex)
                {
                    GLOBAL.Logger_.Error(ex.Message); return false;
                }
            }
            #endregion
        }

        /// <summary>
        /// Typed access to a modDesc.xml tree. Every property reads and writes the tree held by
        /// XML_Document_class, so changes appear in that object's Document and are saved through
        /// it. Most getters give an empty value when the element is missing, and most setters
        /// create the element at the end of the root first.
        /// </summary>
        public class MODDESC
        {
            #region Внутренний класс

            /// <summary>
            /// One &lt;brand name title image&gt; entry, with its picture loaded on demand.
            /// </summary>
            public class BRENDS
            {
                public BitmapImage BitmapImage { get; set; }

                public string Name { get; set; } = "";
                public string Title { get; set; } = "";
                public string Image { get; set; } = "";

                /// <summary>
                /// All three attributes are required: First throws when one is missing, and the
                /// catch turns that into null after logging, so callers get null instead of an
                /// exception.
                /// </summary>
                public BRENDS SetData(XElement xe)
                {
                    try
                    {
                        var query_ = xe.Attributes();
                        Name = query_.First(t => t.Name == "name").Value;
                        Title = query_.First(t => t.Name == "title").Value;
                        Image = query_.First(t => t.Name == "image").Value;
                        return this;
                    }
                    catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); return null; }
                }

                /// <summary>
                /// Loads the picture named by Image for the given mod into BitmapImage through
                /// GLOBAL.IMAGE_CONVERTER_. Errors are traced only, and BitmapImage keeps its
                /// previous value.
                /// </summary>
                public void GetBitmapImage(MOD_MANAGER.MOD_DATA MOD_DATA)
                {
                    try
                    {
                        BitmapImage = GLOBAL.IMAGE_CONVERTER_.Get_BitmapImage(MOD_DATA, Image, 120, 100);
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetBitmapImage"); }
                }
            }
            #endregion

            public MOD_MANAGER.MOD_DATA MOD_DATA { get; set; }
            public XML_Document XML_Document_class { get; set; }
            /// <summary>
            /// Forwards to XML_Document_class, so assigning a new tree here also replaces the one
            /// that Save_Document writes.
            /// </summary>
            public XDocument Document
            {
                get => XML_Document_class.Document;
                set => XML_Document_class.Document = value;
            }
            /// <summary>
            /// Name recorded by the last DeleteStoreItem call and read back by
            /// RestoreLastBakupStoreItem.
            /// </summary>
            string storeItem = "";

            /// <summary>
            /// The holder must carry a parsed Document; with a null tree, the properties that have
            /// no catch throw.
            /// </summary>
            public MODDESC(XML_Document XML_Document_, MOD_MANAGER.MOD_DATA _DATA)
            {
                MOD_DATA = _DATA;
                XML_Document_class = XML_Document_;
                Document = XML_Document_.Document;
            }
            #region ModDesc Set | Get
            /// <summary>
            /// Returns the text of the named child or an empty string; a null container is
            /// swallowed by the catch.
            /// </summary>
            private string ReadTags(XElement doc, string node)
            {
                try
                {
                    var req = doc.Element(node);
                    if (req != null) { return req.Value; }
                }
                catch { }
                return "";
            }

            /// <summary>
            /// The root must carry descVersion, since a missing attribute throws on both get and
            /// set. The getter trims; the setter writes the value as given.
            /// </summary>
            public string SetGet_descVersion
            {
                get => Document.Root.Attribute("descVersion").Value.Trim();
                set => Document.Root.Attribute("descVersion").Value = value;
            }

            /// <summary>
            /// Активация или деактивация мода
            /// </summary>
            public bool SetGet_ActiveMod
            {
                // Activation is encoded only in the root's name: modDesc is active,
                // modDesc_Deactivate or any other name is inactive.
                get
                {
                    if (Document.Root.Name == "modDesc") return true; return false;
                }
                set
                {
                    if (value) Document.Root.Name = "modDesc"; else Document.Root.Name = "modDesc_Deactivate";
                }
            }

            /// <summary>
            /// Element text of &lt;author&gt;. Setting the value replaces all content of the
            /// element, so any child elements inside it are lost.
            /// </summary>
            public string SetGet_Avtor
            {
                get
                {
                    var query = Document.Root.Element("author");
                    if (query != null) { return query.Value; }
                    return "";
                }
                set
                {
                    var query = Document.Root.Element("author");
                    if (query == null)
                    {
                        query = new XElement("author");
                        Document.Root.Add(query);
                    }
                    query.Value = value;
                }
            }

            /// <summary>
            /// Same read, create and replace pattern as SetGet_Avtor, for &lt;version&gt;.
            /// </summary>
            public string SetGet_Version
            {
                get
                {
                    var query = Document.Root.Element("version");
                    if (query != null) { return query.Value; }
                    return "";
                }
                set
                {
                    var query = Document.Root.Element("version");
                    if (query == null)
                    {
                        query = new XElement("version");
                        Document.Root.Add(query);
                    }
                    query.Value = value;
                }
            }

            /// <summary>
            /// Reads through CelectedTag, so a &lt;title&gt; with language children gives the text
            /// of the chosen language and a plain &lt;title&gt; gives its own text.
            /// </summary>
            public string SetGet_Title
            {
                get
                {
                    var query = Document.Root.Element("title");
                    if (query != null) return CelectedTag(query, "title", Document).Value;
                    return "";
                }
                // A missing title is created as plain text; an existing one gets the value in the
                // selected language child, leaving the other languages as they are.
                set
                {
                    var query = Document.Root.Element("title");
                    if (query == null)
                    {
                        query = new XElement("title", value);
                        Document.Root.Add(query);
                    }
                    else
                        CelectedTag(query, "title", Document).Value = value;
                }
            }

            /// <summary>
            /// Same language handling as SetGet_Title, for &lt;description&gt;.
            /// </summary>
            public string SetGet_Description
            {
                get
                {
                    var query = Document.Root.Element("description");
                    if (query != null) return CelectedTag(query, "description", Document).Value;
                    return "";
                }
                set
                {
                    var query = Document.Root.Element("description");
                    if (query == null)
                    {
                        query = new XElement("description", value);
                        Document.Root.Add(query);
                    }
                    else
                        CelectedTag(query, "description", Document).Value = value;
                }
            }

            /// <summary>
            /// Also passes through CelectedTag, so an iconFilename with language children gives a
            /// per-language file name.
            /// </summary>
            public string SetGet_IconFilename
            {
                get
                {
                    var query = Document.Root.Element("iconFilename");
                    if (query != null) return CelectedTag(query, "iconFilename", Document).Value;
                    return "";
                }
                set
                {
                    var query = Document.Root.Element("iconFilename");
                    if (query == null)
                    {
                        query = new XElement("iconFilename", value);
                        Document.Root.Add(query);
                    }
                    else
                        CelectedTag(query, "iconFilename", Document).Value = value;
                }
            }

            /// <summary>
            /// Index 0 is the link attribute and index 1 the title; a missing element or attribute
            /// leaves that slot null.
            /// </summary>
            public string[] SetGet_Site
            {
                get
                {
                    string[] value = new string[2];
                    var query = Document.Root.Element("site");
                    if (query != null)
                    {
                        var attrLink = query.Attribute("link"); if (attrLink != null) { value[0] = attrLink.Value; }
                        var attrTitle = query.Attribute("title"); if (attrTitle != null) { value[1] = attrTitle.Value; }
                    }
                    return value;
                }
                // The array needs at least two entries. SetAttributeValue with null removes the
                // attribute, so a null slot clears link or title.
                set
                {
                    var query = Document.Root.Element("site");
                    if (query == null)
                    {
                        query = new XElement("site");
                        Document.Root.Add(query);
                    }
                    query.SetAttributeValue("link", value[0]);
                    query.SetAttributeValue("title", value[1]);
                }
            }

            /// <summary>
            /// Builds a BRENDS for each &lt;brand&gt; at any depth below &lt;brands&gt;. A brand
            /// missing an attribute adds a null entry, because SetData returns null instead of
            /// throwing.
            /// </summary>
            public List<BRENDS> SetGet_Brends
            {
                get
                {
                    List<BRENDS> value = new List<BRENDS>();
                    try
                    {
                        var query = Document.Root.Element("brands");
                        if (query != null && query.HasElements)
                        {
                            foreach (XElement item in query.Descendants("brand"))
                            {
                                try
                                {
                                    value.Add(new BRENDS().SetData(item));
                                }
                                catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, "SetGet_Brends"); }
                            }
                        }
                        return value;
                    }
                    catch (Exception ex)
                    {
                        SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetGet_Brends");
                        return value;
                    }
                }
                // RemoveAll also drops any attributes on <brands> itself. Each item becomes <brand
                // name title image>; BitmapImage is not stored.
                set
                {
                    try
                    {
                        var brends = Document.Root.Element("brands");
                        if (brends == null)
                        {
                            brends = new XElement("brands");
                            Document.Root.Add(brends);
                        }
                        // The list replaces the <brand> children that were there.
                        brends.RemoveAll();
                        foreach (var item in value)
                        {
                            XElement brand = new XElement("brand");
                            brand.SetAttributeValue("name", item.Name);
                            brand.SetAttributeValue("title", item.Title);
                            brand.SetAttributeValue("image", item.Image);
                            brends.Add(brand);
                        }
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetGet_Brends"); }
                }
            }

            /// <summary>
            /// Each &lt;text&gt; descendant of &lt;l10n&gt; is wrapped as an L10N_ITEM that holds
            /// the element itself, not a copy.
            /// </summary>
            public LOCAL_L10N SetGet_LocalL10n
            {
                get
                {
                    LOCAL_L10N value = new LOCAL_L10N();
                    try
                    {
                        var query = Document.Root.Element("l10n");
                        if (query != null && query.HasElements)
                        {
                            foreach (XElement item in query.Descendants("text"))
                            {
                                value.Add(new LOCAL_L10N.L10N_ITEM() { Xelement = item });
                            }
                        }
                        return value;
                    }
                    catch (Exception ex)
                    {
                        SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetGet_LocalL10n");
                        return value;
                    }
                }
                // Appends the given items without clearing <l10n>, so existing text entries stay.
                // An item element that already has a parent is added as a copy, as XContainer.Add
                // does.
                set
                {
                    try
                    {
                        var query = Document.Root.Element("l10n");
                        if (query == null)
                        {

                            query = new XElement("l10n");
                            Document.Root.Add(query);
                        }
                        foreach (LOCAL_L10N.L10N_ITEM item in value.LIST_L10N)
                        {
                            query.Add(item.Xelement);
                        }
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "SetGet_LocalL10n"); }
                }
            }
            /// <summary>
            /// Inserts one item as the first child of &lt;l10n&gt;, creating &lt;l10n&gt; if
            /// needed; any exception is traced and gives false.
            /// </summary>
            public bool Add_LocalL10n(LOCAL_L10N.L10N_ITEM value)
            {
                try
                {
                    var l10n = Document.Root.Element("l10n");
                    if (l10n == null)
                    {
                        l10n = new XElement("l10n");
                        Document.Root.Add(l10n);
                    }
                    l10n.AddFirst(value.Xelement);
                    return true;
                }
                catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "Add_LocalL10n"); return false; }
            }

            /// <summary>
            /// Список всех storeItems установленного мода
            /// </summary>
            public string[] Get_StoreItemsArrey
            {
                // Collects the xmlFilename of each storeItem; entries without one are skipped by
                // the empty catch. Null means <storeItems> is absent, while an empty array means
                // it holds no storeItem.
                get
                {
                    var req = SetGet_StoreItems;
                    if (req != null)
                    {
                        List<string> xmlFilenames = new List<string>();
                        foreach (var item in req)
                        {
                            try
                            {
                                xmlFilenames.Add(item.Attribute("xmlFilename").Value);
                            }
                            catch { }
                        }
                        return xmlFilenames.ToArray();
                    }
                    return null;
                }
            }

            /// <summary>
            /// <para>Возвращает True если storeItems существует</para>
            /// </summary>
            public bool Exists_StoreItems
            {
                // An empty <storeItems/> counts as absent.
                get
                {
                    var query = Document.Root.Element("storeItems");
                    return query != null && query.HasElements;
                }
            }

            /// <summary>
            /// Get returns storeItem elements at any depth, or null when &lt;storeItems&gt; is
            /// missing. Set uses ReplaceAll, which also removes the attributes and every other
            /// child of &lt;storeItems&gt;, newCategories included, and it throws when
            /// &lt;storeItems&gt; is missing.
            /// </summary>
            public IEnumerable<XElement> SetGet_StoreItems
            {
                get
                {
                    try { return Document.Root.Element("storeItems").Descendants("storeItem"); }
                    catch { return null; }
                }
                set => Document.Root.Element("storeItems").ReplaceAll(value);
            }

            public List<SHARED_FUNCTIONS.NewCategory> GetSet_NewCategory
            {
                // Each newCategory needs name, imageFilename and previousCategory. A missing one,
                // or a missing <storeItems>, makes the whole getter return null rather than a
                // partial list; no <newCategories> gives an empty list.
                get
                {
                    try
                    {
                        List<SHARED_FUNCTIONS.NewCategory> value = new List<SHARED_FUNCTIONS.NewCategory>();
                        var req = Document.Root.Element("storeItems").Element("newCategories");
                        if (req != null)
                        {
                            foreach (XElement item in req.Descendants("newCategory"))
                            {
                                string name = item.Attribute("name").Value;
                                if (name != null)
                                {
                                    value.Add(new SHARED_FUNCTIONS.NewCategory() { Name = name, ImageFilename = item.Attribute("imageFilename").Value, PreviousCategory = item.Attribute("previousCategory").Value });
                                }
                            }
                        }
                        return value;
                    }
                    catch { return null; }
                }
                // Requires <storeItems>. Creates <newCategories> inside it or clears the existing
                // one, then adds each item's GetXelement, skipping nulls.
                set
                {
                    XElement newCategories = Document.Root.Element("storeItems").Element("newCategories");
                    if (newCategories == null)
                    {
                        newCategories = new XElement("newCategories");
                        Document.Root.Element("storeItems").Add(newCategories);
                    }
                    else
                        newCategories.RemoveAll();

                    foreach (var item in value)
                    {
                        XElement xElement = item.GetXelement;
                        if (xElement != null)
                            newCategories.Add(xElement);
                    }
                }
            }

            /// <summary>
            /// <para>Возвращает True если останки extraSourceFilesмода существует</para>
            /// </summary>
            public bool Exists_ExtraSourceFiles
            {
                // As with Exists_StoreItems, an empty element counts as absent.
                get
                {
                    var query = Document.Root.Element("extraSourceFiles");
                    return query != null && query.HasElements;
                }
            }

            /// <summary>
            /// Чтение и Запись extraSourceFiles
            /// </summary>
            public List<String> SetGet_extraSourceFiles
            {
                // A missing <extraSourceFiles> gives an empty list; errors are logged and the list
                // gathered so far is returned.
                get
                {
                    List<string> value = new List<string>();
                    try
                    {
                        var query = Document.Root.Element("extraSourceFiles");
                        if (query != null)
                        {
                            // Reads the filename attribute of every child, whatever the child's name.
                            foreach (XElement item in query.Elements()) { value.Add(((string)item.Attribute("filename") ?? "").Trim()); }
                        }
                        return value;
                    }
                    catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); return value; }
                }
                // Creates <extraSourceFiles> at the end of the root when missing.
                set
                {
                    try
                    {
                        var query = Document.Root.Element("extraSourceFiles");
                        if (query == null)
                        {
                            query = new XElement("extraSourceFiles");
                            Document.Root.Add(query);
                        }
                        // The list replaces the existing entries. Each value is stored as the
                        // filename attribute of a sourceFile element.
                        query.RemoveAll();
                        foreach (var item in value)
                        {
                            query.Add(new XElement("sourceFile", new XAttribute("filename", item)));
                        }
                    }
                    catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); }
                }
            }

            /// <summary>
            /// <para>Возвращает True если maps существует</para>
            /// </summary>
            public bool Exists_Maps
            {
                get
                {
                    var query = Document.Root.Element("maps");
                    return query != null && query.HasElements;
                }
            }

            /// <summary>
            /// Same contract as SetGet_StoreItems, for &lt;map&gt; elements under &lt;maps&gt;:
            /// null when missing on get, ReplaceAll on set.
            /// </summary>
            public IEnumerable<XElement> SetGet_Maps
            {
                get
                {
                    try { return Document.Root.Element("maps").Descendants("map"); }
                    catch { return null; }
                }
                set => Document.Root.Element("maps").ReplaceAll(value);
            }

            /// <summary>
            /// Reads the supported attribute of &lt;multiplayer&gt; as written; an absent element
            /// or attribute gives an empty string. The setter lowercases, so "True" is stored as
            /// "true", and a null value throws.
            /// </summary>
            public string GetSet_Multiplayer
            {
                get
                {
                    string value = "";
                    var multiplayer = Document.Root.Element("multiplayer");
                    if (multiplayer != null)
                    {
                        var supported = multiplayer.Attribute("supported");
                        if (supported != null) value = supported.Value;
                    }
                    return value;
                }
                set
                {
                    var multiplayer = Document.Root.Element("multiplayer");
                    if (multiplayer == null)
                    {
                        multiplayer = new XElement("multiplayer");
                        Document.Root.Add(multiplayer);
                    }
                    multiplayer.SetAttributeValue("supported", value.ToLower());
                }
            }

            /// <summary>
            /// Востанавливает последний удаленный storeItem
            /// </summary>
            public void RestoreLastBakupStoreItem()
            {
                // Meant to follow DeleteStoreItem: it re-adds a storeItem carrying only the
                // recorded xmlFilename, at the end of <storeItems>, so other attributes of the
                // removed element are not restored. Nothing happens without <storeItems>.
                var root = Document.Root.Element("storeItems");
                if (root != null)
                {
                    root.Add(new XElement("storeItem", new XAttribute("xmlFilename", storeItem)));
                }
            }
            /// <summary>
            /// Удаляет из Show storeItems
            /// </summary>
            /// <param name="delName"> Какой элемент удаляем</param>
            public bool DeleteStoreItem(string delName)
            {
                // The name is recorded first, even when nothing is removed. Only direct children
                // are searched, and only the first exact, case-sensitive xmlFilename match is
                // removed; true means one element was removed.
                try
                {
                    storeItem = delName;
                    var root = Document.Root.Element("storeItems");
                    if (root != null)
                    {
                        foreach (var item in root.Elements())
                        {
                            var attr = item.Attribute("xmlFilename");
                            if (attr != null)
                                if (attr.Value == delName)
                                {
                                    item.Remove();
                                    return true;
                                }
                        }
                        return false;
                    }
                    return false;
                }
                catch (Exception ex) { GLOBAL.Logger_.Error(ex.Message); return false; }
            }
            #endregion
        }


        /// <summary>
        /// Typed access to the &lt;storeData&gt; element of an item XML. The element is looked up
        /// once in Load and cached in XEStoreData, so every property edits that element inside the
        /// held document.
        /// </summary>
        public class MODEDITOR
        {
            private XML_Document XML_Document_ { get; set; }
            /// <summary>
            /// Приватное свойство
            /// </summary>
            private XDocument Document { get; set; }
            /// <summary>
            /// Null when the root has no &lt;storeData&gt;; the properties without a catch then
            /// throw on access.
            /// </summary>
            private XElement XEStoreData { get; set; }

            public MODEDITOR(XML_Document XML_Document)
            {
                XML_Document_ = XML_Document;
                Document = XML_Document_.Document;
                Load();
            }
            /// <summary>
            /// Rebinds the editor to another XML_Document and caches its &lt;storeData&gt;. Without
            /// this call after a document is replaced, the setters keep editing the old tree.
            /// </summary>
            public void SaveNew(XML_Document XML_Document)
            {
                XML_Document_ = XML_Document;
                Document = XML_Document_.Document;
                Load();
            }

            /// <summary>
            /// Runs in the constructor and in SaveNew, and must follow every change of Document.
            /// </summary>
            private void Load()
            {
                XEStoreData = Document.Root.Element("storeData");
            }

            /// <summary>
            /// Language handling as in MODDESC.SetGet_Title, with CelectedTag searching under
            /// &lt;storeData&gt; rather than the root.
            /// </summary>
            public string SetGet_Name
            {
                get
                {
                    var query = XEStoreData.Element("name");
                    if (query != null) return CelectedTag(query, "name", XEStoreData).Value;
                    return "";
                }
                set
                {
                    var query = XEStoreData.Element("name");
                    if (query == null)
                    {
                        query = new XElement("name", value);
                        XEStoreData.Add(query);
                    }
                    else
                        CelectedTag(query, "name", XEStoreData).Value = value;
                }
            }

            /// <summary>
            /// Parsed with the invariant culture, so "1500.5" reads as 1500.5 on any system. A
            /// missing element gives 0, and unparsable text is logged as a warning and also gives
            /// 0.
            /// </summary>
            public double SetGet_Price
            {
                get
                {
                    try
                    {
                        var query = XEStoreData.Element("price");
                        if (query != null) { return Convert.ToDouble(query.Value, CultureInfo.InvariantCulture); }
                        return 0;
                    }
                    catch (Exception ex)
                    {
                        GLOBAL.Logger_.Warn(ex.Message);
                        return 0;
                    }
                }
                set
                {
                    var query = XEStoreData.Element("price");
                    if (query == null)
                    {
                        query = new XElement("price");
                        XEStoreData.Add(query);
                    }
                    // Written with the "." of the game's files, whatever the UI culture.
                    query.Value = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// Same parsing as SetGet_Price but without a catch, so unparsable text throws
            /// FormatException to the caller.
            /// </summary>
            public double SetGet_DailyUpkeep
            {
                get
                {
                    var query = XEStoreData.Element("dailyUpkeep");
                    if (query != null) { return Convert.ToDouble(query.Value, CultureInfo.InvariantCulture); }
                    return 0;
                }
                set
                {
                    var query = XEStoreData.Element("dailyUpkeep");
                    if (query == null)
                    {
                        query = new XElement("dailyUpkeep");
                        XEStoreData.Add(query);
                    }
                    query.Value = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// Plain element text under &lt;storeData&gt;. Writing creates the element when missing
            /// and replaces its content.
            /// </summary>
            public string SetGet_Brand
            {
                get
                {
                    var query = XEStoreData.Element("brand");
                    if (query != null) { return query.Value; }
                    return "";
                }
                set
                {
                    var query = XEStoreData.Element("brand");
                    if (query == null)
                    {
                        query = new XElement("brand");
                        XEStoreData.Add(query);
                    }
                    query.Value = value;
                }
            }

            /// <summary>
            /// Same read, create and replace pattern as SetGet_Brand, for &lt;image&gt;.
            /// </summary>
            public string SetGet_Image
            {
                get
                {
                    var query = XEStoreData.Element("image");
                    if (query != null) { return query.Value; }
                    return "";
                }
                set
                {
                    var query = XEStoreData.Element("image");
                    if (query == null)
                    {
                        query = new XElement("image");
                        XEStoreData.Add(query);
                    }
                    query.Value = value;
                }
            }

            /// <summary>
            /// Same read, create and replace pattern as SetGet_Brand, for &lt;category&gt;.
            /// </summary>
            public string GetSet_Category
            {
                get
                {
                    var query = XEStoreData.Element("category");
                    if (query != null) { return query.Value; }
                    return "";
                }
                set
                {
                    var query = XEStoreData.Element("category");
                    if (query == null)
                    {
                        query = new XElement("category");
                        XEStoreData.Add(query);
                    }
                    query.Value = value;
                }
            }

            /// <summary>
            /// Each &lt;function&gt; at any depth under &lt;functions&gt; passes through
            /// LOCAL_L10N.ValidStr before being returned. Errors are traced and the list gathered
            /// so far is returned.
            /// </summary>
            public List<string> GetSet_Functions
            {
                get
                {
                    List<string> value = new List<string>();
                    try
                    {
                        var query = XEStoreData.Element("functions");
                        if (query != null && query.HasElements)
                        {
                            foreach (XElement item in query.Descendants("function")) { value.Add(LOCAL_L10N.ValidStr(item.Value)); }
                        }
                        return value;
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetSet_Functions"); return value; }
                }
                // Replaces all content of <functions> with one <function> per string, in list
                // order. When the element already existed, its attributes are removed too.
                set
                {
                    try
                    {
                        var query = XEStoreData.Element("functions");
                        if (query == null)
                        {
                            query = new XElement("functions"); XEStoreData.Add(query);
                        }
                        else
                            query.RemoveAll();

                        foreach (var item in value)
                        {
                            query.Add(new XElement("function", item));
                        }
                    }
                    catch (Exception ex) { SHARED_FUNCTIONS.TraceMessage(ex.Message, "GetSet_Functions"); }
                }
            }
        }
    }
}
