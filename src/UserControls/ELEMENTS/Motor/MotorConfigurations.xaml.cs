/*
 * Builds an editor list of motor configurations from the child elements of an XML element,
 * creating one MotorItem per child and adding it to both ListMotorItems and StackPanel_Motors.
 * CreateNewMotor appends a default configuration element to the same XML before building its item.
 * RemoveListItem drops an item from the list only, not from the panel. Exceptions are logged as
 * warnings instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using Forms = System.Windows.Forms;


namespace MODManager_v3.UserControls.ELEMENTS.Motor
{
    public partial class MotorConfigurations : UserControl
    {   
        /// <summary>
        /// Stays null when the constructor receives null, so CreateNewMotor's Add then throws and
        /// is only logged.
        /// </summary>
        private XElement DocMotor { get; set; }
        public WINDOW_MODIFICATION WINDOW_MODIFICATION { get; set; }
        public UserControls.MANAGER_ELEMENTS.MoreEditManager MoreEditManager_ { get; set; }


        public List<MotorItem> ListMotorItems { get; set; } = new List<MotorItem>();


        public MotorConfigurations(XElement DocMotor_, WINDOW_MODIFICATION WINDOW_MODIFICATION_, UserControls.MANAGER_ELEMENTS.MoreEditManager _MoreEditManager) 
        {          
            try
            {
                InitializeComponent();

                WINDOW_MODIFICATION = WINDOW_MODIFICATION_;
                MoreEditManager_ = _MoreEditManager;

                // Items are built only when a document is given; otherwise the list and panel
                // start empty.
                if (DocMotor_ != null) { DocMotor = DocMotor_; ReadAndCreate(); }
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
        }


        public void RemoveListItem(MotorItem _motor) 
        {
            try 
            {
                ListMotorItems.Remove(_motor);
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
        }


        void ReadAndCreate()
        {
            foreach (XElement xMotorConfiguration in DocMotor.Elements())
            {
                // Each element has its own try, so a failing MotorItem is logged and skipped,
                // neither listed nor shown, while the others still load.
                try
                {
                    MotorItem _MotorItem = new MotorItem(xMotorConfiguration, this);

                    ListMotorItems.Add(_MotorItem);
                    StackPanel_Motors.Children.Add(_MotorItem);
                }
                catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
            }
        }


        public void CreateNewMotor()
        {
            try
            {
                XElement _NewMotor = new XElement("motorConfiguration",
                    new XAttribute("name" , "New Motor"),
                    new XAttribute("price" , "1000"),
                    new XElement("motor", new XAttribute("torqueScale", "1")));

                // Attached before the item is built, so the item is given an element already
                // inside DocMotor.
                DocMotor.Add(_NewMotor);

                MotorItem _MotorItem = new MotorItem(_NewMotor, this);

                ListMotorItems.Add(_MotorItem);
                StackPanel_Motors.Children.Add(_MotorItem);
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }
        }

        private void StackPanel_Motors_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Guards against an empty list, where index 0 would throw.
                if (ListMotorItems.Count > 0)
                {
                    ListMotorItems[0].Load();
                }
                 
                // Unsubscribes after the first release, so the first item is auto-loaded only
                // once.
                StackPanel_Motors.PreviewMouseLeftButtonUp -= StackPanel_Motors_PreviewMouseLeftButtonUp;
            }
            catch (Exception ex) { GLOBAL.Logger_.Warn(ex.Message); }


        }
    }
}
