/*
 * Sends an XML string as an HTTP POST with a SOAPAction header to a configurable URL and returns
 * the reply body as text, and exposes this to COM through the _ClientWS interface. Callers set
 * strURL, and optionally wsNameSpace, before calling ProcessaXML or SendMessage. Exceptions raised
 * during the exchange are caught and turned into a serialized Falha document that is returned in
 * place of the reply, so callers must inspect the returned XML to tell a reply from a failure.
 * ProcessaXML also installs CheckValidationResult as the process-wide certificate callback.
 * GetByteArray is a standalone Base64 helper.
 */
using System;
using Microsoft.VisualBasic;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace AlnoRa
{

	/// <summary>
	/// The three GUIDs here match the constants below, and the DispIds on _ClientWS fix the
	/// dispatch numbers that COM clients bind to.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("6D4F663F-2BFC-4631-9A45-24EEA33BF22F"), ComClass("6D4F663F-2BFC-4631-9A45-24EEA33BF22F", "B973E46B-7A38-44c7-BEA9-40D0D5130554", "D23EE39E-EA99-4b8e-A6ED-C621E8543193")]
	public class ClientWS : ClientWS._ClientWS
	{
		public const string ClassId = "6D4F663F-2BFC-4631-9A45-24EEA33BF22F";
		public const string InterfaceId = "B973E46B-7A38-44c7-BEA9-40D0D5130554";
		public const string EventsId = "D23EE39E-EA99-4b8e-A6ED-C621E8543193";

		public string strNamespace;

		private string _strURL;
		public string strURL
		{
			get
			{
				return _strURL;
			}
			set
			{
				_strURL = value;
			}
		}

		public string wsNameSpace
		{
			get
			{
				return strNamespace;
			}
			set
			{
				strNamespace = value;
			}
		}

		/// <summary>
		/// Starting empty lets the send methods call Trim on it and concatenate it without meeting
		/// null.
		/// </summary>
		public ClientWS()
		{
			strNamespace = "";
		}

		public string ProcessaXML(string xml, string metodo)
		{
			string returnValue = null;
			string result = "";
			// A null URL becomes empty, so the blank check below rejects it through the Falha path
			// instead of a null reference.
			string url = strURL ?? "";

			HttpWebRequest _HttpWebRequest = null;
			try {
				// This exception is caught by the general handler below and returned as Falha XML.
				if ((url.Trim() == string.Empty)) {
					throw new Exception("Método não encontrado ou URL não definida.");
				}

				Debug.Print(string.Format("[ClientWS.SendMessage] XML In: {0} ", xml));

				byte[] buffer = Encoding.UTF8.GetBytes(xml);
				_HttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
				_HttpWebRequest.Method = "POST";
				// The non-short-circuit | evaluates both sides, so metodo must not be null. When
				// both are blank the header is sent empty.
				if ((strNamespace.Trim() != string.Empty | metodo.Trim() != string.Empty)) {
					_HttpWebRequest.Headers.Add("SOAPAction", strNamespace + metodo);
				} else {
					_HttpWebRequest.Headers.Add("SOAPAction", "");
				}
				_HttpWebRequest.ContentType = "text/xml; charset=utf-8";
				_HttpWebRequest.ContentLength = buffer.Length;
				// This sets a static ServicePointManager callback, so it affects every later HTTPS
				// request in the process and not only this one.
				ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(this.CheckValidationResult);

				Stream writeStream = _HttpWebRequest.GetRequestStream();
				writeStream.Write(buffer, 0, buffer.Length);
				writeStream.Close();

				// GetResponse throws WebException for HTTP error statuses such as 500, which sends
				// control into the first catch.
				HttpWebResponse _HttpWebResponse = (HttpWebResponse)_HttpWebRequest.GetResponse();
				Stream receiveStream = _HttpWebResponse.GetResponseStream();
				StreamReader readStream = new StreamReader(receiveStream);
				result = readStream.ReadToEnd();
				_HttpWebResponse.Close();
				Debug.Print(string.Format("[ClientWS.SendMessage] XML Out: {0} ", result));
			} catch (WebException ex) {
				string erro = "";
				// When the server answered with an error status, its body, such as a SOAP fault,
				// becomes the error text. With no response, for example when the connection is
				// refused, only the exception message is available.
				if ((ex.Response != null)) {
					Stream stream = ex.Response.GetResponseStream();
					StreamReader reader = new StreamReader(stream);
					erro = reader.ReadToEnd();
					ex.Response.Close();
				} else {
					erro = ex.Message;
				}
				XmlDocument doc = new XmlDocument();
				MemoryStream xmlmem = new MemoryStream();
				Falha _Falha = new Falha();
				_Falha.Erro = erro;
				// result is usually still empty here, because a WebException arises while sending
				// or in GetResponse, before result is assigned.
				_Falha.XML = result;

				XmlSerializer serializer = new XmlSerializer(_Falha.GetType());
				serializer.Serialize(xmlmem, _Falha);
				xmlmem.Position = 0;

				// Loading the serialized bytes into XmlDocument and reading InnerXml turns the
				// Falha into the string that is returned.
				doc.Load(xmlmem);
				result = doc.InnerXml;

				returnValue = result;
				return returnValue;
			} catch (Exception ex2) {
				try {
					// Any exception from this attempt to read a response is swallowed, so the
					// Falha below is still built.
					if (_HttpWebRequest != null) {
						HttpWebResponse _HttpWebResponse = (HttpWebResponse)_HttpWebRequest.GetResponse();
						Stream receiveStreamErro = _HttpWebResponse.GetResponseStream();
						StreamReader readStreamErro = new StreamReader(receiveStreamErro);
						result = readStreamErro.ReadToEnd();
					}
				} catch (Exception) {}

				XmlDocument doc = new XmlDocument();
				MemoryStream xmlmem = new MemoryStream();
				Falha _Falha = new Falha();
				_Falha.Erro = ex2.Message;
				_Falha.XML = result;

				XmlSerializer serializer = new XmlSerializer(_Falha.GetType());
				serializer.Serialize(xmlmem, _Falha);
				xmlmem.Position = 0;

				doc.Load(xmlmem);

				result = doc.InnerXml;
			}

			returnValue = result;

			return returnValue;
		}

		/// <summary>
		/// Follows the same request flow as ProcessaXML, but it does not set the certificate
		/// callback, always sends strNamespace plus metodo as SOAPAction, and folds every exception
		/// into a Falha whose XML field stays null.
		/// </summary>
		public string SendMessage(string xml, string metodo)
		{
			string result="";

			string url = strURL ?? "";
			try {

				if ((url.Trim() == string.Empty)) {
					throw new Exception("Método não encontrado ou URL não definida.");
				}

				Debug.Print(string.Format("[ClientWS.SendMessage] XML In: {0} ", xml));

				byte[] buffer = Encoding.UTF8.GetBytes(xml);
				HttpWebRequest _HttpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);

				_HttpWebRequest.Method = "POST";
				_HttpWebRequest.Headers.Add("SOAPAction", this.strNamespace + metodo);
				_HttpWebRequest.ContentType = "text/xml; charset=utf-8";
				_HttpWebRequest.ContentLength = buffer.Length;
				Stream writeStream = _HttpWebRequest.GetRequestStream();
				writeStream.Write(buffer, 0, buffer.Length);
				writeStream.Close();
				HttpWebResponse _HttpWebResponse = (HttpWebResponse)_HttpWebRequest.GetResponse();
				Stream receiveStream = _HttpWebResponse.GetResponseStream();
				StreamReader readStream = new StreamReader(receiveStream);
				result = readStream.ReadToEnd();
				_HttpWebResponse.Close();
				Debug.Print(string.Format("[ClientWS.SendMessage] XML Out: {0} ", result));
			} catch (Exception ex2) {
				XmlDocument doc = new XmlDocument();
				MemoryStream xmlmem = new MemoryStream();
				Falha _Falha = new Falha();
				_Falha.Erro = ex2.Message;

				XmlSerializer serializer = new XmlSerializer(_Falha.GetType());
				serializer.Serialize(xmlmem, _Falha);
				xmlmem.Position = 0;

				doc.Load(xmlmem);
				result = doc.InnerXml;

			}

			return result;
		}

		/// <summary>
		/// Encodes the text as UTF-8 and then as Base64, so "abc" gives "YWJj".
		/// </summary>
		public string GetByteArray(string texto)
		{
			string returnValue = null;

			System.Text.UTF8Encoding encoding=new System.Text.UTF8Encoding();
			byte[] bytes;
			bytes = encoding.GetBytes(texto);
			string result = Convert.ToBase64String(bytes);

			returnValue = result;

			return returnValue;
		}

		/// <summary>
		/// Accepts a server certificate only when there are no SSL policy errors.
		/// </summary>
		public bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
		{
			return errors == System.Net.Security.SslPolicyErrors.None;
		}

		[Guid("B973E46B-7A38-44c7-BEA9-40D0D5130554"), ComVisible(true)]
		public interface _ClientWS
		{
			[DispId(1)]
			string strURL{
				[DispId(1)]
				get;
				[DispId(1)]
				set;
			}

			[DispId(2)]
			string wsNameSpace{
				[DispId(2)]
				get;
				[DispId(2)]
				set;
			}

			[DispId(3)]
			string ProcessaXML(string xml, string metodo);

			[DispId(4)]
			string SendMessage(string xml, string metodo);

			[DispId(5)]
			string GetByteArray(string texto);

			[DispId(6)]
			bool CheckValidationResult(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors);
		}

	}

	/// <summary>
	/// ICertificatePolicy implementation that accepts a certificate only when the problem code is
	/// zero.
	/// </summary>
	public class AcceptAllCertificatePolicy : ICertificatePolicy
	{
		public bool CheckValidationResult(ServicePoint srvPoint, System.Security.Cryptography.X509Certificates.X509Certificate certificate, WebRequest request, int certificateProblem)
		{
			return certificateProblem == 0;
		}
	}


	/// <summary>
	/// Error envelope written by XmlSerializer, in which the public fields become the child
	/// elements Erro and XML.
	/// </summary>
	public class Falha
	{
		public string Erro;
		public string XML;
	}

}
