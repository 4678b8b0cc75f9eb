using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ZenriVel.PixelEditor.Effects;

namespace ZenriVel.PixelEditor
{
    /// <summary>
    /// The effects by name: every EffectBaseClass subclass of this library ("None", "Bars", ...:
    /// the class name without "Effect"), and those of the plug-in assemblies loaded.
    /// </summary>
    public static class rgbEffectsClass
    {
        private static readonly Dictionary<string, Type> effects = new Dictionary<string, Type>();
        private static readonly List<string> names = new List<string>();

        static rgbEffectsClass()
        {
            AddEffects(typeof(EffectBaseClass).Assembly);
        }

        public static IList<string> EffectNames { get { return names.AsReadOnly(); } }

        /// <summary>
        /// A new effect of that name with its default parameters; null when the name is unknown.
        /// </summary>
        public static EffectBaseClass CreateEffect(string name)
        {
            Type t;
            if (string.IsNullOrEmpty(name) || !effects.TryGetValue(name, out t))
            {
                return null;
            }
            EffectBaseClass effect = (EffectBaseClass)Activator.CreateInstance(t, true);
            effect.ResetParms();
            return effect;
        }

        /// <summary>
        /// Adds the effects of every assembly in the folder; returns the errors, one a line, or ""
        /// when all loaded.
        /// </summary>
        public static string LoadEffectPlugins(string folder)
        {
            StringBuilder errors = new StringBuilder();
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                try
                {
                    AddEffects(Assembly.LoadFrom(file));
                }
                catch (Exception ex)
                {
                    errors.AppendLine(Path.GetFileName(file) + ": " + ex.Message);
                }
            }
            return errors.ToString();
        }

        /// <summary>The library's name of an effect class: its class name without "Effect".</summary>
        public static string EffectName(Type t)
        {
            return t.Name.StartsWith("Effect") ? t.Name.Substring("Effect".Length) : t.Name;
        }

        private static void AddEffects(Assembly assembly)
        {
            foreach (Type t in assembly.GetTypes())
            {
                if (t.IsAbstract || !typeof(EffectBaseClass).IsAssignableFrom(t)
                    || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    continue;
                }
                string name = EffectName(t);
                if (!effects.ContainsKey(name))
                {
                    names.Add(name);
                }
                effects[name] = t;
            }
        }
    }
}
