namespace mm50simple.Properties
{
    /// <summary>
    /// 埋め込みリソース（アイコン・画像）へのアクセス
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
        static global::System.Resources.ResourceManager xResourceManager;
        static global::System.Globalization.CultureInfo xCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (xResourceManager == null)
                {
                    xResourceManager = new global::System.Resources.ResourceManager("mm50simple.Properties.Resources", typeof(Resources).Assembly);
                }
                return xResourceManager;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return xCulture; }
            set { xCulture = value; }
        }

        internal static global::System.Drawing.Icon mm10icon => (global::System.Drawing.Icon)ResourceManager.GetObject("mm10icon", xCulture);

        internal static global::System.Drawing.Icon mm60icon => (global::System.Drawing.Icon)ResourceManager.GetObject("mm60icon", xCulture);

        internal static global::System.Drawing.Icon mm70iconC => (global::System.Drawing.Icon)ResourceManager.GetObject("mm70iconC", xCulture);

        internal static global::System.Drawing.Bitmap mm70Log => (global::System.Drawing.Bitmap)ResourceManager.GetObject("mm70Log", xCulture);

        internal static global::System.Drawing.Icon mm70仮アイコン => (global::System.Drawing.Icon)ResourceManager.GetObject("mm70仮アイコン", xCulture);

        internal static global::System.Drawing.Icon mm80icon => (global::System.Drawing.Icon)ResourceManager.GetObject("mm80icon", xCulture);
    }
}
