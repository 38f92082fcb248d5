/*
 * Pairs a native drawing-resource handle with its resource type, so callers such as chart setters
 * can check the kind before passing the handle on.
 */
using System;
using System.Drawing;

using System.Runtime.InteropServices;

namespace RenteRen.Rendering
{
	public sealed partial class GraphicRes : IDisposable
	{
		public IntPtr Handle
		{
			get
			{
				return mHandle;
			}
		}
		
		private IntPtr mHandle = IntPtr.Zero;
		
		public ResourceType Type
		{
			get
			{
				return mType;
			}
		}

		public static GraphicRes CreatePen(Color color, ushort width)
		{
			return CreatePen(color, width, false);
		}

		// private constructor from native
		private GraphicRes(IntPtr handle, ResourceType type)
		{
			mHandle = handle; mType = type;
		}
		/// <summary>
		/// A wrapper built with the parameterless constructor keeps the Invalid type and a zero
		/// handle.
		/// </summary>
		private ResourceType mType = ResourceType.Invalid;

		private GraphicRes(){}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing) Clean_Up();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
