using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using Tellevio.Base.Settings.Interfaces;
using Tellevio.Photoshop.Settings.Models;

// General information about an assembly is controlled through the following
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
[assembly: AssemblyTitle("Tellevio.Photoshop.Settings")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("tellevio")]
[assembly: AssemblyProduct("Tellevio.Photoshop.Settings")]
[assembly: AssemblyCopyright("Copyright © 2012 Brirero Ltd.")]
[assembly: AssemblyCulture("")]
[assembly: NeutralResourcesLanguage("en")]

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.

[assembly: ComVisible(false)]

// The following GUID is for the ID of the typelib if this project is exposed to COM

[assembly: Guid("cb2fc70a-1865-48f8-938b-4477c8807033")]

// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//
[assembly: AssemblyFileVersion("2.0.1.0")]
[assembly: Tellevio.Base.Settings.Exports(typeof(IXmp), typeof(XmpExtension), true, false)]
[assembly: Tellevio.Base.Settings.Exports(typeof(IPhotoshop), typeof(PhotoshopExtension), true, false)]
