#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Evvilor.Quaterix.Droid.Resource", IsApplication=true)]

namespace Evvilor.Quaterix.Droid
{
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
