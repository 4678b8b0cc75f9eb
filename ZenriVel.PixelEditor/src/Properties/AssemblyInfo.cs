using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Form1 shows the product, version and copyright read from these attributes.
[assembly: AssemblyTitle("ZenriVel Pixel Editor")]
[assembly: AssemblyCompany("ZenriVel")]
[assembly: AssemblyProduct("ZenriVel Pixel Editor")]
[assembly: AssemblyCopyright("Copyright © " + ZenriVel.AssemblyConstants.FirstPublicationYear + "-" + ZenriVel.AssemblyConstants.CurrentPublicationYear + " ZenriVel")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
// The tests drive the program's internal parts (PE_Registry, PlaybackLocationEnum, ...).
[assembly: InternalsVisibleTo("ZenriVel.Tests")]
