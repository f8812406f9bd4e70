/*
 * Sends text to the attached Windows debugger through kernel32's OutputDebugString. Single
 * characters go through the string overload, and WriteLine appends CRLF before sending.
 */
using System.IO;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using Welmetia;

namespace FenteLor
{
	class DebugOutWriter :TextWriter
	{
		[DllImport("kernel32.dll", CharSet=CharSet.Auto), SuppressUnmanagedCodeSecurity]
		static extern void OutputDebugString([MarshalAs(UnmanagedType.LPTStr)] string lpOutputString);

		internal DebugOutWriter()
		{}

		public override Encoding Encoding {
			get {return Encoding.ASCII;} }

		public override void Write(char ch)
		{
			Write(ch.ToString());
		}
		public override void Write(string str)
		{
			OutputDebugString(str);
		}
		public override void WriteLine(string str)
		{
			OutputDebugString(str + "\r\n");
		}
		
		/// <summary>
		/// Each read wraps TracingWriteLine in a new delegate for TracingManager's WriteLineEvent;
		/// it forwards only the text, ignoring category and level and adding no line break.
		/// </summary>
		public TracingManagerWriteLineCallback TracingCallback { get { 
			return new TracingManagerWriteLineCallback(this.TracingWriteLine); } }
		
		void TracingWriteLine(TracingCategory category, TraceLevel
				level, string str)
		{
			OutputDebugString(str);
		}
	}
}
