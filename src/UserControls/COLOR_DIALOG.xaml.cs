using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using MODManager_v3.UserControls.ELEMENTS;

//имя пространства

namespace MODManager_v3.UserControls
{
    public partial class COLOR_DIALOG : UserControl
    {
        #region Обьявление событий

        /// <summary>
        /// Set by a palette click or by the intensity slider getting focus, and never cleared here.
        /// </summary>
        public bool saveTag = false; // Если пользователь изменил состояние контрола

        public TITLE_SETTER TITLE_SETTER = new TITLE_SETTER(new L10N.LOCAL_L10N());


        #endregion

        #region Инициализация

        public COLOR_DIALOG()
        {
            try
            {
                this.InitializeComponent();
                // On this game version the preset list cannot be used.
                if (GLOBAL.GAME_VERSION == GLOBAL.GameVersion.FarmingSimulator2017)
                {
                    DefoultColorClass_DefoultColorClass.IsEnabled = false;
                }
            }
            catch (Exception excp)
            {
                GLOBAL.Logger_.Error(excp.Message);
            }
        }

        #endregion

        #region Функции

        public void CreateListColors()
        {
            try
            {
                // Every call adds one more subscription, so a preset pick runs once for each call
                // made.
                DefoultColorClass_DefoultColorClass.TakeColor += DefoultColorClass_TakeColor;
                DefoultColorClass_DefoultColorClass.RunLoadDefoult();
            }
            catch (Exception excp)
            {
                GLOBAL.Logger_.Error(excp.Message);
            }
        }

        //Пользователь выбрал цвет из списка
        void DefoultColorClass_TakeColor(DefoultColorClass.TakeColorEventArgs arg)
        {
            // Preset colours set both the byte and the normalised fields directly, with no
            // conversion between them.
            DefoultGameColor defoultGameColor = arg.DefoultGameColor;
            this.R = defoultGameColor.RGBColor[0];
            this.G = defoultGameColor.RGBColor[1];
            this.B = defoultGameColor.RGBColor[2];
            this.HR = defoultGameColor.HDColor[0];
            this.HG = defoultGameColor.HDColor[1];
            this.HB = defoultGameColor.HDColor[2];
            this.HA = defoultGameColor.HDColor[3];
            PanelResult();
        }

        //Свойство задающие загаловок окна
        public string Title { set { TextBlock_Title.Text = TITLE_SETTER.Get_TITLE(value); } }

        //Картинка палитры
        public static Bitmap BitmapPalitre { get; set; }

        //Координаты точки выбранного цвета в палитре
        int PathLeft
        {
            get
            {
                return Convert.ToInt32(Canvas.GetLeft(Path_Celect));
            }
            set
            {
                // Values of 280 or more, the canvas width, are ignored and the marker stays where
                // it was.
                if (value < 280)
                {
                    Canvas.SetLeft(Path_Celect, value);
                }
            }
        }
        int PathTop
        {
            get { return Convert.ToInt32(Canvas.GetTop(Path_Celect)); }
            set
            {
                // Values of zero or below are ignored and the marker stays where it was.
                if (value > 0)
                {
                    Canvas.SetTop(Path_Celect, value);
                }

            }
        }

        //Значения с поля удования или задание цвета в поле ununUPDown_RGB
        public double R { 
            // Throws if the field is empty. The LostFocus handlers put 0 back into empty fields.
            get { return NumericUpDown_R.Value.Value; } 
            // Out-of-range values are dropped silently and the previous value stays.
            set { if (value <= 255 && value >= 0) { NumericUpDown_R.Value = value; } } 
        }
        public double G { 
            get { return NumericUpDown_G.Value.Value; } 
            set { if (value <= 255 && value >= 0) { NumericUpDown_G.Value = value; } } 
        }
        public double B
        { 
            get { return NumericUpDown_B.Value.Value; } 
            set { if (value <= 255 && value >= 0) { NumericUpDown_B.Value = value; } } 
        }

        //Получить и задать значения из массива точек выбранного цвета
        public virtual double HR { get { return (double)NumericUpDown_HR.Value; } set { NumericUpDown_HR.Value = value; } }
        public virtual double HG { get { return (double)NumericUpDown_HG.Value; } set { NumericUpDown_HG.Value = value; } }
        public virtual double HB { get { return (double)NumericUpDown_HB.Value; } set { NumericUpDown_HB.Value = value; } }
        public virtual double HA { get { return (double)NumericUpDown_HA.Value; } set { NumericUpDown_HA.Value = value; } }

        //Рендерим картинку палитры и заносим в переменную
        public void RenderImage()
        {
            try
            {
                //Рендерим и записовам в переменную только в первый рах
                if (BitmapPalitre == null)
                {
                    // Loaded once into a static field and shared by every instance of the control.
                    Uri UriPalitre = new Uri("\\RESOURSE\\palitre.png", UriKind.RelativeOrAbsolute);
                    System.IO.Stream stream = System.Windows.Application.GetResourceStream(UriPalitre).Stream;
                    BitmapPalitre = new Bitmap(System.Drawing.Image.FromStream(stream));
                }
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "RenderImage");
            }
        }

        //Настройка света палитры
        private async void Slider_Color_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // Samples column 2 of the palette image at the row given by the slider. A row
                // outside the image throws, and the error is logged.
                System.Drawing.Color _Color = BitmapPalitre.GetPixel(2, Convert.ToInt32(Slider_Color.Value));
                //Если пользователь задал новый общий свет палитры то изменяется цвет панели выбранного цвета 
                Border_VisualCelectedColor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(_Color.R, _Color.G, _Color.B));
                //Перерешовка общей панели выбранного цвета. Вызов ReadColor
                await Task.Delay(3);
                RenderGrid();
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "Slider_Color_ValueChanged");
            }
        }

        //Если пользователь взял ползунок 
        private void Slider_Color_GotFocus(object sender, RoutedEventArgs e)
        {
            //Запускаем функцию что отрабатывало изменение положения ползунка (один раз, как бы часто ни брали ползунок)
            Slider_Color.ValueChanged -= Slider_Color_ValueChanged;
            Slider_Color.ValueChanged += Slider_Color_ValueChanged;
        }

        //Мышкой двигат взодок
        private void Slider_Color_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                //Если мышкой двигаем ползунок
                System.Windows.Point _Point = e.GetPosition(Slider_Color);
                // Scales the click offset to a slider value. Example: a click 20 units down asks
                // for 70, and the slider coerces that into its range.
                Slider_Color.Value = _Point.Y * 3.5;//То плавно двигаем ползунок
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "Slider_Color_MouseDown");
            }
        }

        //Вывести результат выбранного цвета
        //Функция срабатывает когда мышка двигается по битмапу. Узнает выбранный цвет
        private void ReadColor(Bitmap bitmap)
        {
            try
            {
                //Если нет битмапа то выход
                if (bitmap == null)
                    return;
                //Передаем из битмапа всномагательном методе обозначеный цвет
                //Данный метод позволяет из всноговательной картинки узнать положение мыши
                System.Drawing.Color _Color = bitmap.GetPixel(PathLeft, PathTop);
                //Значения с поля неуправляемого в обычное поле вывода
                R = _Color.R;
                G = _Color.G;
                B = _Color.B;
                //Меняем позицию в общем списке цветов на -1
                DefoultColorClass_DefoultColorClass.SelectedStandartColor = false;
                //Конвертация RGB в ускоренный цвет
                RGB_ToHDR();
                PanelResult();

            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "ReadColor");
            }
        }

        //Обновление панели результата выбранного цвета
        public void PanelResult()
        {
            try
            {
                TextBox_OKColor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(Convert.ToByte((R)), Convert.ToByte((G)), Convert.ToByte((B))));
                // f4 and ToString follow the current culture. Example: "0,5020 0,2000 0,0000 1"
                // turns into "0.5020 0.2000 0.0000 1". HA keeps its plain form, so a full alpha
                // shows as "1".
                TextBox_ColorResult.Text = String.Format("{0:f4}", NumericUpDown_HR.Value) + " " + String.Format("{0:f4}", NumericUpDown_HG.Value) + " " +
                                           String.Format("{0:f4}", NumericUpDown_HB.Value) + " " + NumericUpDown_HA.Value.ToString();
                TextBox_ColorResult.Text = TextBox_ColorResult.Text.Replace(',', '.');
                //Меняем цвет текста на противополжный фон
                TextBox_ColorResult.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(Convert.ToByte((255 - R)), Convert.ToByte((255 - G)), Convert.ToByte((255 - B))));
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "PanelResult");
            }
        }

        //Конвертация цвета RGB в ускоренный цвет
        public void RGB_ToHDR()
        {
            try
            {
                // 0.0039215 is close to 1/255, rounded to four places. Example: 128 × 0.0039215 =
                // 0.501952, which rounds to 0.502. Also 255 gives 0.9999825, which rounds to 1.
                HR = System.Math.Round(R * 0.0039215, 4);
                HG = System.Math.Round(G * 0.0039215, 4);
                HB = System.Math.Round(B * 0.0039215, 4);
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "RGB_ToHDR");
            }
        }

        //Из ускоренного цвета в RBG
        public virtual void HDR_ToRGB()
        {
            try
            {
                // Inverse of RGB_ToHDR. Example: 1.0 / 0.0039215 ≈ 255.0013, which rounds to 255.
                // Results outside 0–255, such as from HR 1.002 or negative HR, are ignored by the
                // R, G and B setters, so the old byte stays.
                R = System.Math.Round(HR / 0.0039215);
                G = System.Math.Round(HG / 0.0039215);
                B = System.Math.Round(HB / 0.0039215);
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "HDR_ToRGB");
            }
        }

        //Изменяем прозрачность выбранного цвета по положению ползунка
        private void Slider_Intensity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // 0.39215 is close to 100/255. Example: 255 gives 99.998, which shows as 100%, and
                // 128 gives 50.195, which shows as 50%.
                TextBlocl_Trans.Text = Convert.ToInt32(Slider_Intensity.Value * 0.39215).ToString() + "%";
                // HA's handler is attached only while HA has focus, so dragging the slider does
                // not re-enter the alpha conversion.
                NumericUpDown_HA.Value = System.Math.Round(Slider_Intensity.Value * 0.0039215, 4);
                TextBox_OKColor.Opacity = (Slider_Intensity.Value * 0.39215) / 100;
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "Slider_Intensity_ValueChanged");
            }
        }

        /// <summary>
        /// Событие Загрузки
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RenderImage();
                // Full intensity sets HA to 1 and the label to 100%.
                Slider_Intensity.Value = 255;//Изменяем прозрачность выбранного цвета на максимальную
                // Slider_Color.ValueChanged is not subscribed until the slider first gets focus,
                // so this start value does not render the grid.
                Slider_Color.Value = 1;//Свечение палитры
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "UserControl_Loaded");
            }
        }

        //Невидимый битмап который создается для работы взаимодействия мышки и для отрисовки света палитры 
        public static Bitmap CelectBitmap { get; set; }

        //Отрисовка невидимого квадрата палитры 
        //Вызывается когда нова Rectangle.MouseLeftButtonDown, и при изменении света палитры
        private void RenderGrid()
        {
            try
            {
                // At 96 DPI, one bitmap pixel equals one canvas unit, so PathLeft and PathTop can
                // index the captured bitmap directly. Only Grid_RenderColor is captured, so the
                // marker's black stroke is never sampled.
                RenderTargetBitmap _RenderBitmap = new RenderTargetBitmap(System.Convert.ToInt32(Grid_RenderColor.ActualWidth), System.Convert.ToInt32(Grid_RenderColor.ActualHeight), 96.0, 96.0, PixelFormats.Default);
                _RenderBitmap.Render(Grid_RenderColor);
                //определение формата изображения
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                //добавление нового изображения
                encoder.Frames.Add(BitmapFrame.Create(_RenderBitmap));
                //сейвим в используемый мемори стрим
                using (MemoryStream stream = new MemoryStream())
                {
                    //сохраняем в поток
                    encoder.Save(stream);
                    // This is static, so it holds the last grid rendered by any instance of the
                    // control. The previous grid is released, and the copy no longer needs the stream.
                    CelectBitmap?.Dispose();
                    using (Bitmap image = new Bitmap(stream)) CelectBitmap = new Bitmap(image);
                }
                ReadColor(CelectBitmap);
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "RenderGrid");
            }
        }

        //Пользователь работает мышкой по битмапу
        private void Canvas_ColorPanel_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                //Если левая кнопка мыши нажата
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    PathLeft = Convert.ToInt32(e.GetPosition(Canvas_ColorPanel).X);//Устанавливаем позицию точки выбранного цвета по щолонатали
                    PathTop = Convert.ToInt32(e.GetPosition(Canvas_ColorPanel).Y);//Устанавливаем позицию точки выбранного цвета по вертикали
                    ReadColor(CelectBitmap);
                }
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "Canvas_ColorPanel_MouseMove");
            }
        }

        //Пользователь нажал мышью по битмапу и двигается мышь
        private void Canvas_ColorPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Taking focus away from the number fields fires their LostFocus, which detaches their
            // ValueChanged handlers. The palette can then write R, G and B without re-running the
            // typed-value path, which would snap the marker back to the corner.
            Canvas_ColorPanel.Focus();
            saveTag = true;
            // The marker moves first so that the fresh capture in RenderGrid is read at the new
            // position.
            Canvas_ColorPanel_MouseMove(sender, e);
            RenderGrid();
        }

        //Если пользователь взял элемент ручного задания цвета по лучовым точкам
        private void NumericUpDown_HR_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                //Запускаем функцию что будет отслеживать изменения текста в элементе поля
                saveTag = true;
                (sender as MahApps.Metro.Controls.NumericUpDown).ValueChanged += NumericUpDown_HR_ValueChanged;
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_HR_GotFocus");
            }
        }

        //Если пользователь отпустил фокус с элемента задачным цветом по лучевым точкам
        private void NumericUpDown_HR_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {

                if ((sender as MahApps.Metro.Controls.NumericUpDown).Value == null)
                {
                    (sender as MahApps.Metro.Controls.NumericUpDown).Value = 0;
                }

                //Запрещаем функцию отслеживания изменения текста элемента поля
                (sender as MahApps.Metro.Controls.NumericUpDown).ValueChanged -= NumericUpDown_HR_ValueChanged;
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_HR_LostFocus");
            }
        }

        //Отрабатывается когда пользователем изменяется поле ввода выбранного цвета
        private void NumericUpDown_HR_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                MahApps.Metro.Controls.NumericUpDown numericUpDown = (sender as MahApps.Metro.Controls.NumericUpDown);
                if (numericUpDown.Value == null)
                    return;
                // A typed value is saved as numbers, not as the preset picked before it.
                DefoultColorClass_DefoultColorClass.SelectedStandartColor = false;
                HDR_ToRGB();
                // Only the alpha field moves the intensity slider. Example: HA 0.5 gives 0.5 /
                // 0.0039215 ≈ 127.5019, and the slider handler then writes HA back as 0.5000.
                if (numericUpDown.Name == "NumericUpDown_HA")
                {
                    Slider_Intensity.Value = System.Math.Round(HA / 0.0039215, 4);
                }
                PanelResult();
                // A typed colour has no palette position, so the marker returns to its start
                // corner and the palette tint takes the typed colour.
                SetBorderBackground();
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_HR_ValueChanged");
            }
        }

        //Если пользователь взаимодействует с общим списком цветов и с уровнем прозрачности поле вывода цвета
        //То открывается доступ на сохранения файла кузова, где хранятся эти значения
        private void DefoultColorClass_DefoultColorClass_GotFocus(object sender, RoutedEventArgs e)
        {
            saveTag = true;
        }
        private void Slider_Intensity_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus alone counts as a change, even if the slider is not moved.
            saveTag = true;
        }

        //Пользователем задается rgb значение в ручную
        private void NumericUpDown_R_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                //Запускаем функцию что будет отслеживать изменения текста в элементе поля цвета по RGB
                saveTag = true;
                (sender as MahApps.Metro.Controls.NumericUpDown).ValueChanged += NumericUpDown_R_ValueChanged;
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_R_GotFocus");
            }
        }

        private void NumericUpDown_R_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                //Если элемент пустой
                if ((sender as MahApps.Metro.Controls.NumericUpDown).Value == null)
                {
                    //То задаем по умолчнаию ноль
                    (sender as MahApps.Metro.Controls.NumericUpDown).Value = 0;
                }

                //Запрещаем функцию отслеживания изменения текста элемента поля
                (sender as MahApps.Metro.Controls.NumericUpDown).ValueChanged -= NumericUpDown_R_ValueChanged;
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_R_LostFocus");
            }
        }

        //Отрабатывается когда пользователем изменяется поле ввода выбранного цвета
        private void NumericUpDown_R_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
            try
            {
                if ((sender as MahApps.Metro.Controls.NumericUpDown).Value == null)
                    return;
                DefoultColorClass_DefoultColorClass.SelectedStandartColor = false;
                //Конвертация цвета RGB в ускоренный цвет
                RGB_ToHDR();
                //Обновление панели результата выбранного цвета
                PanelResult();
                //Устанавливаем бекграунд и положение ползунка ControlLight
                SetBorderBackground();
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "NumericUpDown_R_ValueChanged");
            }
        }

        //Устанавливаем бекграунд и положение ползунка ControlLight
        private void SetBorderBackground()
        {
            try
            {
                // The palette tint shares the preview's brush instance.
                Border_VisualCelectedColor.Background = TextBox_OKColor.Background;
                // Same corner as the marker's start position in the markup.
                Canvas.SetTop(Path_Celect, 1);
                Canvas.SetLeft(Path_Celect, 278);
            }
            catch (Exception excp)
            {
                SHARED_FUNCTIONS.TraceMessage(excp.Message, "SetBorderBackground");
            }
        }

        #endregion
    }
}
