// Stand-in for the Add-in Express module (AddinExpress.MSO.ADXAddinModule) and the framework's host side:
// what Office and the loader do with the module is done here by plain calls from the example host and the tests.
using System;
using System.ComponentModel;
using System.Linq;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXOfficeHostApp
    {
        ohaExcel = 1,
        ohaWord = 2,
        ohaOutlook = 4,
        ohaPowerPoint = 8
    }

    public delegate void ADXKeyDown_EventHandler(object sender, ADXKeyDownEventArgs e);

    public class ADXKeyDownEventArgs : EventArgs
    {
    }

    public class ADXAddinModule : Component
    {
        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; private set; }
        public bool HandleShortcuts { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXKeyDown_EventHandler OnKeyDown;

        // COM registration of the add-in: there is no COM registry here, so nothing to do.
        public static void ADXRegister(Type t)
        {
        }

        public static void ADXUnregister(Type t)
        {
        }

        public virtual IContainer GetContainer() => null;

        protected virtual void OnHostApplicationInitialized()
        {
        }

        public virtual void UninstallControls()
        {
        }

        // Host side: what Office and the loader do.

        /// <summary>Loads the module into the host application, as the framework does when Office starts the add-in.</summary>
        public void ConnectToHost(object hostApplication)
        {
            HostApplication = hostApplication;
            CurrentInstance = this;
            OnHostApplicationInitialized();
        }

        public void DisconnectFromHost()
        {
            UninstallControls();
            HostApplication = null;
        }

        public void RaiseKeyDown() => OnKeyDown?.Invoke(this, new ADXKeyDownEventArgs());

        /// <summary>Searches the current container (InitializeComponent may have replaced it) by caption; null if none.</summary>
        public ADXRibbonControl FindControl(string caption) =>
            GetContainer().Components.OfType<ADXRibbonControl>()
                .FirstOrDefault(c => string.Equals(c.Caption, caption, StringComparison.OrdinalIgnoreCase));

        /// <summary>An exception from the add-in's handler is written to Console.Error and the host goes on.</summary>
        public void Click(ADXRibbonControl control, object context)
        {
            var button = (ADXRibbonButton)control;
            // Office raises no action for a disabled control.
            if (!button.Enabled)
            {
                Console.Error.WriteLine($"'{button.Caption}' is disabled");
                return;
            }
            try
            {
                button.RaiseOnClick(new RibbonControl(context), false);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }

        /// <summary>Asks the control for a property in a context; the handlers may change the current value.</summary>
        public object GetPropertyValue(ADXRibbonControl control, ADXRibbonControlPropertyType type, object context)
        {
            var button = (ADXRibbonButton)control;
            object value = type == ADXRibbonControlPropertyType.rcpImage ? control.Glyph
                : type == ADXRibbonControlPropertyType.rcpSuperTip ? control.SuperTip
                : (object)false;
            var e = new ADXRibbonPropertyChangingEventArgs(context, type, value);
            try
            {
                button.RaisePropertyChanging(e);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            return e.Value;
        }

        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(object context) => Context = context;

            public object Context { get; }
        }
    }

    public class ADXExcelAppEvents : Component
    {
        public ADXExcelAppEvents(IContainer container) => container.Add(this);
    }

    public class ADXWordAppEvents : Component
    {
        public ADXWordAppEvents(IContainer container) => container.Add(this);
    }
}
