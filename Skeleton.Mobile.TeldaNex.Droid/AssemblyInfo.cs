using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;

[assembly: AssemblyTitle("Skeleton.Mobile.TeldaNex.Android")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("")]
[assembly: AssemblyProduct("Skeleton.Mobile.TeldaNex.Android")]
[assembly: AssemblyCopyright("Copyright ©  2017")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: Android.Runtime.ResourceDesignerAttribute("Skeleton.Mobile.TeldaNex.Droid.Resource", IsApplication = true)]
