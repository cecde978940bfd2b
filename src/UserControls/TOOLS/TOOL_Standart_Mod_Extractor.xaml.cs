/*
 * Reads a bundled XML list of game store items, builds one category panel per root child element
 * and fills each panel with that element's children. Picking an item in any category stores it,
 * shows its logo and title and enables the save button. Saving asks for a target folder and
 * creates a new directory named from the item title. It copies the item's XML file there from the
 * game directory and, in "all" mode, the folder holding it, then writes a modDesc.xml. Caught
 * exceptions are logged, and saving reports its result through a status label.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Xml.Linq;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace MODManager_v3.UserControls.TOOLS
{
    /// <summary>
    /// Логика взаимодействия для TOOL_Standart_Mod_Extractor.xaml
    /// </summary>
    public partial class TOOL_Standart_Mod_Extractor : UserControl
    {
        public TOOL_Standart_Mod_Extractor()
        {
            // Must run before CreateColections, which adds the category panels to
            // StackPanel_Colections.
            InitializeComponent();

            try
            {
                // If LoadXml returns null, reading Root throws here, the error is logged and no
                // categories are shown.
                CreateColections();
            }
            catch (Exception e1)
            {
                GLOBAL.Logger_.Error(e1.Message);
            }
        }

        #region " Создани колекций "
        /// <summary>
        /// Создание колекций
        /// </summary>
        private void CreateColections()
        {
            // A root child without a name attribute throws on Value; it is logged and the loop
            // moves on to the next category.
            foreach (XElement xElement in LoadXml().Root.Elements())
            {
                try
                {
                    RESOURSE.ModExtractor.CategoryItem _category = new RESOURSE.ModExtractor.CategoryItem
                    {
                        CategoryName = xElement.Attribute("name").Value
                    };
                    // All categories share this one handler, so the latest selection from any
                    // category replaces the earlier one.
                    _category.ItemSelectChanged += CategoryItem_ItemSelectChanged;
                    this.StackPanel_Colections.Children.Add(_category);
                    SearchColention(xElement, _category);
                }
                catch (Exception e1)
                {
                    GLOBAL.Logger_.Error(e1.Message);
                }
            }
        }

        /// <summary>
        /// Настоящий выделенный класс
        /// </summary>
        private RESOURSE.ModExtractor.ItemExtract SelectItemExtract { get; set; }

        /// <summary>
        /// Изменение выбранного итема
        /// </summary>
        /// <param name="arg"></param>
        private void CategoryItem_ItemSelectChanged(RESOURSE.ModExtractor.CategoryItem.SelectEventArgs arg)
        {
            try
            {
                // The stored item is what Button_Click and CreateModDecs read; Save stays disabled
                // until a first selection arrives here.
                SelectItemExtract = arg.GETItemExtract;
                image_Select.Source = arg.GETItemExtract.Logo;
                TextBlock_NameSelect.Text = arg.GETItemExtract.Title;
                Button_Save.IsEnabled = true;
            }
            catch (Exception exception)
            {
                GLOBAL.Logger_.Error(exception.Message);
            }
        }

        /// <summary>
        /// Добавление итемов
        /// </summary>
        /// <param name="_xe"></param>
        /// <param name="_CategoryItem"></param>
        private void SearchColention(XElement _xe, RESOURSE.ModExtractor.CategoryItem _CategoryItem)
        {
            foreach (XElement xElement in _xe.Elements())
            {
                try
                {
                    // Each child goes through its own try, so one bad element is logged and
                    // skipped without losing the rest of the category.
                    _CategoryItem.Add(xElement);
                }
                catch (Exception e1)
                {
                    GLOBAL.Logger_.Error(e1.Message);
                }
            }
        }
        /// <summary>
        /// Загружает XML из resource
        /// </summary>
        /// <returns></returns>
        private static XDocument LoadXml()
        {
            try
            {
                GLOBAL.Logger_.Info("LOAD storeItemsFS19.xml!!!");
                var _stream = System.Windows.Application.GetResourceStream(new Uri
                    (@"\RESOURSE\ModExtractor\storeItemsFS19.xml", UriKind.RelativeOrAbsolute));
                // FS2017 only triggers a warning; the FS19 list is still loaded and returned.
                if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
                {
                    MessageBox.Show("(beta) Only FS19!!!");
                }
                return XDocument.Load(_stream.Stream);
            }
            catch (Exception e1)
            {
                GLOBAL.Logger_.Warn(e1.Message);
                // The null reaches CreateColections, where reading Root throws and the
                // constructor's catch logs it.
                return null;
            }
        }

        #endregion

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Without a selection there is no Link or Title to work from, so nothing happens.
            if (SelectItemExtract == null) return;

            try
            {
                FolderBrowserDialog _dialog = new FolderBrowserDialog();
                // Example: Link "$data/vehicles/x/tractor.xml" loses its leading '$' and gives
                // "data/vehicles/x/tractor.xml"; an empty Title then becomes "tractor". An empty
                // Link throws on Link[0] and ends in the outer catch with ERROR.
                if (_dialog.ShowDialog() == DialogResult.OK)
                {
                    //path to file item
                    string _filePathToFileModItem = SelectItemExtract.Link;
                    //remove first char
                    if (SelectItemExtract.Link[0] == '$') _filePathToFileModItem = SelectItemExtract.Link.Remove(0, 1);
                    //check null name
                    if (SelectItemExtract.Title == "") SelectItemExtract.Title = Path.GetFileNameWithoutExtension(_filePathToFileModItem);
                    //get new name dir
                    string _newDirPath = SHARED_FUNCTIONS.VALID_NAME.AuditNewDirName(Path.Combine(_dialog.SelectedPath,
                        SHARED_FUNCTIONS.VALID_NAME.Get_Validation_String(SelectItemExtract.Title)));
                    //new dir
                    string _newModDirectoryCreate = Path.Combine(_dialog.SelectedPath, _newDirPath);

                    // The modDesc is written and OK shown only when the item file, and in "All files"
                    // mode the model, were copied.
                    bool copied = false;
                    if (FILE_WORKER.CreateDirectory(_newModDirectoryCreate))
                    {
                        string _newModLink = Path.Combine(_newModDirectoryCreate,
                            Path.GetFileName(_filePathToFileModItem));
                        // The source is the game directory joined with the relative item path; the
                        // copy keeps only the file name and sits at the root of the new folder.
                        if (FILE_WORKER.FileCopy(Path.Combine(GLOBAL.FarmingSimulator_Directory_, _filePathToFileModItem),
                            _newModLink))
                        {
                            copied = true;
                            // In "all" mode the result of Copy_i3d replaces copied, so a failed
                            // folder copy reports ERROR even though the item file itself was
                            // copied.
                            if (RadioButton_all.IsChecked.GetValueOrDefault())
                                copied = Copy_i3d(_newModLink, _newModDirectoryCreate,
                                    Path.GetDirectoryName(Path.Combine(GLOBAL.FarmingSimulator_Directory_,
                                        _filePathToFileModItem)));
                        }
                    }
                    if (!copied)
                    {
                        Label_status.Content = "ERROR!";
                        return;
                    }

                    // If annotation or storeData/image is missing, CreateModDecs throws here; the
                    // copied files stay in place without a modDesc.xml, and the catch sets ERROR.
                    CreateModDecs(SelectItemExtract).Save(Path.Combine(_newModDirectoryCreate, "modDesc.xml"));
                    Label_status.Content = "OK!";
                }
            }
            catch (Exception exception)
            {
                GLOBAL.Logger_.Error(exception.Message);
                Label_status.Content = "ERROR!";
            }
        }

        /// <summary>
        /// Создание мода
        /// </summary>
        /// <param name="_SelectItemExtract"></param>
        /// <returns></returns>
        private XDocument CreateModDecs(RESOURSE.ModExtractor.ItemExtract _SelectItemExtract)
        {
            
            // The author text comes from the item's annotation element and the icon from
            // storeData/image. xmlFilename is only the bare file name, because the item file was
            // copied to the mod root, e.g. "$data/vehicles/x/tractor.xml" gives "tractor.xml".
            return new XDocument(
                new XElement("modDesc",
                    new XAttribute("descVersion", "42"),
                    new XElement("author",
                        _SelectItemExtract.Document.Root.Element("annotation").Value),
                    new XElement("title",
                        new XElement("en", _SelectItemExtract.Title)),
                    new XElement("description",
                        new XElement("en", "Created by MODManager v3.5")),
                    new XElement("iconFilename",
                        _SelectItemExtract.Document.Root.Element("storeData").Element("image").Value),
                    new XElement("multiplayer", "true"),
                    new XElement("storeItems",
                        new XElement("storeItem",
                            new XAttribute("xmlFilename", ReturnLink(_SelectItemExtract.Link))
                        )
                    )
                )
            );
        }

        /// <summary>
        /// Копирует i3d и зависимости 
        /// </summary>
        /// <param name="_path"></param>
        /// <param name="_newModDirectory"></param>
        /// <param name="_gameItemDirectory"></param>
        private bool Copy_i3d(string _path, string _newModDirectory, string _gameItemDirectory)
        {
            try
            {
                // Reads the item XML at its new location in the mod folder, not the game's
                // original.
                XDocument document = XML_WORKER.ReadXML(_path);
                if (document != null)
                {
                    // A missing base or filename element throws here and is logged, so the
                    // reference is not rewritten and false comes back.
                    string _shapesFilename = document.Root.Element("base").Element("filename").Value;
                    //remove first char
                    _shapesFilename = RemoveChar(_shapesFilename);
                    //CopyDir
                    if (FILE_WORKER.CopyDir(_gameItemDirectory, _newModDirectory))
                    {
                        // The model reference is cut to its file name, e.g.
                        // "$data/vehicles/x/tractor.i3d" becomes "tractor.i3d", so it resolves
                        // next to the XML in the mod folder.
                        document.Root.Element("base").Element("filename").Value =
                            Path.GetFileName(_shapesFilename);
                        // Saving after CopyDir keeps the edited XML at _path even if the copied
                        // folder held a file of the same name.
                        document.Save(_path);
                        return true;
                    }
                }

            }
            catch (Exception e1)
            {
                GLOBAL.Logger_.Error(e1.Message);
            }
            // Reached when the XML could not be read, CopyDir failed or an exception was logged.
            return false;
        }

        private string ReturnLink(string _link)
        {
            try
            {
                // If GetFileName throws, the '$'-stripped link is returned unchanged as the
                // fallback.
                _link = RemoveChar(_link);
                return Path.GetFileName(_link);
            }
            catch (Exception e1)
            {
                GLOBAL.Logger_.Error(e1.Message);
            }
            return _link;
        }

        private string RemoveChar(string _stroka)
        {
            try
            {
                // An empty string makes the index throw, and null throws on access; either way the
                // error is logged and the input is returned unchanged.
                if (_stroka[0] == '$') return _stroka.Remove(0, 1);
            }
            catch (Exception e1)
            {
                GLOBAL.Logger_.Error(e1.Message);
            }

            return _stroka;
        }
    }
}
