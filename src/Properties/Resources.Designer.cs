using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ZisuiC.Properties {
	/// <summary>
	/// ローカライズされた文字列などを検索するためのリソース クラス
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources {
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Resources() {
		}

		/// <summary>
		/// このクラスで使用されるリソースマネージャ
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = new ResourceManager("ZisuiC.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// リソース検索時のカルチャ
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}

		internal static Bitmap donate {
			get {
				return (Bitmap)ResourceManager.GetObject("donate", resourceCulture);
			}
		}

		internal static Bitmap img_Error {
			get {
				return (Bitmap)ResourceManager.GetObject("img_Error", resourceCulture);
			}
		}

		internal static Bitmap img_File {
			get {
				return (Bitmap)ResourceManager.GetObject("img_File", resourceCulture);
			}
		}

		internal static Bitmap img_Finish {
			get {
				return (Bitmap)ResourceManager.GetObject("img_Finish", resourceCulture);
			}
		}

		internal static Bitmap img_Prog {
			get {
				return (Bitmap)ResourceManager.GetObject("img_Prog", resourceCulture);
			}
		}

		internal static string str_BuyUrl {
			get {
				return ResourceManager.GetString("str_BuyUrl", resourceCulture);
			}
		}

		internal static string str_Cancel {
			get {
				return ResourceManager.GetString("str_Cancel", resourceCulture);
			}
		}

		internal static string str_Canceled {
			get {
				return ResourceManager.GetString("str_Canceled", resourceCulture);
			}
		}

		internal static string str_CreateImage {
			get {
				return ResourceManager.GetString("str_CreateImage", resourceCulture);
			}
		}

		internal static string str_DestFolder {
			get {
				return ResourceManager.GetString("str_DestFolder", resourceCulture);
			}
		}

		internal static string str_DetectAngle {
			get {
				return ResourceManager.GetString("str_DetectAngle", resourceCulture);
			}
		}

		internal static string str_DropPreview {
			get {
				return ResourceManager.GetString("str_DropPreview", resourceCulture);
			}
		}

		internal static string str_Finished {
			get {
				return ResourceManager.GetString("str_Finished", resourceCulture);
			}
		}

		internal static string str_GetDirs {
			get {
				return ResourceManager.GetString("str_GetDirs", resourceCulture);
			}
		}

		internal static string str_Information {
			get {
				return ResourceManager.GetString("str_Information", resourceCulture);
			}
		}

		internal static string str_LoadFile {
			get {
				return ResourceManager.GetString("str_LoadFile", resourceCulture);
			}
		}

		internal static string str_NoFolder {
			get {
				return ResourceManager.GetString("str_NoFolder", resourceCulture);
			}
		}

		internal static string str_Rotate {
			get {
				return ResourceManager.GetString("str_Rotate", resourceCulture);
			}
		}

		internal static string str_Run {
			get {
				return ResourceManager.GetString("str_Run", resourceCulture);
			}
		}

		internal static string str_Save {
			get {
				return ResourceManager.GetString("str_Save", resourceCulture);
			}
		}

		internal static string str_SearchFiles {
			get {
				return ResourceManager.GetString("str_SearchFiles", resourceCulture);
			}
		}

		internal static string str_Skipped {
			get {
				return ResourceManager.GetString("str_Skipped", resourceCulture);
			}
		}

		internal static string str_Trim {
			get {
				return ResourceManager.GetString("str_Trim", resourceCulture);
			}
		}
	}
}
