/*
 * Base class for plug-ins plus the parameter object passed to them. Version, title and description
 * are read from the derived class's own assembly attributes. doShow stores the parameter on the
 * plug-in, tags the main form with the plug-in and shows it owned by the parent form, so the form
 * can reach the parameter through its Tag.
 */
using System;
using System.Windows.Forms;
using System.Reflection;



namespace mm50simple
{
    public class mmPluginBase
    {
        /// <summary>
        /// The attributes come from the plug-in's own assembly (the assembly of its class); a
        /// missing attribute throws.
        /// </summary>
        public virtual string Version
        {
            get
            {
                AssemblyFileVersionAttribute ver = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(GetType().Assembly, typeof(AssemblyFileVersionAttribute));
                return ver.Version;

            }
        }

        /// <summary>
        /// Read from AssemblyTitleAttribute of the plug-in's own assembly. A missing attribute
        /// throws a NullReferenceException.
        /// </summary>
        public virtual String タイトル
        {
            get
            {
                AssemblyTitleAttribute at = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(GetType().Assembly, typeof(AssemblyTitleAttribute));
                return at.Title;
            }
        }

        /// <summary>
        /// Read from AssemblyDescriptionAttribute in the same way, with the same failure when it is
        /// absent.
        /// </summary>
        public virtual String 説明
        {
            get
            {
                
                AssemblyDescriptionAttribute ae = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(GetType().Assembly, typeof(AssemblyDescriptionAttribute));
                return ae.Description;
            }
        }


        public int Status { get;set; }


        /// <summary>
        /// Base returns null. A plug-in that uses the base doShow must override this to return its
        /// form, or doShow throws at f2.Tag.
        /// </summary>
        protected virtual Form mmGetFormMain() => null;

        public virtual void doInit()
        {

        }


        /// <summary>
        /// 親フォーム must be a Form or null; any other object fails the cast. Parameter is set before
        /// Show so that the form's load code can read it.
        /// </summary>
        public virtual void doShow(mmPluginParameter pa)
        {
            var f = (Form)pa.親フォーム;
            var f2 = mmGetFormMain();
            Parameter = pa;
            f2.Tag = this;
            f2.Show(f);
        }

        public virtual void doExec(mmPluginParameter pa,int nType)
        {

        }

        /// <summary>
        /// Holds the last parameter passed to doShow.
        /// </summary>
        public mmPluginParameter Parameter { get; set; }
    }

    /// <summary>
    /// プラグイン起動時のパラメータ
    /// </summary>
    public class mmPluginParameter
    {
        public mm団体 団体;
        public DateTime 健診年度;
        public Object 親フォーム;

        /// <summary>
        /// Start-up arguments.
        /// </summary>
        public string[] args; //起動時パラメータ

        /// <summary>
        /// General-purpose field.
        /// </summary>
        public Object obj; //汎用フィールド
    }



}
