using System;
using System.Runtime.InteropServices;

namespace ZisuiC {
	#region BMP定義
	/// <summary>
	/// BITMAPFILEHEADER構造体
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct BITMAPFILEHEADER {
		//misalignment BmpHeader 
		public UInt16 bfType;
		public UInt32 bfSize;
		public UInt16 bfReserved1;
		public UInt16 bfReserved2;
		public UInt32 bfOffBits;
	}
	#endregion

	#region 唐突にCOMとか使い出す
	/// <summary>
	/// タスクバーリスト定義
	/// </summary>
	[
		ComImport(),
		Guid("56FDF342-FD6D-11D0-958A-006097C9A090"),
		InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	public interface ITaskbarList
	{
		/// <summary>
		/// 初期化?
		/// </summary>
		void HrInit();
		/// <summary>
		/// タブを追加
		/// </summary>
		/// <param name="hwnd"></param>
		void AddTab([In] IntPtr hwnd);
		/// <summary>
		/// タブを削除
		/// </summary>
		/// <param name="hwnd"></param>
		void DeleteTab([In] IntPtr hwnd);
		/// <summary>
		/// タブをアクティブに
		/// </summary>
		/// <param name="hwnd"></param>
		void ActivateTab([In] IntPtr hwnd);
		/// <summary>
		/// タブを有効化
		/// </summary>
		/// <param name="hwnd"></param>
		void SetActivateAlt([In] IntPtr hwnd);
	}
	/// <summary>
	/// ITaskbarList拡張
	/// </summary>
	[
		ComImport(),
		Guid("602D4995-B13A-429B-A66E-1935E44F4317"),
		InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	public interface ITaskbarList2 : ITaskbarList
	{
		/// <summary>
		/// 初期化?
		/// </summary>
		new void HrInit();
		/// <summary>
		/// タブを追加
		/// </summary>
		/// <param name="hwnd"></param>
		new void AddTab([In] IntPtr hwnd);
		/// <summary>
		/// タブを削除
		/// </summary>
		/// <param name="hwnd"></param>
		new void DeleteTab([In] IntPtr hwnd);
		/// <summary>
		/// タブをアクティブに
		/// </summary>
		/// <param name="hwnd"></param>
		new void ActivateTab([In] IntPtr hwnd);
		/// <summary>
		/// タブを有効化
		/// </summary>
		/// <param name="hwnd"></param>
		new void SetActivateAlt([In] IntPtr hwnd);
		/// <summary>
		/// フルスクリーンウィンドウのマーク
		/// </summary>
		/// <param name="hwnd"></param>
		/// <param name="fFullscreen"></param>
		void MarkFullscreenWindow([In] IntPtr hwnd, [In] Int32 fFullscreen);
	}
	/// <summary>
	/// タスクバー進捗状態
	/// </summary>
	public enum TBPFLAG
	{
		TBPF_NOPROGRESS = 0,
		TBPF_NORMAL = 0x2,
	}
	/// <summary>
	/// ITaskbarList2拡張(進捗表示)
	/// </summary>
	[
		ComImport(),
		Guid("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF"),
		InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	public interface ITaskbarList3 : ITaskbarList2
	{
		new void HrInit();
		new void AddTab([In] IntPtr hwnd);
		new void DeleteTab([In] IntPtr hwnd);
		new void ActivateTab([In] IntPtr hwnd);
		new void SetActivateAlt([In] IntPtr hwnd);
		new void MarkFullscreenWindow([In] IntPtr hwnd, [In] Int32 fFullscreen);
		/// <summary>
		/// 進捗値を設定
		/// </summary>
		void SetProgressValue([In] IntPtr hwnd, [In] UInt64 ullCompleted, [In] UInt64 ullTotal);
		/// <summary>
		/// 進捗状態を設定
		/// </summary>
		void SetProgressState([In] IntPtr hwnd, [In] TBPFLAG tbpFlags);
	}
	/// <summary>
	/// タスクバーリスト(new でコクラス TaskbarList を作る)
	/// </summary>
	[
		ComImport(),
		Guid("EA1AFB91-9E28-4B86-90E9-9E9F8A5EEFAF"),
		CoClass(typeof(TaskbarList))
	]
	public interface TaskbarListClass : ITaskbarList3
	{
	}
	/// <summary>
	/// シェルのタスクバーリストのコクラス
	/// </summary>
	[
		ComImport(),
		Guid("56FDF344-FD6D-11D0-958A-006097C9A090"),
		ClassInterface(ClassInterfaceType.None)
	]
	public class TaskbarList
	{
	}
	#endregion
}
