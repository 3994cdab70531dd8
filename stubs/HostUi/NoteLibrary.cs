// Plain stand-in for the product's native bridge (the note editor's template library), kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Autodesk.AutoCADM.Interop.Ribbon;

namespace Autodesk.AutoCADM.Interop
{
    /// <summary>
    /// A variable that can be inserted into a note.
    /// </summary>
    public class AmNoteVariableItem
    {
        /// <summary>
        /// Creates a variable.
        /// </summary>
        public AmNoteVariableItem(string name, string category, string value)
        {
            Name = name;
            Category = category;
            Value = value;
        }

        /// <summary>The variable's name.</summary>
        public string Name { get; private set; }

        /// <summary>The category it is listed under.</summary>
        public string Category { get; private set; }

        /// <summary>The text inserted into the note.</summary>
        public string Value { get; private set; }
    }

    /// <summary>
    /// The note-template library: its categories, and its templates (each template's text is its tooltip).
    /// </summary>
    public class AmNoteLibraryData
    {
        private List<string> mCategoryNames = new List<string>();
        private List<SymbolLibDatum> mLibraryItems = new List<SymbolLibDatum>();

        /// <summary>The names of the categories.</summary>
        public List<string> CategoryNames
        {
            get { return mCategoryNames; }
        }

        /// <summary>The templates of every category.</summary>
        public List<SymbolLibDatum> LibraryItems
        {
            get { return mLibraryItems; }
        }
    }

    /// <summary>
    /// The note editor's ribbon tab: the template library, the variables, and the text of the
    /// note being edited. Setting NoteLibraryData or Variables raises PropertyChanged.
    /// </summary>
    public class AmNoteIPETab : INotifyPropertyChanged
    {
        private static AmNoteIPETab mInstance;

        private AmNoteLibraryData mNoteLibraryData = new AmNoteLibraryData();
        private ObservableCollection<AmNoteVariableItem> mVariables = new ObservableCollection<AmNoteVariableItem>();
        private string mNoteText = string.Empty;
        private int mNextObjectId = 1;

        private AmNoteIPETab()
        {
            mNoteLibraryData.CategoryNames.Add("General");
            mNoteLibraryData.CategoryNames.Add("Material");
            AddTemplate("General", "Tolerances", "UNLESS OTHERWISE SPECIFIED, TOLERANCES ARE \u00B10.1").IsDefault = true;
            AddTemplate("General", "Edges", "BREAK ALL SHARP EDGES");
            AddTemplate("Material", "Material", "MATERIAL: {MATERIAL}").IsDefault = true;

            mVariables.Add(new AmNoteVariableItem("Date", "Drawing", "{DATE}"));
            mVariables.Add(new AmNoteVariableItem("Drawing name", "Drawing", "{DWGNAME}"));
            mVariables.Add(new AmNoteVariableItem("Material", "Part", "{MATERIAL}"));
        }

        /// <summary>
        /// Raised when NoteLibraryData or Variables is replaced.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>The one tab.</summary>
        public static AmNoteIPETab Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new AmNoteIPETab();
                }
                return mInstance;
            }
        }

        /// <summary>The template library.</summary>
        public AmNoteLibraryData NoteLibraryData
        {
            get { return mNoteLibraryData; }
            set
            {
                mNoteLibraryData = value;
                OnPropertyChanged("NoteLibraryData");
            }
        }

        /// <summary>The variables that can be inserted.</summary>
        public ObservableCollection<AmNoteVariableItem> Variables
        {
            get { return mVariables; }
            set
            {
                mVariables = value;
                OnPropertyChanged("Variables");
            }
        }

        /// <summary>The text of the note being edited.</summary>
        public string NoteText
        {
            get { return mNoteText; }
            set { mNoteText = value; }
        }

        #endregion

        #region Templates

        /// <summary>
        /// The template, or null when the category holds no template of that name.
        /// </summary>
        public SymbolLibDatum GetNoteLibraryItemData(string category, string name)
        {
            return mNoteLibraryData.LibraryItems.Find(t => t.Category == category && t.Name == name);
        }

        /// <summary>
        /// Puts the template's text into the note being edited, counting one more use of it.
        /// </summary>
        public bool LoadTemplate(string category, string name)
        {
            SymbolLibDatum template = GetNoteLibraryItemData(category, name);
            if (template == null)
            {
                return false;
            }
            mNoteText = template.Tooltip;
            template.RefCount++;
            return true;
        }

        /// <summary>
        /// Gives the template the text of the note being edited.
        /// </summary>
        public bool UpdateTemplate(string category, string name)
        {
            SymbolLibDatum template = GetNoteLibraryItemData(category, name);
            if (template == null)
            {
                return false;
            }
            template.Tooltip = mNoteText;
            return true;
        }

        /// <summary>
        /// Adds a template holding the text of the note being edited, under a new name that is
        /// handed back.
        /// </summary>
        public bool CreateTemplate(string category, ref string name)
        {
            if (!mNoteLibraryData.CategoryNames.Contains(category))
            {
                return false;
            }
            string newName = "New template";
            for (int i = 2; GetNoteLibraryItemData(category, newName) != null; i++)
            {
                newName = "New template " + i;
            }
            AddTemplate(category, newName, mNoteText);
            name = newName;
            return true;
        }

        /// <summary>
        /// Removes the template.
        /// </summary>
        public bool DeleteTemplate(string category, string name)
        {
            SymbolLibDatum template = GetNoteLibraryItemData(category, name);
            return (template != null) && mNoteLibraryData.LibraryItems.Remove(template);
        }

        /// <summary>
        /// Renames the template; fails when the category already holds the new name.
        /// </summary>
        public bool RenameTemplate(string category, string oldName, string newName)
        {
            SymbolLibDatum template = GetNoteLibraryItemData(category, oldName);
            if (template == null || GetNoteLibraryItemData(category, newName) != null)
            {
                return false;
            }
            template.Name = newName;
            return true;
        }

        /// <summary>
        /// Makes the template its category's default, handing back the name of the default it
        /// replaces, or removes its default flag.
        /// </summary>
        public bool SetDefaultTemplate(string category, string name, bool isDefault, ref string oldDefaultName)
        {
            SymbolLibDatum template = GetNoteLibraryItemData(category, name);
            if (template == null)
            {
                return false;
            }
            if (isDefault)
            {
                SymbolLibDatum oldDefault = mNoteLibraryData.LibraryItems.Find(t => t.Category == category && t.IsDefault && t != template);
                if (oldDefault != null)
                {
                    oldDefault.IsDefault = false;
                    oldDefaultName = oldDefault.Name;
                }
            }
            template.IsDefault = isDefault;
            return true;
        }

        #endregion

        /// <summary>
        /// Inserts a variable's text at the end of the note being edited.
        /// </summary>
        public void InsertVariable(string value)
        {
            mNoteText += value;
        }

        private SymbolLibDatum AddTemplate(string category, string name, string text)
        {
            SymbolLibDatum template = new SymbolLibDatum(name, category, text, string.Empty, new IntPtr(mNextObjectId++));
            mNoteLibraryData.LibraryItems.Add(template);
            return template;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
