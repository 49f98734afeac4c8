// Stand-in for the Add-in Express ribbon components (AddinExpress.MSO ribbon tabs, groups, buttons, context
// menus): plain components holding what the designer sets; the host side in ADXAddinModule raises their events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXRibbons : long
    {
        msrOutlookExplorer = 1L << 0,
        msrOutlookMailRead = 1L << 1,
        msrOutlookMailCompose = 1L << 2,
        msrExcelWorkbook = 1L << 3,
        msrWordDocument = 1L << 4,
        msrPowerPointPresentation = 1L << 5
    }

    public enum ADXRibbonXControlSize
    {
        Regular,
        Large
    }

    public enum ADXRibbonControlPropertyType
    {
        rcpImage,
        rcpSuperTip,
        rcpPressed
    }

    public interface IRibbonControl
    {
        object Context { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(object context, ADXRibbonControlPropertyType propertyType, object value)
        {
            Context = context;
            PropertyType = propertyType;
            Value = value;
        }

        public object Context { get; }
        public ADXRibbonControlPropertyType PropertyType { get; }
        public object Value { get; set; }
    }

    public class ADXRibbonControl : Component
    {
        public ADXRibbonControl(IContainer container) => container.Add(this);

        public string Caption { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public string Id { get; set; }
        public string IdMso { get; set; }
        public string InsertBeforeId { get; set; }
        public string InsertBeforeIdMso { get; set; }
        public ADXRibbons Ribbons { get; set; }
        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
        /// <summary>The designer gives byte[] or Icon values.</summary>
        public object Glyph { get; set; }
        public Color ImageTransparentColor { get; set; }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container)
        {
        }

        public bool AutoScale { get; set; }
    }

    public class ADXRibbonContextMenu : ADXRibbonControl
    {
        public ADXRibbonContextMenu(IContainer container) : base(container)
        {
        }

        public List<string> ContextMenuNames { get; } = new List<string>();
    }

    public class ADXRibbonMenuSeparator : ADXRibbonControl
    {
        public ADXRibbonMenuSeparator(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container)
        {
        }

        public bool Enabled { get; set; } = true;
        public ADXRibbonXControlSize Size { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;
        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        internal void RaiseOnClick(IRibbonControl control, bool pressed) => OnClick?.Invoke(this, control, pressed);

        internal void RaisePropertyChanging(ADXRibbonPropertyChangingEventArgs e) => PropertyChanging?.Invoke(this, e);
    }
}
