using System.ComponentModel;
using System.Configuration;

namespace AlnoRa.My
{
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal sealed class MySettings : ApplicationSettingsBase
	{
		private static MySettings defaultInstance = (MySettings)SettingsBase.Synchronized(new MySettings());

		public static MySettings Default
		{
			get
			{
				return defaultInstance;
			}
		}

		[ApplicationScopedSetting()]
		[SpecialSettingAttribute(SpecialSetting.WebServiceUrl)]
		[System.Diagnostics.DebuggerNonUserCode()]
		[DefaultSettingValue("http://localhost:4631/ServiceTeste.asmx")]
		public string InteropHPWS_WSTeste_ServiceTeste
		{
			get
			{
				return (string)this["InteropHPWS_WSTeste_ServiceTeste"];
			}
		}
	}

	[System.Diagnostics.DebuggerNonUserCode()]
	internal static class MySettingsProperty
	{
		[System.ComponentModel.Design.HelpKeyword("My.Settings")]
		internal static MySettings Settings
		{
			get
			{
				return MySettings.Default;
			}
		}
	}

}
