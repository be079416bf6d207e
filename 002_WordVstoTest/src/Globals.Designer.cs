namespace WordVstoTest
{
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
	internal sealed partial class Globals
	{

		private Globals()
		{
		}

		internal static global::WordVstoTest.ThisAddIn ThisAddIn
		{
			get
			{
				return _ThisAddIn;
			}
			set
			{
				if ((_ThisAddIn == null))
				{
					_ThisAddIn = value;
				}
				else
				{
					throw new System.NotSupportedException();
				}
			}
		}

		internal static global::Microsoft.Office.Tools.Word.ApplicationFactory Factory
		{
			get
			{
				return _factory;
			}
			set
			{
				if ((_factory == null))
				{
					_factory = value;
				}
				else
				{
					throw new System.NotSupportedException();
				}
			}
		}

		internal static ThisRibbonCollection Ribbons
		{
			get
			{
				if ((_ThisRibbonCollection == null))
				{
					_ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
				}
				return _ThisRibbonCollection;
			}
		}
		
		internal static global::System.Windows.Threading.Dispatcher Dispatcher;
		
		private static ThisRibbonCollection _ThisRibbonCollection;
	}
}
