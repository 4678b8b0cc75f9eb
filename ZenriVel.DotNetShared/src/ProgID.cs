using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZenriVel.DotNetShared
{
    public static class ProgID
    {
        /// <summary>
        /// The type registered for a COM ProgID. Where the runtime has no COM activation (Mono),
        /// the class carrying that [ProgId] is looked for among the assemblies in the program's
        /// folder; null when there is none.
        /// </summary>
        public static Type GetTypeFromProgID(string progID)
        {
            try
            {
                return Type.GetTypeFromProgID(progID);
            }
            catch (NotImplementedException)
            {
            }

            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(file).GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type t in types)
                {
                    ProgIdAttribute attr = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if (attr != null && attr.Value == progID)
                    {
                        return t;
                    }
                }
            }
            return null;
        }
    }
}
