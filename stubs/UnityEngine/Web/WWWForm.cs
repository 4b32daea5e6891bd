// Stand-in for the Unity engine: WWWForm (real form bodies).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_FileNames = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary;
		/// <summary>
		/// Nothing in this stub sets this flag, because it has no AddBinaryData. So headers and
		/// data always stay url-encoded, whereas in Unity AddBinaryData switches the form to
		/// multipart.
		/// </summary>
		bool m_ContainsFiles;

		public WWWForm()
		{
			const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			var random = new System.Random();
			var sb = new StringBuilder();
			for (int i = 0; i < 40; i++) sb.Append(chars[random.Next(chars.Length)]);
			m_Boundary = sb.ToString();
		}

		public void AddField(string fieldName, string value)
		{
			m_Names.Add(fieldName);
			m_Values.Add(Encoding.UTF8.GetBytes(value ?? ""));
			m_FileNames.Add(null);
			m_Types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string> { { "Content-Type", m_ContainsFiles ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" } };
			}
		}

		/// <summary>The body as sent: url-encoded fields, or multipart when binary data was added.</summary>
		public byte[] data
		{
			get
			{
				if (!m_ContainsFiles)
				{
					var parts = new List<string>();
					for (int i = 0; i < m_Names.Count; i++) parts.Add(HttpUtility.UrlEncode(m_Names[i]) + "=" + HttpUtility.UrlEncode(m_Values[i]));
					return Encoding.UTF8.GetBytes(string.Join("&", parts));
				}
				var body = new MemoryStream();
				Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
				for (int i = 0; i < m_Names.Count; i++)
				{
					write("--" + m_Boundary + "\r\n");
					write("Content-Type: " + m_Types[i] + "\r\n");
					write("Content-disposition: form-data; name=\"" + m_Names[i] + "\"" + (m_FileNames[i] != null ? "; filename=\"" + m_FileNames[i] + "\"" : "") + "\r\n\r\n");
					body.Write(m_Values[i], 0, m_Values[i].Length);
					write("\r\n");
				}
				write("--" + m_Boundary + "--\r\n");
				return body.ToArray();
			}
		}
	}
}
