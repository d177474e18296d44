using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using WebPos.Properties;

namespace App
{
    internal static class Program
    {
        /// <summary>Opens the window named by the first argument, else by the ActivateWindow setting: services, cashier or terminal.</summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Creating an instance runs the static constructor, which hooks assembly and resource
            // resolving before any form loads its libraries.
            new AssemblyResolver();
            Application.EnableVisualStyles();
            string window = args.Length > 0 ? args[0] : Settings.Default.ActivateWindow;
            // Any value other than "cashier" or "terminal", an empty one included, opens the order
            // board.
            Application.Run(window == "cashier" ? new CardReaderForm() : window == "terminal" ? (Form)new CardTerminalForm() : new OrderBoardForm());
        }
    }

    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(String str)
        {
            ;
        }
    }

    internal sealed class AssemblyResolver
    {
        static AssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            // Loaded by the executing assembly's own name and kept to answer resource lookups.
            Assembly = System.Reflection.Assembly.Load(System.Reflection.Assembly.GetExecutingAssembly().GetName());
        }
        /// <summary>
        /// Assembly loaded by the name derived from the executing assembly.
        /// </summary>
        private static readonly System.Reflection.Assembly Assembly;
        public AssemblyResolver()
        {
        }
        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
        {
            // A missing assembly is looked for as its simple name plus ".dll" in the program
            // folder; returning null leaves the usual load failure in place.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, new AssemblyName(e.Name).Name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }

        /// <summary>
        /// Answers only when this assembly holds a manifest resource of the requested name.
        /// </summary>
        private static Assembly OnResourceResolve(object sender, ResolveEventArgs e) => Assembly.GetManifestResourceInfo(e.Name) != null ? Assembly : null;
    }

    internal sealed class ResourceCache
    {
        static readonly Hashtable forms = new Hashtable();
        static readonly Hashtable instances = new Hashtable();
    }
}
