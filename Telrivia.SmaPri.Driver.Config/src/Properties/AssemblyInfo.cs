using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("SmaPri Driver 設定ツール")]
[assembly: AssemblyCompany("TELRIVIA CORPORATION")]
[assembly: AssemblyProduct("SmaPri Driver")]
[assembly: AssemblyCopyright("Copyright © 2014 TELRIVIA CORPORATION. All rights reserved.")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
