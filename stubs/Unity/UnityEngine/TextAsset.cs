// Stand-in for UnityEngine.TextAsset: the bytes of a text or binary resource.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data;

		public TextAsset(string text)
		{
			data = System.Text.Encoding.UTF8.GetBytes(text);
		}

		internal TextAsset(byte[] data)
		{
			this.data = data;
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(data), true).ReadToEnd(); }
		}
	}
}
