// Plain stand-in for the CAD host's UI-binding objects (the host is not rebuilt here).
using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.AutoCAD.ApplicationServices;
using CoreApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCAD.Windows.Data
{
    /// <summary>
    /// The objects that UI bindings read.
    /// </summary>
    public class UIBindings
    {
        private SystemVariables mSystemVariables = new SystemVariables();

        /// <summary>
        /// The system variables, by name.
        /// </summary>
        public SystemVariables SystemVariables
        {
            get { return mSystemVariables; }
        }
    }

    /// <summary>
    /// One bindable object per system variable.
    /// </summary>
    public class SystemVariables
    {
        private Dictionary<string, SystemVariable> mVariables = new Dictionary<string, SystemVariable>();

        /// <summary>
        /// The variable of that name, or null when the host has none.
        /// </summary>
        public SystemVariable this[string name]
        {
            get
            {
                string key = name.ToUpperInvariant();
                SystemVariable variable;
                if (!mVariables.TryGetValue(key, out variable))
                {
                    try
                    {
                        CoreApp.GetSystemVariable(key);
                    }
                    catch (Runtime.Exception)
                    {
                        return null;
                    }
                    variable = new SystemVariable(key);
                    mVariables.Add(key, variable);
                }
                return variable;
            }
        }
    }

    /// <summary>
    /// A system variable for bindings: raises PropertyChanged for Value when the variable is set.
    /// </summary>
    public class SystemVariable : INotifyPropertyChanged
    {
        internal SystemVariable(string name)
        {
            Name = name;
            Application.SystemVariableChanged += Application_SystemVariableChanged;
        }

        /// <summary>
        /// Raised when Value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The variable's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The variable's value; setting it sets the system variable.
        /// </summary>
        public object Value
        {
            get { return CoreApp.GetSystemVariable(Name); }
            set { CoreApp.SetSystemVariable(Name, value); }
        }

        private void Application_SystemVariableChanged(object sender, SystemVariableChangedEventArgs e)
        {
            if (e.Changed && string.Compare(e.Name, Name, true) == 0 && PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
