// Stand-in for the ServiceTeste web service (ServiceTeste.asmx) that AlnoRa.ClientWS was written
// against and that can't be had here. Each POST of a SOAP envelope is answered with
// <{metodo}Response xmlns="{namespace}"> holding the request Body's content, namespace and metodo
// taken from the SOAPAction header; any other body gets HTTP 500 with a SOAP Fault.
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

public class ServiceTeste
{
	const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";

	static void Main(string[] args)
	{
		string prefixo = args.Length > 0 ? args[0] : "http://localhost:4631/";
		Inicia(prefixo);
		Console.WriteLine("ServiceTeste (stand-in) ouvindo em " + prefixo);
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener Inicia(string prefixo)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefixo);
		listener.Start();
		listener.BeginGetContext(Atende, listener);
		return listener;
	}

	static void Atende(IAsyncResult pedido)
	{
		HttpListener listener = (HttpListener)pedido.AsyncState;
		try {
			HttpListenerContext contexto = listener.EndGetContext(pedido);
			listener.BeginGetContext(Atende, listener);
			Responde(contexto);
		} catch (Exception) {}
	}

	static void Responde(HttpListenerContext contexto)
	{
		string acao = (contexto.Request.Headers["SOAPAction"] ?? "").Trim('"');
		int i = acao.LastIndexOf('/') + 1;
		StringBuilder resposta = new StringBuilder();
		try {
			XmlDocument doc = new XmlDocument();
			doc.Load(contexto.Request.InputStream);
			XmlElement body = doc.DocumentElement.LocalName == "Envelope" ? doc.DocumentElement["Body", doc.DocumentElement.NamespaceURI] : null;
			if (body == null) {
				throw new Exception("O pedido não é um envelope SOAP com Body.");
			}
			using (XmlWriter w = Envelope(resposta)) {
				w.WriteStartElement(acao.Substring(i) + "Response", acao.Substring(0, i));
				body.WriteContentTo(w);
			}
		} catch (Exception ex) {
			resposta.Clear();
			using (XmlWriter w = Envelope(resposta)) {
				w.WriteStartElement("soap", "Fault", Soap);
				w.WriteElementString("faultcode", "soap:Client");
				w.WriteElementString("faultstring", ex.Message);
			}
			contexto.Response.StatusCode = 500;
		}
		byte[] buffer = Encoding.UTF8.GetBytes(resposta.ToString());
		contexto.Response.ContentType = "text/xml; charset=utf-8";
		contexto.Response.ContentLength64 = buffer.Length;
		contexto.Response.OutputStream.Write(buffer, 0, buffer.Length);
		contexto.Response.Close();
	}

	static XmlWriter Envelope(StringBuilder resposta)
	{
		XmlWriter w = XmlWriter.Create(resposta, new XmlWriterSettings { OmitXmlDeclaration = true });
		w.WriteStartElement("soap", "Envelope", Soap);
		w.WriteStartElement("soap", "Body", Soap);
		return w;
	}
}
