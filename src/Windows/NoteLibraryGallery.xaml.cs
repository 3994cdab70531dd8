using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCADM.Interop;
using Autodesk.AutoCADM.Interop.Ribbon;


#if ACAD_ABOVE_23_1
#if ACAD_ABOVE_26
using WS = Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCADM.Windows
{
    public class NoteLibraryGallery : CategorizedGallery
    {
        public static readonly DependencyProperty NoteLibraryGalleryUpdateProperty;

        public bool NoteLibraryGalleryUpdate
        {
            get
            {
                return (bool)GetValue(NoteLibraryGalleryUpdateProperty);
            }
            set
            {
                SetValue(NoteLibraryGalleryUpdateProperty, value);
            }
        }

        public static RoutedEvent GalleryItemRightClicked;
        public event RoutedEventHandler WillOpenContextMenu
        {
            add
            {
                AddHandler(NoteLibraryGallery.GalleryItemRightClicked, value);
            }
            remove
            {
                RemoveHandler(NoteLibraryGallery.GalleryItemRightClicked, value);
            }
        }

        public static RoutedEvent GalleryItemRenameComplete;
        public event RoutedEventHandler GalleryItemRenameCompleteEventHandler
        {
            add
            {
                AddHandler(NoteLibraryGallery.GalleryItemRenameComplete, value);
            }
            remove
            {
                RemoveHandler(NoteLibraryGallery.GalleryItemRenameComplete, value);
            }
        }

        public static RoutedEvent NewTemplateRenamingCancelled;
        public event RoutedEventHandler NewTemplateRenamingCancelledEventHandler
        {
            add
            {
                AddHandler(NoteLibraryGallery.NewTemplateRenamingCancelled, value);
            }
            remove
            {
                RemoveHandler(NoteLibraryGallery.NewTemplateRenamingCancelled, value);
            }
        }

        static NoteLibraryGallery()
        {
            NoteLibraryGalleryUpdateProperty =
                DependencyProperty.Register("NoteLibraryGalleryUpdate", typeof(bool), typeof(NoteLibraryGallery),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, OnNoteLibraryGalleryUpdateChanged));

            GalleryItemRightClicked = EventManager.RegisterRoutedEvent("WillOpenContextMenu", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SymbolLibraryControl));
            GalleryItemRenameComplete =
                EventManager.RegisterRoutedEvent("GalleryItemRenameCompleteEventHandler", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SymbolLibraryControl));
            NewTemplateRenamingCancelled =
                EventManager.RegisterRoutedEvent("NewTemplateRenamingCancelledEventHandler", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SymbolLibraryControl));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NoteLibraryGallery), new FrameworkPropertyMetadata(typeof(NoteLibraryGallery)));
        }

        protected int mReservedRowNum = 2;
        protected string mImageUri = string.Empty;
        private Popup popup;

        private NoteLibraryGalleryItem rightClickedItem;

        public NoteLibraryGallery()
        {
            this.ContextMenu = new ContextMenu();
            init();
            AmNoteIPETab.Instance.PropertyChanged += AmNoteIPETab_PropertyChanged; 
            ObservableThemedSource.Instance.PropertyChanged += ObservableThemedSource_PropertyChanged; 
        }

        public void init()
        {
            this.ImageUri = "res:///acadm.dll/$10/$RC_AMNOTE_TEMPLATES/32"; 
            this.Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
            this.LabelText = Properties.Resources.IDS_RIBBON_NOTE_TEMPLATES;
            this.TTip = GetTooltip("amid_amnote_templates");
            // Wide enough for the template name beside its image.
            this.ItemWidth = 175;
            this.ItemHeight = 44;
            this.ColumnsNumber = 2;

            GalleryItemRenameCompleteEventHandler += (sender, e) =>
            {
                NoteLibraryGalleryItem item = e.OriginalSource as NoteLibraryGalleryItem;
                if(item!=null)
                {
                    this.UpdateNoteTemplateGalleryItem(item.Category, item.Text);
                }
            };

            NewTemplateRenamingCancelledEventHandler += (sender, e) =>
            {
                NoteLibraryGalleryItem item = e.OriginalSource as NoteLibraryGalleryItem;
                if (item != null)
                {
                    string categoryName = item.Category;
                    string templateName = item.Text;
                    if (AmNoteIPETab.Instance.DeleteTemplate(categoryName, templateName))
                    {
                        Category category = this.mCategories[categoryName];
                        category.DeleteItem(templateName);
                    }
                }
            };
        }

        public void LoadItems()
        {
            this.mItems.Clear();
            this.mCategories.Clear();
            AmNoteLibraryData data = AmNoteIPETab.Instance.NoteLibraryData;
            foreach (string category in data.CategoryNames)
            {
                Category disCategory = new Category(category);
                this.mCategories[category] = disCategory;
                disCategory.AddMenuItem(Properties.Resources.IDS_RIBBON_NOTE_ADD_TEMPLATE, null, null, false, SelectAddTemplate);
            }

            foreach (SymbolLibDatum item in data.LibraryItems)
            {
                BitmapSource bitmapSource = RibbonUtil.GetBitmapSourceFromHBitmap(item.HBMP);
                NoteLibraryGalleryItem galleryItem =
                new NoteLibraryGalleryItem(0, item.Name, bitmapSource, item.Category, item.Tooltip, item.IsDefault,item.RefCount,item.ObjectId);
                this.mItems.Add(galleryItem);
                item.DeleteBMP();
            }

            this.PopulateData();

            foreach (var entry in this.mCategories)
            {
                Category category = entry.Value;
                ScrollViewer scrollViewer = (ScrollViewer)category.Template.FindName("LibraryScrollViewer", category);
                scrollViewer.Width = ColumnsNumber * ItemWidth + 11;
                scrollViewer.Height = this.mReservedRowNum * ItemHeight + 1;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            foreach (var entry in this.mCategories)
            {
                Category category = entry.Value;
                ScrollViewer scrollViewer = (ScrollViewer)category.Template.FindName("LibraryScrollViewer", category);
                scrollViewer.Width = ColumnsNumber * ItemWidth + 11;
                scrollViewer.Height = this.mReservedRowNum * ItemHeight + 1;
            }

            this.MouseRightButtonUp += (sender, e) => 
            {
                e.Handled = true;
            };

            InitContextMenu();
        }

        private void InitContextMenu()
        {
            MenuItem updateContextItem = new MenuItem();
            updateContextItem.Header = Properties.Resources.IDS_RIBBON_NOTE_UPDATE_TEMPLATE;
            updateContextItem.Click += this.OnContextItemUpdateClicked;

            MenuItem deleteContextItem = new MenuItem();
            deleteContextItem.Header = Properties.Resources.IDS_RIBBON_NOTE_DELETE_TEMPLATE;
            deleteContextItem.Click += this.OnContextItemDeleteClicked;

            MenuItem renameContextItem = new MenuItem();
            renameContextItem.Header = Properties.Resources.IDS_RIBBON_NOTE_RENAME_TEMPLATE;
            renameContextItem.Click += this.OnContextItemRenameClicked;

            MenuItem setDefaultContextItem = new MenuItem();
            setDefaultContextItem.Header = Properties.Resources.IDS_RIBBON_NOTE_SETDEFAULT_TEMPLATE;
            setDefaultContextItem.Click += this.OnContextItemSetDefaultClicked;

            MenuItem removeDefaultContextItem = new MenuItem();
            removeDefaultContextItem.Header = Properties.Resources.IDS_RIBBON_NOTE_REMOVEDEFAULT_TEMPLATE;
            removeDefaultContextItem.Click += this.OnContextItemRemoveDefaultClicked;

            this.ContextMenu.Items.Clear();
            this.ContextMenu.Items.Add(updateContextItem);
            this.ContextMenu.Items.Add(deleteContextItem);
            this.ContextMenu.Items.Add(renameContextItem);
            this.ContextMenu.Items.Add(setDefaultContextItem);
            this.ContextMenu.Items.Add(removeDefaultContextItem);
            popup = this.Template.FindName("PART_GalleryControlPopup", this) as Popup;
            if (popup != null)
            {
                this.WillOpenContextMenu += (s, e1) =>
                {
                    e1.Handled = true;
                    this.rightClickedItem = e1.OriginalSource as NoteLibraryGalleryItem;
                    this.popup.StaysOpen = true;
                    this.ContextMenu.Closed += this.UnDockPopupOnContextMenuClosed;
                    this.ContextMenu.IsOpen = true;
                };


            }

        }

        private void UnDockPopupOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            e.Handled = true;
            if (this.popup != null)
            {
                this.popup.StaysOpen = false;
            }
            this.LostKeyboardFocus -= this.UnDockPopupOnLostKeyboardFocus;
        }
        private void UnDockPopupOnContextMenuClosed(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Keyboard.Focus(this);
            if (this.popup != null)
            {
                this.popup.StaysOpen = false;
            }
            this.LostKeyboardFocus += this.UnDockPopupOnLostKeyboardFocus;
            this.ContextMenu.Closed -= this.UnDockPopupOnContextMenuClosed;
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
                return;
            }
        }

        protected override void dropDownOpenChanged(bool isOpen)
        {
            base.dropDownOpenChanged(isOpen);
            if (rightClickedItem != null)
            {
                if (rightClickedItem.IsRenaming)
                {
                    this.rightClickedItem.completeRename();
                }
                rightClickedItem = null;
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (rightClickedItem != null && rightClickedItem.IsRenaming)
            {
                if (this.rightClickedItem.isMouseOutsideTextBox())
                {
                    this.rightClickedItem.completeRename();
                    e.Handled = true;
                    Keyboard.Focus(this);
                }
            }
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            if (rightClickedItem != null && rightClickedItem.IsRenaming)
            {
                if (this.rightClickedItem.isMouseOutsideTextBox())
                {
                    this.rightClickedItem.completeRename();
                    e.Handled = true;
                    Keyboard.Focus(this);
                }
            }
        }

        private void OnContextItemUpdateClicked(object sender, RoutedEventArgs e)
        {
            string categoryName = this.rightClickedItem.Category;
            string templateName = this.rightClickedItem.Text;
            if (AmNoteIPETab.Instance.UpdateTemplate(categoryName, templateName))
            {
                this.UpdateNoteTemplateGalleryItem(categoryName, templateName);
            }
        }

        private void OnContextItemDeleteClicked(object sender, RoutedEventArgs e)
        {
            string categoryName = this.rightClickedItem.Category;
            string templateName = this.rightClickedItem.Text;
            if (AmNoteIPETab.Instance.DeleteTemplate(categoryName, templateName))
            {
                Category category = this.mCategories[categoryName];
                category.DeleteItem(templateName);
            }
        }

        private void OnContextItemRenameClicked(object sender, RoutedEventArgs e)
        {
            this.rightClickedItem.startEditNameText(false);
        }

        private void OnContextItemSetDefaultClicked(object sender, RoutedEventArgs e)
        {
            string categoryName = this.rightClickedItem.Category;
            string templateName = this.rightClickedItem.Text;
            string oldDefaultName = string.Empty;
            if (AmNoteIPETab.Instance.SetDefaultTemplate(categoryName, templateName, true, ref oldDefaultName))
            {
                this.UpdateNoteTemplateGalleryItem(categoryName, templateName);
                if (!string.IsNullOrEmpty(oldDefaultName))
                {
                    this.UpdateNoteTemplateGalleryItem(categoryName, oldDefaultName);
                }
            }
        }

        private void OnContextItemRemoveDefaultClicked(object sender, RoutedEventArgs e)
        {
            string categoryName = this.rightClickedItem.Category;
            string templateName = this.rightClickedItem.Text;
            string oldDefaultName = string.Empty;
            if (AmNoteIPETab.Instance.SetDefaultTemplate(categoryName, templateName, false, ref oldDefaultName))
            {
                this.UpdateNoteTemplateGalleryItem(categoryName, templateName);
            }
        }

        public int ReservedRowNum
        {
            get
            {
                return this.mReservedRowNum;
            }
            set
            {
                this.mReservedRowNum = value;
            }
        }

        public string ImageUri
        {
            get
            {
                return this.mImageUri;
            }
            set
            {
                this.mImageUri = value;
            }
        }

        void ObservableThemedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           if (e.PropertyName == "Images")
           {
               this.Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
           }
        }

        private static void OnNoteLibraryGalleryUpdateChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            if (!(bool)args.NewValue)
            {
                return;
            }
            NoteLibraryGallery gallery = element as NoteLibraryGallery;
            if (gallery == null)
            {
                return;
            }
            gallery.LoadItems();
        }

        protected override void SelectItem(object sender, EventArgs e)
        {
            NoteLibraryGalleryItem item = sender as NoteLibraryGalleryItem;
            if (item == null)
            {
                return;
            }
            string categoryName = item.Category;
            string templateName = item.Text;
            if (AmNoteIPETab.Instance.LoadTemplate(categoryName, templateName))
            {
                this.UpdateNoteTemplateGalleryItem(categoryName, templateName);
            }
        }

        protected void SelectAddTemplate(object sender, EventArgs e)
        {
            GalleryMenuItem item = sender as GalleryMenuItem;
            if (item == null)
            {
                return;
            }
            string categoryName = item.Category;
            string templateName = string.Empty;
            if (AmNoteIPETab.Instance.CreateTemplate(categoryName, ref templateName))
            {
                SymbolLibDatum data = AmNoteIPETab.Instance.GetNoteLibraryItemData(categoryName, templateName);
                if (data == null)
                {
                    return;
                }
                BitmapSource bitmapSource = RibbonUtil.GetBitmapSourceFromHBitmap(data.HBMP);
                data.DeleteBMP();
                NoteLibraryGalleryItem galleryItem =
                new NoteLibraryGalleryItem(0, data.Name, bitmapSource, data.Category, data.Tooltip, data.IsDefault, data.RefCount, data.ObjectId);
                galleryItem.Click += new EventHandler(SelectItem);
                galleryItem.MouseLeftButtonUp += ItemClick;
                Category disCategory = mCategories[categoryName];
                disCategory.AddItem(galleryItem);
                ScrollViewer scrollViewer = (ScrollViewer)disCategory.Template.FindName("LibraryScrollViewer", disCategory);
                if (scrollViewer != null)
                {
                    scrollViewer.ScrollToBottom();
                }
                
                this.rightClickedItem = galleryItem;
                galleryItem.startEditNameText(true);
            }
        }

        private void UpdateNoteTemplateGalleryItem(string categoryName, string templateName)
        {
            SymbolLibDatum data = AmNoteIPETab.Instance.GetNoteLibraryItemData(categoryName, templateName);
            if (data == null)
            {
                return;
            }
            BitmapSource bitmapSource = RibbonUtil.GetBitmapSourceFromHBitmap(data.HBMP);
            data.DeleteBMP();
            NoteLibraryGalleryItem galleryItem =
            new NoteLibraryGalleryItem(0, data.Name, bitmapSource, data.Category, data.Tooltip, data.IsDefault, data.RefCount, data.ObjectId);
            galleryItem.Click += new EventHandler(SelectItem);
            galleryItem.MouseLeftButtonUp += ItemClick;
            Category disCategory = mCategories[categoryName];
            disCategory.UpdateItem(galleryItem);
        }

        private void AmNoteIPETab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NoteLibraryData")
            {
                //update all the templates shown in current gallery
                LoadItems();
            }
        }

    }

    public class NoteLibraryGalleryItem : GalleryControlItem
    {
        public static readonly DependencyProperty IsDefaultProperty;

        public bool IsDefault
        {
            get
            {
                return (bool)GetValue(IsDefaultProperty);
            }
            set
            {
                SetValue(IsDefaultProperty, value);
            }
        }

        public static readonly DependencyProperty IsRenamingProperty;

        public bool IsRenaming
        {
            get
            {
                return (bool)GetValue(IsRenamingProperty);
            }
            set
            {
                SetValue(IsRenamingProperty, value);
            }
        }

        static NoteLibraryGalleryItem()
        {
            IsDefaultProperty =
            DependencyProperty.Register("IsDefault", typeof(bool), typeof(NoteLibraryGalleryItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            IsRenamingProperty =
            DependencyProperty.Register("IsRenaming", typeof(bool), typeof(NoteLibraryGalleryItem),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NoteLibraryGalleryItem), new FrameworkPropertyMetadata(typeof(NoteLibraryGalleryItem)));
        }

        private IntPtr mObjectId;
        private int mRefCount;

        private TextBox mNameTextEdit;
        private bool mIsNewItem = false;


        public NoteLibraryGalleryItem(int id, string text, BitmapSource image,string category, object tooltip,bool isDefault, int refCount, IntPtr objectId)
            : base(id, text, image,category,tooltip)
        {
            this.IsDefault = isDefault;
            this.mObjectId = objectId;
            this.mRefCount = refCount;
        }

        public override GalleryControlItem Clone()
        {
            NoteLibraryGalleryItem item = new NoteLibraryGalleryItem(this.ID, this.Text, this.Image, this.Category, this.Tooltip, this.IsDefault,this.RefCount,this.ObjectId);
            item.Style = this.Style;
            item.Width = this.Width;
            item.Height = this.Height;
            return item;
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(NoteLibraryGallery.GalleryItemRightClicked));
            e.Handled = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.mNameTextEdit = this.Template.FindName("ItemTextBox", this) as TextBox;
            if ((this.mNameTextEdit != null))
            {
                this.mNameTextEdit.KeyUp +=
                    (sender, e) =>
                    {
                        switch (e.Key)
                        {
                            case Key.Enter:
                                this.completeRename();
                                e.Handled = true;
                                break;
                            case Key.Escape:
                                this.cancelRename(true);
                                e.Handled = true;
                                break;
                            case Key.Space:
                            case Key.End:
                            case Key.Home:
                                e.Handled = true;
                                break;
                        }
                    };

                this.mNameTextEdit.PreviewLostKeyboardFocus +=
                    (sender, e) =>
                    {
                        if (this.mNameTextEdit.IsKeyboardFocusWithin)
                        {
                            e.Handled = true;
                        }
                    };
            }
        }

        public void startEditNameText(bool isNewItem)
        {
            this.mIsNewItem = isNewItem;
            if ((this.mNameTextEdit != null))
            {
                this.IsRenaming = true;
                Keyboard.Focus(this.mNameTextEdit);
                this.mNameTextEdit.SelectAll();
            }
        }

        public void completeRename()
        {
            if ((this.mNameTextEdit != null))
            {
                string newName = this.mNameTextEdit.Text.Trim();
                if (string.IsNullOrEmpty(newName) || newName.Equals(this.Text))
                {
                    cancelRename(false);
                    return;
                }

                if (AmNoteIPETab.Instance.RenameTemplate(this.Category, this.Text, newName))
                {
                    this.Text = newName;
                    RaiseEvent(new RoutedEventArgs(NoteLibraryGallery.GalleryItemRenameComplete));
                }

                this.IsRenaming = false;
            }
        }

        public void cancelRename(bool pressedEsc)
        {
            if ((this.mNameTextEdit != null))
            {
                this.mNameTextEdit.Text = this.Text;
                this.IsRenaming = false;
            }

            if (this.mIsNewItem & pressedEsc)
            {
                RaiseEvent(new RoutedEventArgs(NoteLibraryGallery.NewTemplateRenamingCancelled));
            }
        }

        public bool isMouseOutsideTextBox()
        {
            if (null == this.mNameTextEdit)
                return true;
            return !this.mNameTextEdit.IsMouseCaptureWithin;
        }

        public IntPtr ObjectId
        {
            get
            {
                return this.mObjectId;
            }
            set
            {
                this.mObjectId = value;
            }
        }

        public int RefCount
        {
            get
            {
                return this.mRefCount;
            }
            set
            {
                this.mRefCount = value;
            }
        }

    }

    public class NoteVariableGallery : CategorizedGallery
    {
        private int mReservedRowNum = 20;
        public NoteVariableGallery()
        {
            AmNoteIPETab.Instance.PropertyChanged += AmNoteIPETab_PropertyChanged;  
            this.LabelText = Properties.Resources.IDS_RIBBON_NOTE_VARIABLES;
            this.TTip = GetTooltip("amid_amnote_variables");
        }

        static NoteVariableGallery()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NoteVariableGallery), new FrameworkPropertyMetadata(typeof(NoteVariableGallery)));
        }

        private void AmNoteIPETab_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Variables")
            {
                ReloadItems();
            }
        }
        protected void InsertVariable(NoteVariableGalleryItem item)
        { 
            AmNoteIPETab.Instance.InsertVariable(item.Value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ReloadItems();
        }

        protected void ReloadItems()
        {
            this.mItems.Clear();
            this.mCategories.Clear();
            ObservableCollection<AmNoteVariableItem> data = AmNoteIPETab.Instance.Variables;
            if (data == null)
            {
                return;
            }
            foreach (AmNoteVariableItem varItem in data)
            {
                NoteVariableGalleryItem item = new NoteVariableGalleryItem(varItem.Name, varItem.Category, varItem.Value);
                this.mItems.Add(item);
            }

            this.PopulateData();
            foreach (var entry in this.mCategories)
            {
                Category category = entry.Value;

                category.Width = ColumnsNumber * ItemWidth + 11;
                ScrollViewer scrollViewer = (ScrollViewer)category.Template.FindName("LibraryScrollViewer", category);
                if (scrollViewer != null && category.Items != null)
                {
                    scrollViewer.Width = ColumnsNumber * ItemWidth + 11;
                    scrollViewer.Height = (Math.Min(mReservedRowNum,category.Items.Count)) * ItemHeight + 2;
                }
            }
        }

        protected override void SelectItem(object sender, EventArgs e)
        {
            NoteVariableGalleryItem item = sender as NoteVariableGalleryItem;
            if (item != null)
            {
                this.InsertVariable(item);
                return;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
                return;
            }
        }

    }


    public class NoteVariableGalleryItem : GalleryControlItem
    {
        protected string mValue = string.Empty;

        public NoteVariableGalleryItem(string text, string category, string value)
            : base(0, text, "",category, text)
        {
            this.mValue = value;
        }

        public string Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                this.mValue = value;
            }
        }
    }

    public class NoteRibbonControl : SymbolLibraryControl
    {
        public NoteRibbonControl()
        {
            SymbolType = SymbolLibData.GetNoteType();
            CmdStr = "_amnote\r";
            LabelText = Properties.Resources.IDS_RIBBON_NOTE_LABEL;
            this.ImageUri = "res:///acadm.dll/$10/$RC_LEADERM/32";
            this.MenuImageUri = "res:///acadm.dll/$10/$RC_LEADERM_16/22";
            this.mMacroId = "amid_amnote";
            Init();
        }
    }

    public class SurfTextRibbonControl : SymbolLibraryControl
    {
        public SurfTextRibbonControl()
        {
            SymbolType = SymbolLibData.GetSurfType();
            CmdStr = "_amsurfsym\r";
            LabelText = Properties.Resources.IDS_RIBBON_SURF_LABEL;
            this.ImageUri = "res:///acadm.dll/$10/$RC_SURFSM/32";
            this.MenuImageUri = "res:///acadm.dll/$10/$RC_SURFSM_16/22";
            this.mMacroId = "amid_amsurfsym";
            Init();
        }
    }

    public class WeldingRibbonControl : SymbolLibraryControl
    {
        public WeldingRibbonControl()
        {
            SymbolType = SymbolLibData.GetWeldingType();
            CmdStr = "_amweldsym\r";
            LabelText = Properties.Resources.IDS_RIBBON_WELDING_LABEL;
            ImageUri = "res:///acadm.dll/$10/$RC_WELD/32";
            MenuImageUri = "res:///acadm.dll/$10/$RC_WELD_16/22";
            mMacroId = "amid_amweldsym";
            Init();
        }
    }

    public class FCFRibbonControl : SymbolLibraryControl
    {
        public FCFRibbonControl()
        {
            SymbolType = SymbolLibData.GetFCFType();
            CmdStr = "_amfcframe\r";
            LabelText = Properties.Resources.IDS_RIBBON_FCF_LABEL;
            ImageUri = "res:///acadm.dll/$10/$RC_FCFRM_16/22";
            MenuImageUri = "res:///acadm.dll/$10/$RC_FCFRM_16/22";
            mMacroId = "amid_amfcframe";
            Init();
        }
    }
}
#endif
#endif
